/*
 * Converts a numeric status to a colour name string for a binding to turn into a colour. Null
 * gives "White".
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Converters.VPTT
{
    public class TinhTrangColorConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Works on the value's text, so both 3 and "3" give 3. Text that is not an integer
                // makes Convert.ToInt32 throw, and nothing catches it.
                var status = System.Convert.ToInt32( value.ToString());
                switch(status)
                {
                    // Status 1, 6 or 7 gives Blue; 2 or 9 gives Orange; 3, 4, 5 or 10 gives Green.
                    case 1:
                    case 6:
                    case 7:
                        return "Blue";
                    case 2:
                    case 9:
                        return "Orange";
                    case 3:
                    case 4:
                    case 5:
                    case 10:
                        return "Green";
                    // Any other integer, for example 0, 8 or 11, gives Red.
                    default:
                        return "Red";
                        
                }
            }
           else
           {
                return "White";
           }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
