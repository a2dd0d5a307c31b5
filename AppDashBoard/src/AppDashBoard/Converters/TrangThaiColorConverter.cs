using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// Colour of a count: with parameter qh (overdue) red, ch (still in time) green, when above zero; otherwise black.
    /// </summary>
    public class TrangThaiColorConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool any = value != null && double.TryParse(value.ToString(), out double n) && n > 0;
            if (!any)
                return Color.Black;
            return (parameter as string) == "qh" ? Color.FromHex("#E53935") : Color.FromHex("#43A047");
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
