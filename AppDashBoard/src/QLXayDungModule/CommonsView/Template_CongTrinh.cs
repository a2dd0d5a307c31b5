/*
 * Shows a set of record fields as one view: each public property keeps its value in a
 * Xamarin.Forms bindable property, and static change callbacks copy the new value into named
 * labels, spans, views and grids, hiding that element when the value is empty. Strings are copied
 * as they are, nullable dates are formatted as day/month/year, SoLuotKiemTra must parse as a
 * positive integer, and file lists only switch a file row's visibility. Three tap handlers pass
 * user taps outward: a file tap raises TapXemFile with the matching list, and the other two run a
 * bound command and raise an event, both carrying GiayPhepXayDungID. Each callback looks only at
 * its own new value, so properties can be set in any order.
 */
#pragma warning restore
#nullable disable
#pragma warning disable
using AppDashBoard.Extensions;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    public partial class Template_CongTrinh : ContentView
    {

        /// <summary>
        /// No callback in this class reacts to SoTo or SoThua; the getter and setter only read and
        /// write the bindable property's stored value.
        /// </summary>
        public string SoTo { get => (string)GetValue(SoToProperty); set => SetValue(SoToProperty, value); }

        public string SoThua { get => (string)GetValue(SoThuaProperty); set => SetValue(SoThuaProperty, value); }

        /// <summary>
        /// Every string callback here follows one rule: null or empty hides the label, and any
        /// other text is written and the label shown. Hiding does not clear the old text, so "A1",
        /// then null, then "B2" shows A1, hides it, then shows B2. The signature is the one
        /// Xamarin.Forms uses for a bindable property's change callback, and a non-string value
        /// would fail the cast.
        /// </summary>
        private static void SoGiayPhepPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_sogiayphep.IsVisible = false;
            }
            else
            {
                control.lbl_sogiayphep.IsVisible = true;
                control.lbl_sogiayphep.Text = val;
            }
        }
        public string SoGiayPhep { get => (string)GetValue(SoGiayPhepProperty); set => SetValue(SoGiayPhepProperty, value); }

        /// <summary>
        /// The text goes into span_chudautu, but visibility is switched on lbl_chudautu, so both
        /// are touched for the value to appear.
        /// </summary>
        private static void ChuDauTuPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_chudautu.IsVisible = false;
            }
            else
            {
                control.span_chudautu.Text = val;
                control.lbl_chudautu.IsVisible = true;
            }
        }
        public string ChuDauTu { get => (string)GetValue(ChuDauTuProperty); set => SetValue(ChuDauTuProperty, value); }

        /// <summary>
        /// Same pattern as ChuDauTu: the span holds the text and the label controls visibility.
        /// </summary>
        private static void SoQuyetDinhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_soquyetdinh.IsVisible = false;
            }
            else
            {
                control.span_soquyetdinh.Text = val;
                control.lbl_soquyetdinh.IsVisible = true;
            }
        }
        public string SoQuyetDinh { get => (string)GetValue(SoQuyetDinhProperty); set => SetValue(SoQuyetDinhProperty, value); }

        private static void SoBienBanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_sobienban.IsVisible = false;
            }
            else
            {
                control.span_sobienban.Text = val;
                control.lbl_sobienban.IsVisible = true;
            }
        }
        public string SoBienBan { get => (string)GetValue(SoBienBanProperty); set => SetValue(SoBienBanProperty, value); }

        /// <summary>
        /// Like SoGiayPhep, NoiDung and TinhTrang, the text is written to the label itself rather
        /// than to a span.
        /// </summary>
        private static void DiaChiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_diachi.IsVisible = false;
            }
            else
            {
                control.lbl_diachi.Text = val;
                control.lbl_diachi.IsVisible = true;
            }
        }
        public string DiaChi { get => (string)GetValue(DiaChiProperty); set => SetValue(DiaChiProperty, value); }

        /// <summary>
        /// Unlike the other callbacks, this one switches a whole view, viewThongTinKiemTra, rather
        /// than a single label.
        /// </summary>
        private static void SoLuotKiemTraPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            // SoLuotKiemTra is a string, so the value must be numeric text. Anything else hides
            // the block. A count of "0" or less hides the whole inspection block, the same
            // as null does.
            if(newValue is null || !int.TryParse(newValue.ToString(), out var soLuot) || soLuot <= 0)
            {
                // The span is also cleared, so a later count never shows a stale number while the
                // view is being reshown.
                control.viewThongTinKiemTra.IsVisible = false;
                control.span_SoLuotKiemTra.Text = null;
                return;
            }
            // The original text is shown, not the parsed number, so "007" shows as 007 and " 5"
            // keeps its spaces, since int.TryParse accepts surrounding whitespace. "3000000000" is
            // above int's range, fails the parse and hides the view.
            control.span_SoLuotKiemTra.Text = newValue.ToString();
            control.viewThongTinKiemTra.IsVisible = true;
        }
        public string SoLuotKiemTra { get => (string)GetValue(SoLuotKiemTraProperty); set => SetValue(SoLuotKiemTraProperty, value); }

        /// <summary>
        /// No visibility changes here; null clears the span, and any other value, including an
        /// empty string, is written unformatted because the property is a string.
        /// </summary>
        private static void NgayKiemTraCuoiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is null)
            {
                control.span_NgayKiemTraCuoi.Text = null;
                return;
            }
            control.span_NgayKiemTraCuoi.Text = newValue.ToString();
        }
        public string NgayKiemTraCuoi { get => (string)GetValue(NgayKiemTraCuoiProperty); set => SetValue(NgayKiemTraCuoiProperty, value); }
        
        /// <summary>
        /// DienTich and DienTichDat are shown as given; no number parsing or unit formatting
        /// happens.
        /// </summary>
        private static void DienTichPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_dientich.IsVisible = false;
            }
            else
            {
                control.span_dientich.Text = val;
                control.lbl_dientich.IsVisible = true;
            }
        }
        public string DienTich { get => (string)GetValue(DienTichProperty); set => SetValue(DienTichProperty, value); }

        private static void DienTichDatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_dientichdat.IsVisible = false;
            }
            else
            {
                control.span_dientichdat.Text = val;
                control.lbl_dientichdat.IsVisible = true;
            }
        }
        public string DienTichDat { get => (string)GetValue(DienTichDatProperty); set => SetValue(DienTichDatProperty, value); }

        /// <summary>
        /// The value arrives as a boxed DateTime or as null, and a DateTime never formats to empty
        /// text, so in practice only null hides the label.
        /// </summary>
        private static void NgayCapPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is null || string.IsNullOrEmpty(newValue.ToString()))
            {
                control.lbl_ngaycap.IsVisible = false;
            }
            else
            {
                // In this custom format the day and month always take two digits and the year
                // four, so day 7 of month 9 starts with 07/09. The slash is replaced by the
                // current culture's date separator, and the time of day is dropped.
                control.span_ngaycap.Text = ((DateTime)newValue).ToString("dd/MM/yyyy");
                control.lbl_ngaycap.IsVisible = true;
            }
        }
        public DateTime? NgayCap { get => (DateTime?)GetValue(NgayCapProperty); set => SetValue(NgayCapProperty, value); }


        /// <summary>
        /// Same date rule as NgayCap, applied to lbl_ngaykhoicong and its span.
        /// </summary>
        private static void NgayKhoiCongPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is null || string.IsNullOrEmpty(newValue.ToString()))
            {
                control.lbl_ngaykhoicong.IsVisible = false;
            }
            else
            {
                control.span_ngaykhoicong.Text = ((DateTime)newValue).ToString("dd/MM/yyyy");
                control.lbl_ngaykhoicong.IsVisible = true;
            }
        }
        public DateTime? NgayKhoiCong { get => (DateTime?)GetValue(NgayKhoiCongProperty); set => SetValue(NgayKhoiCongProperty, value); }

        /// <summary>
        /// Same date rule; a hidden label keeps its previous date text until a new non-null date
        /// replaces it.
        /// </summary>
        private static void NgayHoanThanhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is null || string.IsNullOrEmpty(newValue.ToString()))
            {
                control.lbl_ngayhoanthanh.IsVisible = false;
            }
            else
            {
                control.span_ngayhoanthanh.Text = ((DateTime)newValue).ToString("dd/MM/yyyy");
                control.lbl_ngayhoanthanh.IsVisible = true;
            }
        }
        public DateTime? NgayHoanThanh { get => (DateTime?)GetValue(NgayHoanThanhProperty); set => SetValue(NgayHoanThanhProperty, value); }

        /// <summary>
        /// This only switches the row's visibility; the list itself is read again from FileGiayPhep
        /// when the row is tapped. The row shows only for a List&lt;string&gt; with at least one
        /// item, and null, an empty list or any other type hides it. Adding items to the list
        /// already set does not rerun this callback, because setting the same instance again is not
        /// a change for a bindable property.
        /// </summary>
        private static void FileGiayPhepPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is not null)
            {
                var _list = newValue as List<string>;
                if(_list is not null && _list.Count > 0)
                {
                    control.grid_filegiayphep.IsVisible = true;
                    return;
                }
            }
            control.grid_filegiayphep.IsVisible = false;
        }
        public List<string> FileGiayPhep { get => (List<string>)GetValue(FileGiayPhepProperty); set => SetValue(FileGiayPhepProperty, value); }

        /// <summary>
        /// Same visibility rule as FileGiayPhep, for grid_filebanve.
        /// </summary>
        private static void FileBanVePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is not null)
            {
                var _list = newValue as List<string>;
                if (_list is not null && _list.Count > 0)
                {
                    control.grid_filebanve.IsVisible = true;
                    return;
                }
            }
            control.grid_filebanve.IsVisible = false;
        }
        public List<string> FileBanVe { get => (List<string>)GetValue(FileBanVeProperty); set => SetValue(FileBanVeProperty, value); }

        /// <summary>
        /// Same visibility rule, for grid_filebienban.
        /// </summary>
        private static void FileBienBanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is not null)
            {
                var _list = newValue as List<string>;
                if (_list is not null && _list.Count > 0)
                {
                    control.grid_filebienban.IsVisible = true;
                    return;
                }
            }
            control.grid_filebienban.IsVisible = false;
        }
        public List<string> FileBienBan { get => (List<string>)GetValue(FileBienBanProperty); set => SetValue(FileBienBanProperty, value); }

        /// <summary>
        /// Same visibility rule, for grid_filequyetdinh.
        /// </summary>
        private static void FileQuyetDinhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is not null)
            {
                var _list = newValue as List<string>;
                if (_list is not null && _list.Count > 0)
                {
                    control.grid_filequyetdinh.IsVisible = true;
                    return;
                }
            }
            control.grid_filequyetdinh.IsVisible = false;
        }
        public List<string> FileQuyetDinh { get => (List<string>)GetValue(FileQuyetDinhProperty); set => SetValue(FileQuyetDinhProperty, value); }

        /// <summary>
        /// Same visibility rule, for grid_filethihanhqd.
        /// </summary>
        private static void FileThiHanhQDPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is not null)
            {
                var _list = newValue as List<string>;
                if (_list is not null && _list.Count > 0)
                {
                    control.grid_filethihanhqd.IsVisible = true;
                    return;
                }
            }
            control.grid_filethihanhqd.IsVisible = false;
        }
        public List<string> FileThiHanhQD { get => (List<string>)GetValue(FileThiHanhQDProperty); set => SetValue(FileThiHanhQDProperty, value); }

        /// <summary>
        /// Same date rule as NgayCap: null hides lbl_ngaykiemtra, and any date is written as
        /// day/month/year.
        /// </summary>
        private static void NgayKiemTraPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is null || string.IsNullOrEmpty(newValue.ToString()))
            {
                control.lbl_ngaykiemtra.IsVisible = false;
            }
            else
            {
                control.span_ngaykiemtra.Text = ((DateTime)newValue).ToString("dd/MM/yyyy");
                control.lbl_ngaykiemtra.IsVisible = true;
            }
        }
        public DateTime? NgayKiemTra { get => (DateTime?)GetValue(NgayKiemTraProperty); set => SetValue(NgayKiemTraProperty, value); }

        /// <summary>
        /// Same date rule, for lbl_ngaybienban.
        /// </summary>
        private static void NgayBienBanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is null || string.IsNullOrEmpty(newValue.ToString()))
            {
                control.lbl_ngaybienban.IsVisible = false;
            }
            else
            {
                control.span_ngaybienban.Text = ((DateTime)newValue).ToString("dd/MM/yyyy");
                control.lbl_ngaybienban.IsVisible = true;
            }
        }
        public DateTime? NgayBienBan { get => (DateTime?)GetValue(NgayBienBanProperty); set => SetValue(NgayBienBanProperty, value); }

        /// <summary>
        /// Same date rule, for lbl_ngayquyetdinh.
        /// </summary>
        private static void NgayQuyetDinhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is null || string.IsNullOrEmpty(newValue.ToString()))
            {
                control.lbl_ngayquyetdinh.IsVisible = false;
            }
            else
            {
                control.span_ngayquyetdinh.Text = ((DateTime)newValue).ToString("dd/MM/yyyy");
                control.lbl_ngayquyetdinh.IsVisible = true;
            }
        }
        public DateTime? NgayQuyetDinh { get => (DateTime?)GetValue(NgayQuyetDinhProperty); set => SetValue(NgayQuyetDinhProperty, value); }

        /// <summary>
        /// Same date rule, for lbl_ngaythihanhqd.
        /// </summary>
        private static void NgayThiHanhQDPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            if (newValue is null || string.IsNullOrEmpty(newValue.ToString()))
            {
                control.lbl_ngaythihanhqd.IsVisible = false;
            }
            else
            {
                control.span_ngaythihanhqd.Text = ((DateTime)newValue).ToString("dd/MM/yyyy");
                control.lbl_ngaythihanhqd.IsVisible = true;
            }
        }
        public DateTime? NgayThiHanhQD { get => (DateTime?)GetValue(NgayThiHanhQDProperty); set => SetValue(NgayThiHanhQDProperty, value); }

        /// <summary>
        /// Text is written straight to lbl_noidung; null or empty hides it and leaves the old text
        /// in place.
        /// </summary>
        private static void NoiDungPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_noidung.IsVisible = false;
            }
            else
            {
                control.lbl_noidung.Text = val;
                control.lbl_noidung.IsVisible = true;
            }
        }
        public string NoiDung { get => (string)GetValue(NoiDungProperty); set => SetValue(NoiDungProperty, value); }

        /// <summary>
        /// Same as NoiDung, for lbl_tinhtrang.
        /// </summary>
        private static void TinhTrangPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Template_CongTrinh)bindable;
            var val = (string)newValue;
            if (String.IsNullOrEmpty(val))
            {
                control.lbl_tinhtrang.IsVisible = false;
            }
            else
            {
                control.lbl_tinhtrang.Text = val;
                control.lbl_tinhtrang.IsVisible = true;
            }
        }
        public string TinhTrang { get => (string)GetValue(TinhTrangProperty); set => SetValue(TinhTrangProperty, value); }

        /// <summary>
        /// The sender passed to handlers is GiayPhepXayDungID boxed as a long, not this view, so
        /// handlers must cast it to long to get the id.
        /// </summary>
        public event EventHandler XemListKiemTraEventHandler;
        public ICommand XemListKiemTraCommand { get => (ICommand)GetValue(XemListKiemTraCommandProperty); set => SetValue(XemListKiemTraCommandProperty, value); }

        public event EventHandler XemListPhanAnhEventHandler;
        public ICommand XemListPhanAnhCommand { get => (ICommand)GetValue(XemListPhanAnhCommandProperty); set => SetValue(XemListPhanAnhCommandProperty, value); }

        /// <summary>
        /// IsShowSoLuotPhanAnh has no callback in this class; it is only stored.
        /// </summary>
        public bool IsShowSoLuotPhanAnh { get => (bool)GetValue(IsShowSoLuotPhanAnhProperty); set => SetValue(IsShowSoLuotPhanAnhProperty, value); }

        /// <summary>
        /// SoLuotPhanAnh is read only by ShowListPhanAnh_TappedView, where 0 blocks the tap.
        /// </summary>
        public int SoLuotPhanAnh { get => (int)GetValue(SoLuotPhanAnhProperty); set => SetValue(SoLuotPhanAnhProperty, value); }

        /// <summary>
        /// The id goes out as the command parameter and as the event sender in both list tap
        /// handlers.
        /// </summary>
        public long GiayPhepXayDungID { get => (long)GetValue(GiayPhepXayDungIDProperty); set => SetValue(GiayPhepXayDungIDProperty, value); }

        /// <summary>
        /// The event argument is the list instance held by the property, so handlers receive the
        /// same reference, not a copy.
        /// </summary>
        public event EventHandler<List<string>> TapXemFile;
        /// <summary>
        /// The tapped element is chosen by its StyleId, which must match one of the grid names
        /// below. The sender must be a Label, or the cast yields null and reading StyleId throws.
        /// An unmatched StyleId raises nothing.
        /// </summary>
        void ShowListFile_Tapped(object sender, EventArgs e)
        {
            switch ((sender as Label).StyleId)
            {
                case "grid_filegiayphep":
                    TapXemFile?.Invoke(sender, FileGiayPhep);
                    break;
                case "grid_filebanve":
                    TapXemFile?.Invoke(sender, FileBanVe);
                    break;
                case "grid_filebienban":
                    TapXemFile?.Invoke(sender, FileBienBan);
                    break;
                case "grid_filequyetdinh":
                    TapXemFile?.Invoke(sender, FileQuyetDinh);
                    break;
                case "grid_filethihanhqd":
                    TapXemFile?.Invoke(sender, FileThiHanhQD);
                    break;
            }
        }

        /// <summary>
        /// The command runs before the event, both with the same id. There is no count check here,
        /// unlike the other list tap.
        /// </summary>
        void ShowListKiemTra_Tapped(object sender, EventArgs e)
        {
            XemListKiemTraCommand?.Execute(GiayPhepXayDungID);
            XemListKiemTraEventHandler?.Invoke(GiayPhepXayDungID, e);
        }

        /// <summary>
        /// A count of exactly 0 stops the tap before the command or event; a negative count still
        /// goes through.
        /// </summary>
        void ShowListPhanAnh_TappedView(object sender, EventArgs e)
        {
            if (SoLuotPhanAnh == 0) return;
            XemListPhanAnhCommand?.Execute(GiayPhepXayDungID);
            XemListPhanAnhEventHandler?.Invoke(GiayPhepXayDungID, e);
        }
    }
}
