/*
 * Shows two integer counts, QuaHan and ConHan, as culture-formatted text on the btnQH and btnCH
 * buttons. Each value is a string bindable property. Its change callback parses the new value to
 * an int and writes the formatted number to its own button. So the buttons change only through
 * these property callbacks.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TongView : ContentView
    {
        /// <summary>
        /// Shared by both callbacks. vi-VN groups thousands with a period, so 1234567 is displayed
        /// as 1.234.567.
        /// </summary>
        static CultureInfo culture = CultureInfo.GetCultureInfo("vi-VN");
        /// <summary>
        /// Binds two-way by default, so a parent binding also receives values assigned from this
        /// view.
        /// </summary>
        public static BindableProperty QuaHanProperty = BindableProperty.Create(
            propertyName: "QuaHan",
            returnType: typeof(string),
            declaringType: typeof(TongView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: QuaHanPropertyChanged);
        public string QuaHan
        {
            get => (string)GetValue(QuaHanProperty);
            set => SetValue(QuaHanProperty, value);
        }

        public static BindableProperty ConHanProperty = BindableProperty.Create(
            propertyName: "ConHan",
            returnType: typeof(string),
            declaringType: typeof(TongView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: ConHanPropertyChanged);
        public string ConHan
        {
            get => (string)GetValue(ConHanProperty);
            set => SetValue(ConHanProperty, value);
        }

        private static void QuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = bindable as TongView;
            // A null new value is skipped, so the button keeps whatever text it last showed.
            if (item != null && newValue != null)
            {
                // A non-numeric or out-of-range string makes Convert.ToInt32 throw here, inside
                // the property set.
                var value = Convert.ToInt32(newValue);
                // The value is an int, so the optional "####" fraction never prints; zero prints
                // as "0".
                item.btnQH.Text = value.ToString("#,##0.####", culture.NumberFormat);
            }
        }

        private static void ConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = bindable as TongView;
            if (item != null && newValue != null)
            {
                // Same parsing and null rule as QuaHan, but it updates btnCH.
                var value = Convert.ToInt32(newValue);
                item.btnCH.Text = value.ToString("#,##0.####", culture.NumberFormat);
            }
        }
        public TongView()
        {
            InitializeComponent();
        }
    }
}
