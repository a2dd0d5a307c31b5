/*
 * Returns true only when the value parses as the whole number 4.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// True when the task was returned (TinhTrangID 4, see TrangThaiGVConverter).
    /// </summary>
    public class CheckTTTraLaiGiaoViecConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Works on the text form of the value, so the number 4 and the string "4" both give
            // true. Null, "4.5" and text that is not a number give false.
            return value != null && long.TryParse(value.ToString(), out long status) && status == 4;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
