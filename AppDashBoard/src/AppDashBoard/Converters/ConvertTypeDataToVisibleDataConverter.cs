/*
 * Reads a loosely typed flag (bool, number or text) as true or false. IsSet is shared with
 * ConvertTypeDataToHiddenDataConverter.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// True when the flag (bool, 1 or true) is set.
    /// </summary>
    public class ConvertTypeDataToVisibleDataConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsSet(value);
        }
        /// <summary>
        /// The test for a string is exact: "1" and "TRUE" give true, while " 1", "yes", 2 and null
        /// give false. The integer 1 gives true because its text is "1".
        /// </summary>
        internal static bool IsSet(object value)
        {
            if (value is bool b) return b;
            string s = value?.ToString();
            return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
