/*
 * Negates a bool in both directions. Null or any non-bool value counts as false and comes back as
 * true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// Inverts a bool, both ways.
    /// </summary>
    public class DaoNguocBoolConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
