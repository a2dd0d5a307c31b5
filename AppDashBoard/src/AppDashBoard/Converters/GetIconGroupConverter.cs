using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// Icon of a chat row: a group icon for a group (groupId above zero), else a person icon.
    /// </summary>
    public class GetIconGroupConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long id = 0;
            if (value != null) long.TryParse(value.ToString(), out id);
            return ImageSource.FromFile(id > 0 ? "ic_group.png" : "profile.png");
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
