/*
 * Value converter that alternates list-row backgrounds from an integer index, choosing one of two
 * application color resources.
 */
using ShareXayDung.Enums;
using System;
using Xamarin.Forms;

namespace QLXayDungModule.Utils
{
    public class BackgroundColorByIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Even indexes (0, 2, …) get CamPhanNhatColor and odd ones get XanhPhanNhatColor.
                // A null or non-int value, or a missing resource key, throws into the catch, which
                // returns red.
                return (int)value % 2 == 0 ? (Color)Application.Current.Resources["CamPhanNhatColor"] : (Color)Application.Current.Resources["XanhPhanNhatColor"];
            }
            catch (Exception)
            {
                return Color.Red;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
