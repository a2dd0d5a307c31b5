/*
 * Returns true for any non-null value. An empty string counts as true, unlike with
 * CheckNullConverter.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// True when the object is not null.
    /// </summary>
    public class CheckNullObjConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
