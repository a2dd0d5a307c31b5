/*
 * Maps a string from a binding to a LayoutOptions value, for placing an item to the left or right,
 * or in the centre. It also works as a XAML markup extension because ProvideValue returns the
 * converter itself.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Converters.VPTT
{
    public class LeftRightPA : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Only the exact, case-sensitive "Start" gives Start. Any other string, such as
                // "start" or "", gives End. Null gives Center.
                if (value != null)
                {
                    if ((string)value == "Start")
                    {
                        return LayoutOptions.Start;
                    }
                    else
                    {
                        return LayoutOptions.End;
                    }
                }
                else
                {
                    return LayoutOptions.Center;
                }
            }
            catch (Exception)
            {
                return LayoutOptions.Center;
            }

        }
        /// <summary>
        /// Conversion goes one way only, so bindings using this converter must not write back.
        /// </summary>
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
