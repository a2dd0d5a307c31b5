using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// True when the list is not null and holds at least one item.
    /// </summary>
    public class CheckNullListObjConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ICollection list ? list.Count > 0 : value is IEnumerable e && e.GetEnumerator().MoveNext();
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
