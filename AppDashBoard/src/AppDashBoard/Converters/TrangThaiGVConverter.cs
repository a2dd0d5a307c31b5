/*
 * Maps a task state number to a colour: 2 blue, 3 green, 4 red, and any other number orange. Null
 * or text that is not a number gives black.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// Colour of a task state (TinhTrangID): 1 new, 2 reported, 3 approved, 4 returned; the server stand-in uses the same codes.
    /// </summary>
    public class TrangThaiGVConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !long.TryParse(value.ToString(), out long status))
                return Color.Black;
            switch (status)
            {
                case 2: return Color.FromHex("#1E88E5");
                case 3: return Color.FromHex("#43A047");
                case 4: return Color.FromHex("#E53935");
                // The default covers state 1 and every code not listed, for example 0 or 7.
                default: return Color.FromHex("#FB8C00");
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
