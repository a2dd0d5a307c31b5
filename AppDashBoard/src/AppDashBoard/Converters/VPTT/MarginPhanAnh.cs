/*
 * Turns a side marker string into a Thickness that indents an item by 50 units on one side. It
 * also serves directly as a XAML markup extension.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters.VPTT
{
   public class MarginPhanAnh : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // A case-sensitive "left" gives a 50-unit left margin. Any other string, such
                    // as "Left" or "right", gives a 50-unit right margin instead.
                    if ((string)value == "left")
                    {
                        return new Thickness(50.0d, 0.0d, 0.0d, 0.0d);
                    }
                    else
                    {
                        return new Thickness(0.0d, 0.0d, 50.0d, 0.0d);
                    }
                }
                else
                {
                    return new Thickness(0d);
                }
            }
            catch (Exception)
            {
                return new Thickness(0d);
            }
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
