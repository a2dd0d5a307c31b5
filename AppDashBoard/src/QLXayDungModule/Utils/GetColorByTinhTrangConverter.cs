/*
 * XAML converter, usable inline as a markup extension because ProvideValue returns itself, that
 * turns a report status ID into its color through ColorCommand.TinhTrangByID.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.Utils
{
    public class GetColorByTinhTrangConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes straight to int, so a null or non-int value throws instead of falling back
            // to a color. The binding is one-way only: ConvertBack throws.
            var tinhTrangID = (int)value;
            return ColorCommand.TinhTrangByID(tinhTrangID);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
    
}
