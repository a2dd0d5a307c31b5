/*
 * Returns true when the bound value, read as text, parses as a number greater than zero.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// True when the number is above zero.
    /// </summary>
    public class CheckCountConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing uses the current culture: "3" gives true, while "0", "-1", null and "abc"
            // give false.
            return value != null && double.TryParse(value.ToString(), out double n) && n > 0;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
