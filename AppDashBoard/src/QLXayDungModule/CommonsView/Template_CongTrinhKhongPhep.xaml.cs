/*
 * A Xamarin.Forms view that shows an address with inspection and report counts, and raises two
 * "view list" actions when tapped. The address parts arrive as bindable properties that nothing
 * watches; they are read only when a tap happens. DiaChi, SoLuotKiemTra, NgayKiemTraCuoi and
 * SoLuotPhanAnh have change callbacks that write straight into named XAML elements, showing,
 * hiding or animating them. Each tap handler copies the address parts into a new
 * LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result. It passes that object to a bound command first
 * and then to an event.
 */
using AppDashBoard.Extensions;
using ShareXayDung.Models;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Template_CongTrinhKhongPhep : ContentView
    {
        #region {b. Bindable Properties}
        /// <summary>
        /// SoNha through TenQuan have no change callbacks, so setting them changes nothing on
        /// screen. Whatever values they hold at tap time are copied into the payload.
        /// </summary>
        public static BindableProperty SoNhaProperty = BindableProperty.Create("SoNha", typeof(string), typeof(Template_CongTrinhKhongPhep),
            defaultBindingMode: BindingMode.OneWay);
        public string SoNha
        {
            get => (string)GetValue(SoNhaProperty);
            set => SetValue(SoNhaProperty, value);
        }
        /// <summary>
        /// Defaults to 0, so a tap before a street id is bound sends DuongID = 0 in the payload.
        /// </summary>
        public static BindableProperty DuongIDProperty = BindableProperty.Create("DuongID", typeof(int), typeof(Template_CongTrinhKhongPhep),
            defaultValue: 0,
            defaultBindingMode: BindingMode.OneWay);
        public int DuongID
        {
            get => (int)GetValue(DuongIDProperty);
            set => SetValue(DuongIDProperty, value);
        }
        public static BindableProperty TenDuongProperty = BindableProperty.Create("TenDuong", typeof(string), typeof(Template_CongTrinhKhongPhep),
            defaultBindingMode: BindingMode.OneWay);
        public string TenDuong
        {
            get => (string)GetValue(TenDuongProperty);
            set => SetValue(TenDuongProperty, value);
        }
        public static BindableProperty MaPhuongProperty = BindableProperty.Create("MaPhuong", typeof(string), typeof(Template_CongTrinhKhongPhep),
            defaultBindingMode: BindingMode.OneWay);
        public string MaPhuong
        {
            get => (string)GetValue(MaPhuongProperty);
            set => SetValue(MaPhuongProperty, value);
        }
        public static BindableProperty TenPhuongProperty = BindableProperty.Create("TenPhuong", typeof(string), typeof(Template_CongTrinhKhongPhep),
            defaultBindingMode: BindingMode.OneWay);
        public string TenPhuong
        {
            get => (string)GetValue(TenPhuongProperty);
            set => SetValue(TenPhuongProperty, value);
        }
        public static BindableProperty MaQuanProperty = BindableProperty.Create("MaQuan", typeof(string), typeof(Template_CongTrinhKhongPhep),
            defaultBindingMode: BindingMode.OneWay);
        public string MaQuan
        {
            get => (string)GetValue(MaQuanProperty);
            set => SetValue(MaQuanProperty, value);
        }
        public static BindableProperty TenQuanProperty = BindableProperty.Create("TenQuan", typeof(string), typeof(Template_CongTrinhKhongPhep),
            defaultBindingMode: BindingMode.OneWay);
        public string TenQuan
        {
            get => (string)GetValue(TenQuanProperty);
            set => SetValue(TenQuanProperty, value);
        }

        public static BindableProperty DiaChiProperty = BindableProperty.Create("DiaChi", typeof(string), typeof(Template_CongTrinhKhongPhep),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: DiaChiPropertyChanged);
        /// <summary>
        /// A null or empty address only hides the label and leaves its earlier Text in place. Text
        /// is written before the label is made visible, so a stale value is never shown.
        /// </summary>
        private static void DiaChiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Template_CongTrinhKhongPhep;
            string value = newValue as string;
            if (string.IsNullOrEmpty(value))
            {
                view.lbl_diachi.IsVisible = false;
            }
            else
            {
                view.lbl_diachi.Text = value;
                view.lbl_diachi.IsVisible = true;
            }
        }
        public string DiaChi
        {
            get => (string)GetValue(DiaChiProperty);
            set => SetValue(DiaChiProperty, value);
        }
        /// <summary>
        /// Kept as a string and parsed in the callback, so text that is not a number hides the
        /// inspection line instead of failing the binding.
        /// </summary>
        public static BindableProperty SoLuotKiemTraProperty = BindableProperty.Create("SoLuotKiemTra", typeof(string), typeof(Template_CongTrinhKhongPhep),
            defaultBindingMode: BindingMode.OneWay, propertyChanged: SoLuotKiemTraPropertyChanged);
        private static void SoLuotKiemTraPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Template_CongTrinhKhongPhep;
            // SoLuotKiemTra is typed as a string. Null, a non-numeric value, "0" or a negative
            // count hides the whole inspection line, so its tap handler cannot fire.
            if(newValue == null || !int.TryParse(newValue.ToString(), out var soLuot) || soLuot <= 0)
            {
                view.viewThongTinKiemTra.IsVisible = false;
                view.span_SoLuotKiemTra.Text = null;
            }
            else
            {
                // Shows the bound string as given rather than the parsed number. For example,
                // "007" parses to 7, which is above 0, so the label displays "007".
                view.span_SoLuotKiemTra.Text = newValue.ToString();
                view.viewThongTinKiemTra.IsVisible = true;
            }
        }
        public string SoLuotKiemTra
        {
            get => (string)GetValue(SoLuotKiemTraProperty);
            set => SetValue(SoLuotKiemTraProperty, value);
        }
        public static BindableProperty NgayKiemTraCuoiProperty = BindableProperty.Create("NgayKiemTraCuoi", typeof(string), typeof(Template_CongTrinhKhongPhep), 
            defaultBindingMode: BindingMode.OneWay, propertyChanged: NgayKiemTraCuoiPropertyChanged);
        /// <summary>
        /// Copies the value into the span unchanged, with no date formatting, and null clears it.
        /// This callback never changes visibility; the span is only shown or hidden along with the
        /// inspection line.
        /// </summary>
        private static void NgayKiemTraCuoiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Template_CongTrinhKhongPhep;
            if (newValue == null)
            {
                view.span_NgayKiemTraCuoi.Text = null;
            }
            else
            {
                view.span_NgayKiemTraCuoi.Text = newValue.ToString();
            }
        }
        public string NgayKiemTraCuoi
        {
            get => (string)GetValue(NgayKiemTraCuoiProperty);
            set => SetValue(NgayKiemTraCuoiProperty, value);
        }
        /// <summary>
        /// The animation is on only for counts above 0, but the span shows the number in every
        /// case. For example, 0 gives "0" with no animation. Xamarin.Forms does not run
        /// propertyChanged for the default 0 or for re-setting the same value, so the span keeps
        /// its XAML text until the count first changes.
        /// </summary>
        public static BindableProperty SoLuotPhanAnhProperty = BindableProperty.Create("SoLuotPhanAnh", typeof(int), typeof(Template_CongTrinhKhongPhep),
            defaultValue: 0,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                Template_CongTrinhKhongPhep control = (Template_CongTrinhKhongPhep)bindable;
                control.viewSoLuotPhanAnh.IsAnimation = (int)newValue > 0;
                control.span_SoLuotPhanAnh.Text = newValue.ToString();
            });
        public int SoLuotPhanAnh
        {
            get => (int)GetValue(SoLuotPhanAnhProperty);
            set => SetValue(SoLuotPhanAnhProperty, value);
        }
        #endregion

        #region {e. event}
        /// <summary>
        /// Raised after the command on the same tap. The sender is the payload object, not this
        /// view.
        /// </summary>
        public event EventHandler XemListKiemTraEventHandler;
        /// <summary>
        /// If no command is bound, the property stays null and the tap handler skips it without
        /// error.
        /// </summary>
        public static BindableProperty XemListKiemTraCommandProperty = BindableProperty.Create("XemListKiemTraCommand", typeof(System.Windows.Input.ICommand), typeof(Template_CongTrinhKhongPhep),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);
        public System.Windows.Input.ICommand XemListKiemTraCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(XemListKiemTraCommandProperty);
            set => SetValue(XemListKiemTraCommandProperty, value);
        }

        public event EventHandler XemListPhanAnhEventHandler;
        public static BindableProperty XemListPhanAnhCommandProperty = BindableProperty.Create("XemListPhanAnhCommand", typeof(System.Windows.Input.ICommand), typeof(Template_CongTrinhKhongPhep),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);
        public System.Windows.Input.ICommand XemListPhanAnhCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(XemListPhanAnhCommandProperty);
            set => SetValue(XemListPhanAnhCommandProperty, value);
        }
        #endregion
        /// <summary>
        /// InitializeComponent creates lbl_diachi, the spans and the other named elements that the
        /// change callbacks write to, so it must run before any of those properties are set.
        /// </summary>
        public Template_CongTrinhKhongPhep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Has no count check of its own because the tap target is hidden when the count is not
        /// positive. Counts and DiaChi are not copied; only the address parts and DuongID go into
        /// the payload.
        /// </summary>
        private void ShowListKiemTra_Tapped(object sender, EventArgs e)
        {
            var data = new LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result()
            {
                SoNha = SoNha,
                DuongID = DuongID,
                TenDuong = TenDuong,
                MaPhuongXa = MaPhuong,
                TenPhuongXa = TenPhuong,
                MaQuanHuyen = MaQuan,
                TenQuanHuyen = TenQuan,
            };
            // Command and event are both optional and run in this order, so a page can use either
            // one or both.
            XemListKiemTraCommand?.Execute(data);
            XemListKiemTraEventHandler?.Invoke(data, e);
        }
        private void ShowListPhanAnh_TappedView(object sender, EventArgs e)
        {
            // Only a count of exactly 0 stops here. The report view stays tappable, so this check
            // is what prevents an empty list from being opened.
            if (SoLuotPhanAnh == 0)
            {
                return;
            }
            // A fresh object is built on each tap, so a receiver that keeps or changes it does not
            // affect later taps.
            var data = new LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result()
            {
                SoNha = SoNha,
                DuongID = DuongID,
                TenDuong = TenDuong,
                MaPhuongXa = MaPhuong,
                TenPhuongXa = TenPhuong,
                MaQuanHuyen = MaQuan,
                TenQuanHuyen = TenQuan,
            };
            XemListPhanAnhCommand?.Execute(data);
            // As with the inspection tap, the command runs first and the event receives the
            // payload as its sender.
            XemListPhanAnhEventHandler?.Invoke(data, e);
        }
    }
}
