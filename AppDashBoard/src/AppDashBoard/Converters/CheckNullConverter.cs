using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// True when the value has text: null, empty or blank gives false.
    /// </summary>
    public class CheckNullConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value?.ToString());
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
