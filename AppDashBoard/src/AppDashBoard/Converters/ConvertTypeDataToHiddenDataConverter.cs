/*
 * Returns the exact opposite of ConvertTypeDataToVisibleDataConverter, so null, "0" and "false"
 * all give true.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// True when the flag (bool, 1 or true) is not set.
    /// </summary>
    public class ConvertTypeDataToHiddenDataConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !ConvertTypeDataToVisibleDataConverter.IsSet(value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
