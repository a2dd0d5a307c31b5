/*
 * Declares the bindable properties of the Template_CongTrinh view so a page can bind record
 * fields, file lists, commands and counters onto it. Every property except the two commands
 * defaults to two-way binding. A few properties update child elements in inline callbacks, showing
 * or hiding a label and filling a span. Most pass their changes to named static handlers of the
 * class. GiayPhepXayDungID and the two commands only store their values.
 */
using System;
using System.Collections.Generic;
using AppDashBoard.Extensions;
using Realms;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
	public partial class Template_CongTrinh : ContentView
    {

        # region Bindable Properties

        #region Bindable SoTo
        /// <summary>
        /// String field whose callback toggles the lbl_soto label and fills span_soto. For example,
        /// setting "12" shows the label with span text "12"; setting "" afterwards hides the label
        /// but leaves "12" in the span.
        /// </summary>
        public static BindableProperty SoToProperty = BindableProperty.Create("SoTo", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            // The cast assumes the property is only ever set on a Template_CongTrinh, which holds
            // because the property is registered for this view type.
            var s = (Template_CongTrinh)bindable;
            var value = (string)newValue;

            // Only null or "" hide the label; a whitespace string such as " " counts as a value,
            // so the label is shown with blank text.
            if (string.IsNullOrEmpty(value))
            {
                s.lbl_soto.IsVisible = false;
                // Returning early skips the span update, so a hidden label keeps its last text
                // until a new non-empty value arrives.
                return;
            }
            s.lbl_soto.IsVisible = true;
            s.span_soto.Text = value;
        });
        #endregion

        #region Bindable SoThua
        /// <summary>
        /// Same show-or-hide pattern as SoTo, applied to lbl_sothua and span_sothua.
        /// </summary>
        public static BindableProperty SoThuaProperty = BindableProperty.Create("SoThua", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var s = (Template_CongTrinh)bindable;
            var value = (string)newValue;

            if (string.IsNullOrEmpty(value))
            {
                s.lbl_sothua.IsVisible = false;
                return;
            }
            s.lbl_sothua.IsVisible = true;
            s.span_sothua.Text = value;
        });
        #endregion

        #region Bindable SoGiayPhep
        /// <summary>
        /// From here the callback is a named static method of the class rather than an inline
        /// lambda, so the display logic for these fields lives in those handlers.
        /// </summary>
        public static BindableProperty SoGiayPhepProperty = BindableProperty.Create("SoGiayPhep", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: SoGiayPhepPropertyChanged);
        #endregion

        #region Bindable ChuDauTu
        public static BindableProperty ChuDauTuProperty = BindableProperty.Create("ChuDauTu", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: ChuDauTuPropertyChanged);
        #endregion

        #region Bindable SoQuyetDinh
        public static BindableProperty SoQuyetDinhProperty = BindableProperty.Create("SoQuyetDinh", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: SoQuyetDinhPropertyChanged);
        #endregion

        #region Bindable SoBienBan
        public static BindableProperty SoBienBanProperty = BindableProperty.Create("SoBienBan", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: SoBienBanPropertyChanged);
        #endregion

        #region Bindable DiaChi
        public static BindableProperty DiaChiProperty = BindableProperty.Create("DiaChi", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: DiaChiPropertyChanged);
        #endregion

        #region Bindable SoLuotKiemTra
        public static BindableProperty SoLuotKiemTraProperty = BindableProperty.Create("SoLuotKiemTra", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: SoLuotKiemTraPropertyChanged);
        #endregion

        #region Bindable NgayKiemTraCuoi
        public static BindableProperty NgayKiemTraCuoiProperty = BindableProperty.Create("NgayKiemTraCuoi", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NgayKiemTraCuoiPropertyChanged);
        #endregion

        #region Bindable DienTich
        public static BindableProperty DienTichProperty = BindableProperty.Create("DienTich", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: DienTichPropertyChanged);
        #endregion

        #region Bindable DienTichDat
        public static BindableProperty DienTichDatProperty = BindableProperty.Create("DienTichDat", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: DienTichDatPropertyChanged);
        #endregion

        #region Bindable NgayCap
        /// <summary>
        /// Date fields are typed DateTime and also report their changes through named handlers.
        /// </summary>
        public static BindableProperty NgayCapProperty = BindableProperty.Create("NgayCap", typeof(DateTime), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NgayCapPropertyChanged);
        #endregion

        #region Bindable NgayKhoiCong
        public static BindableProperty NgayKhoiCongProperty = BindableProperty.Create("NgayKhoiCong", typeof(DateTime), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NgayKhoiCongPropertyChanged);
        #endregion

        #region Bindable NgayHoanThanh
        public static BindableProperty NgayHoanThanhProperty = BindableProperty.Create("NgayHoanThanh", typeof(DateTime), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NgayHoanThanhPropertyChanged);
        #endregion

        #region Bindable FileGiayPhep
        /// <summary>
        /// File lists are typed List&lt;string&gt;. The handler runs only when a different list is
        /// assigned; adding to or removing from the same list instance does not raise it.
        /// </summary>
        public static BindableProperty FileGiayPhepProperty = BindableProperty.Create("FileGiayPhep", typeof(List<string>), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: FileGiayPhepPropertyChanged);
        #endregion

        #region Bindable FileBanVe
        public static BindableProperty FileBanVeProperty = BindableProperty.Create("FileBanVe", typeof(List<string>), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: FileBanVePropertyChanged);
        #endregion

        #region Bindable FileBienBan
        public static BindableProperty FileBienBanProperty = BindableProperty.Create("FileBienBan", typeof(List<string>), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: FileBienBanPropertyChanged);
        #endregion

        #region Bindable FileQuyetDinh
        public static BindableProperty FileQuyetDinhProperty = BindableProperty.Create("FileQuyetDinh", typeof(List<string>), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: FileQuyetDinhPropertyChanged);
        #endregion

        #region Bindable FileThiHanhQD
        public static BindableProperty FileThiHanhQDProperty = BindableProperty.Create("FileThiHanhQD", typeof(List<string>), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: FileThiHanhQDPropertyChanged);
        #endregion

        #region Bindable NgayKiemTra
        public static BindableProperty NgayKiemTraProperty = BindableProperty.Create("NgayKiemTra", typeof(DateTime), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NgayKiemTraPropertyChanged);
        #endregion

        #region Bindable NgayBienBan
        public static BindableProperty NgayBienBanProperty = BindableProperty.Create("NgayBienBan", typeof(DateTime), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NgayBienBanPropertyChanged);
        #endregion

        #region Bindable NgayQuyetDinh
        public static BindableProperty NgayQuyetDinhProperty = BindableProperty.Create("NgayQuyetDinh", typeof(DateTime), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NgayQuyetDinhPropertyChanged);
        #endregion

        #region Bindable NgayThiHanhQD
        public static BindableProperty NgayThiHanhQDProperty = BindableProperty.Create("NgayThiHanhQD", typeof(DateTime), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NgayThiHanhQDPropertyChanged);
        #endregion

        #region NoiDung
        /// <summary>
        /// NoiDung and TinhTrang follow the same string pattern, each with its own named handler.
        /// </summary>
        public static BindableProperty NoiDungProperty = BindableProperty.Create("NoiDung", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: NoiDungPropertyChanged);
        #endregion

        #region TinhTrang
        public static BindableProperty TinhTrangProperty = BindableProperty.Create("TinhTrang", typeof(string), typeof(Template_CongTrinh), null, BindingMode.TwoWay, propertyChanged: TinhTrangPropertyChanged);
        #endregion

        #region Bindable XemListKiemTraCommand
        /// <summary>
        /// Commands default to one-way binding from the source and have no change callback, so
        /// assigning one only stores it for the view's elements to read.
        /// </summary>
        public static BindableProperty XemListKiemTraCommandProperty = BindableProperty.Create("XemListKiemTraCommand", typeof(ICommand), typeof(Template_CongTrinh), null, defaultBindingMode: BindingMode.OneWay);
        #endregion

        #region Bindable XemListPhanAnhCommand
        public static BindableProperty XemListPhanAnhCommandProperty = BindableProperty.Create("XemListPhanAnhCommand", typeof(ICommand), typeof(Template_CongTrinh), null, defaultBindingMode: BindingMode.OneWay);
        #endregion

        #region Bindable IsShowSoLuotPhanAnh
        /// <summary>
        /// Defaults to false. Because the callback runs only when the value changes,
        /// viewSoLuotPhanAnh keeps the visibility set in its markup until this property is actually
        /// changed.
        /// </summary>
        public static BindableProperty IsShowSoLuotPhanAnhProperty = BindableProperty.Create("IsShowSoLuotPhanAnh", typeof(bool), typeof(Template_CongTrinh), false, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var s = (Template_CongTrinh)bindable;

            // false hides the view and returns early; true falls through and makes it visible.
            if (!(bool)newValue)
            {
                s.viewSoLuotPhanAnh.IsVisible = false;
                return;
            }

            s.viewSoLuotPhanAnh.IsVisible = true;
        });
        #endregion

        #region Bindable SoLuotPhanAnh
        /// <summary>
        /// Defaults to 0, so the span text and animation are not touched until a different count is
        /// set. Setting 3 turns the animation on and shows "3"; setting 0 afterwards turns it off
        /// and shows "0".
        /// </summary>
        public static BindableProperty SoLuotPhanAnhProperty = BindableProperty.Create("SoLuotPhanAnh", typeof(int), typeof(Template_CongTrinh), 0, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var s = (Template_CongTrinh)bindable;
            // Animation runs only for positive counts, so negative values behave the same as zero.
            s.viewSoLuotPhanAnh.IsAnimation = (int)newValue > 0 ? true : false;
            // The boxed int is converted with ToString, so the span shows the plain number with no
            // formatting.
            s.span_SoLuotPhanAnh.Text = newValue.ToString();
        });
        #endregion

        #region Bindable GiayPhepXayDungID
        /// <summary>
        /// Long identifier with default 0L and no change callback; it only holds the value for code
        /// that reads it back through binding.
        /// </summary>
        public static BindableProperty GiayPhepXayDungIDProperty = BindableProperty.Create("GiayPhepXayDungID", typeof(long), typeof(Template_CongTrinh), 0L, BindingMode.TwoWay);
        #endregion
        #endregion
    }
}
