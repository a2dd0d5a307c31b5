/*
 * Shows an update time as a label text that is rebuilt from the bindable ThoiGian string each time
 * that property changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThoiGianCapNhatView : ContentView
    {
        /// <summary>
        /// The default is an empty string, and the change callback does not run for it, so the
        /// label keeps its XAML text until a different value is set.
        /// </summary>
        public static readonly BindableProperty ThoiGianProperty =
    BindableProperty.Create(nameof(ThoiGian), typeof(string), typeof(ThoiGianCapNhatView),
        "", BindingMode.TwoWay, propertyChanged: ThoiGianPropertyChanged);

        public ThoiGianCapNhatView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null new value leaves the previous label text in place. Any other value is prefixed
        /// with the fixed caption, so "08:30" displays as that caption followed by 08:30.
        /// </summary>
        private static void ThoiGianPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thoiGianView = bindable as ThoiGianCapNhatView;
            if (thoiGianView != null && newValue != null)
            {
                string thoiGianMoi = newValue.ToString();
                thoiGianView.lblThoiGian.Text = "Thời gian cập nhật: " + thoiGianMoi;
            }
        }

        public string ThoiGian
        {
            get => (string)GetValue(ThoiGianProperty);
            set => SetValue(ThoiGianProperty, value);
        }
    }
}
