using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// True (the Xu ly button shows) while a violation is not yet processed; processed states are 3, 4, 5 and 10, as in VPTT/TinhTrangColorConverter. The parameter (HoSo, BienBan) names the list.
    /// </summary>
    public class CheckTinhTrangVPTT_DXLConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !long.TryParse(value.ToString(), out long status))
                return false;
            return status != 3 && status != 4 && status != 5 && status != 10;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
