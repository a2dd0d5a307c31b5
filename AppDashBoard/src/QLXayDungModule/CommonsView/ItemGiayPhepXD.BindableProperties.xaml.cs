/*
 * Declares the bindable properties through which a binding source feeds an ItemGiayPhepXD control
 * its text, date values, lists of file names and view commands, and it resolves the control's
 * XAML-named elements into fields. Every non-command property defaults to two-way binding and
 * names a static change callback. Xamarin.Forms invokes that callback only when a newly set value
 * differs from the old one. Command properties are one-way and have no callback.
 * __InitComponentRuntime builds the XAML tree first and then copies each named Label, Span, Grid
 * and StackLayout into its field, so nothing may touch those fields before it runs.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using PanCardView.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGiayPhepXD : ContentView
    {
        /// <summary>
        /// Each registration takes its name from nameof, so the registered name and the CLR wrapper
        /// property stay in step when either is renamed. TwoWay means that a value set on the
        /// control is pushed back to the bound source as well as received from it.
        /// </summary>
        public static BindableProperty SoGiayPhepProperty = BindableProperty.Create(nameof(SoGiayPhep), typeof(string), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: SoGiayPhepPropertyChanged);

        /// <summary>
        /// The string properties from here on follow the SoGiayPhep pattern: a two-way binding plus
        /// a per-property callback that runs whenever the bound text changes to a different value.
        /// </summary>
        public static BindableProperty ChuDauTuProperty = BindableProperty.Create(nameof(ChuDauTu), typeof(string), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: ChuDauTuPropertyChanged);
        public static BindableProperty SoQuyetDinhProperty = BindableProperty.Create(nameof(SoQuyetDinh), typeof(string), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: SoQuyetDinhPropertyChanged);
        public static BindableProperty SoBienBanProperty = BindableProperty.Create(nameof(SoBienBan), typeof(string), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: SoBienBanPropertyChanged);
        public static BindableProperty DiaChiProperty = BindableProperty.Create(nameof(DiaChi), typeof(string), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: DiaChiPropertyChanged);
        public static BindableProperty SoLuotVPProperty = BindableProperty.Create(nameof(SoLuotVP), typeof(string), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: SoLuotVPPropertyChanged);
        public static BindableProperty NgayKiemTraCuoiProperty = BindableProperty.Create(nameof(NgayKiemTraCuoi), typeof(string), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: NgayKiemTraCuoiPropertyChanged);
        public static BindableProperty DienTichProperty = BindableProperty.Create(nameof(DienTich), typeof(string), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: DienTichPropertyChanged);
        /// <summary>
        /// Unlike the string properties above, NgayCap carries a DateTime, so the binding source
        /// must supply a DateTime or a value the binding can convert to one.
        /// </summary>
        public static BindableProperty NgayCapProperty = BindableProperty.Create(nameof(NgayCap), typeof(DateTime), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: NgayCapPropertyChanged);
        public static BindableProperty NgayKhoiCongProperty = BindableProperty.Create(nameof(NgayKhoiCong), typeof(DateTime), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: NgayKhoiCongPropertyChanged);
        /// <summary>
        /// For a List&lt;string&gt; property, the change check compares the old and new values with
        /// Equals, which for List is reference equality. Adding or removing items in the same list,
        /// or assigning the same instance again, does not invoke the callback. Only assigning a
        /// different list instance does.
        /// </summary>
        public static BindableProperty FileGiayPhepProperty = BindableProperty.Create(nameof(FileGiayPhep), typeof(List<string>), typeof(ItemGiayPhepXD)
           , defaultBindingMode: BindingMode.TwoWay, propertyChanged: FileGiayPhepPropertyChanged);
        public static BindableProperty FileBanVeProperty = BindableProperty.Create(nameof(FileBanVe), typeof(List<string>), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: FileBanVePropertyChanged);
        /// <summary>
        /// The command properties are OneWay and have no callback. The control only holds whatever
        /// Command the source supplies and does nothing itself when that command is replaced.
        /// </summary>
        public static BindableProperty XemFileGiayPhepCommandProperty = BindableProperty.Create(nameof(XemFileGiayPhepCommand), typeof(Command), typeof(ItemGiayPhepXD)
           , defaultBindingMode: BindingMode.OneWay);
       
        /// <summary>
        /// FileBienBan, FileQuyetDinh and FileThiHanhQD repeat the FileGiayPhep list pattern. Each
        /// needs a new list instance assigned for its callback to fire.
        /// </summary>
        public static BindableProperty FileBienBanProperty = BindableProperty.Create(nameof(FileBienBan), typeof(List<string>), typeof(ItemGiayPhepXD)
           , defaultBindingMode: BindingMode.TwoWay, propertyChanged: FileBienBanPropertyChanged);
        public static BindableProperty FileQuyetDinhProperty = BindableProperty.Create(nameof(FileQuyetDinh), typeof(List<string>), typeof(ItemGiayPhepXD)
           , defaultBindingMode: BindingMode.TwoWay, propertyChanged: FileQuyetDinhPropertyChanged);
        public static BindableProperty FileThiHanhQDProperty = BindableProperty.Create(nameof(FileThiHanhQD), typeof(List<string>), typeof(ItemGiayPhepXD)
         , defaultBindingMode: BindingMode.TwoWay, propertyChanged: FileThiHanhQDPropertyChanged);
        /// <summary>
        /// These view commands sit beside the file-list properties above but are declared
        /// independently. Each stays null until a binding or caller sets it.
        /// </summary>
        public static BindableProperty XemFileBienBanCommandProperty = BindableProperty.Create(nameof(XemFileBienBanCommand), typeof(Command), typeof(ItemGiayPhepXD)
         , defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty XemFileQuyetDinhCommandProperty = BindableProperty.Create(nameof(XemFileQuyetDinhCommand), typeof(Command), typeof(ItemGiayPhepXD)
         , defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty XemFileTHQuyetDinhCommandProperty = BindableProperty.Create(nameof(XemFileTHQuyetDinhCommand), typeof(Command), typeof(ItemGiayPhepXD)
         , defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// These four DateTime properties share the NgayCap rules: two-way binding, a value-type
        /// payload, and a callback that runs only when the new date differs from the previous one.
        /// </summary>
        public static BindableProperty NgayKiemTraProperty = BindableProperty.Create(nameof(NgayKiemTra), typeof(DateTime), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: NgayKiemTraPropertyChanged);
        public static BindableProperty NgayBienBanProperty = BindableProperty.Create(nameof(NgayBienBan), typeof(DateTime), typeof(ItemGiayPhepXD)
            , defaultBindingMode: BindingMode.TwoWay, propertyChanged: NgayBienBanPropertyChanged);
        public static BindableProperty NgayQuyetDinhProperty = BindableProperty.Create(nameof(NgayQuyetDinh), typeof(DateTime), typeof(ItemGiayPhepXD)
          , defaultBindingMode: BindingMode.TwoWay, propertyChanged: NgayQuyetDinhPropertyChanged);
        public static BindableProperty NgayThiHanhQDProperty = BindableProperty.Create(nameof(NgayThiHanhQD), typeof(DateTime), typeof(ItemGiayPhepXD)
        , defaultBindingMode: BindingMode.TwoWay, propertyChanged: NgayThiHanhQDPropertyChanged);
        /// <summary>
        /// NoiDung and TinhTrang return to the string pattern, each with its own change callback.
        /// </summary>
        public static BindableProperty NoiDungProperty = BindableProperty.Create(nameof(NoiDung), typeof(string), typeof(ItemGiayPhepXD)
       , defaultBindingMode: BindingMode.TwoWay, propertyChanged: NoiDungPropertyChanged);
        public static BindableProperty TinhTrangProperty = BindableProperty.Create(nameof(TinhTrang), typeof(string), typeof(ItemGiayPhepXD)
       , defaultBindingMode: BindingMode.TwoWay, propertyChanged: TinhTrangPropertyChanged);
        /// <summary>
        /// XemFileBanVeCommand follows the other command properties: one-way, with no callback.
        /// </summary>
        public static BindableProperty XemFileBanVeCommandProperty = BindableProperty.Create(nameof(XemFileBanVeCommand), typeof(Command), typeof(ItemGiayPhepXD)
        , defaultBindingMode: BindingMode.OneWay);


        /// <summary>
        /// Builds the control's content from its XAML and fills the element fields. Any callback or
        /// method that reads those fields depends on this method having run first.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // Parses the XAML associated with ItemGiayPhepXD, creates the element tree and
            // registers every x:Name in the control's name scope. The FindByName lookups below
            // only succeed after this call.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ItemGiayPhepXD));
            // Each lookup searches the name scope for the given string and casts the result to the
            // generic type. The string must match the x:Name in XAML exactly, so renaming an
            // element on one side without the other breaks that field.
            this.lbl_sogiayphep = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_sogiayphep");
            this.lbl_sobienban = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_sobienban");
            // Spans are pieces of a Label's formatted text. Resolving them separately gives code
            // direct access to a single run of text inside a label.
            this.span_sobienban = Xamarin.Forms.NameScopeExtensions.FindByName<Span>(this, "span_sobienban");
            this.lbl_soquyetdinh = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_soquyetdinh");
            this.span_soquyetdinh = Xamarin.Forms.NameScopeExtensions.FindByName<Span>(this, "span_soquyetdinh");
            this.lbl_chudautu = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_chudautu");
            this.span_chudautu = Xamarin.Forms.NameScopeExtensions.FindByName<Span>(this, "span_chudautu");
            this.lbl_diachi = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_diachi");
            this.lbl_dientich = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_dientich");
            this.span_dientich = Xamarin.Forms.NameScopeExtensions.FindByName<Span>(this, "span_dientich");
            this.lbl_ngaycap = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_ngaycap");
            this.span_ngaycap = Xamarin.Forms.NameScopeExtensions.FindByName<Span>(this, "span_ngaycap");
            this.lbl_noidung = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_noidung");
            this.lbl_ngaykhoicong = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "lbl_ngaykhoicong");
            this.span_ngaykhoicong = Xamarin.Forms.NameScopeExtensions.FindByName<Span>(this, "span_ngaykhoicong");
            // NameScopeExtensions without a namespace prefix resolves to the same Xamarin.Forms
            // type through the using directive, so these lookups behave like the fully qualified
            // ones.
            this.lbl_ngaykiemtra = NameScopeExtensions.FindByName<Label>(this, "lbl_ngaykiemtra");
            this.span_ngaykiemtra = NameScopeExtensions.FindByName<Span>(this, "span_ngaykiemtra");
            this.lbl_ngaybienban = NameScopeExtensions.FindByName<Label>(this, "lbl_ngaybienban");
            this.span_ngaybienban = NameScopeExtensions.FindByName<Span>(this, "span_ngaybienban");
            this.lbl_ngayquyetdinh = NameScopeExtensions.FindByName<Label>(this, "lbl_ngayquyetdinh");
            this.span_ngayquyetdinh = NameScopeExtensions.FindByName<Span>(this, "span_ngayquyetdinh");
            this.lbl_ngaythihanhqd = NameScopeExtensions.FindByName<Label>(this, "lbl_ngaythihanhqd");
            this.span_ngaythihanhqd = NameScopeExtensions.FindByName<Span>(this, "span_ngaythihanhqd");
            // viewThongTinKiemTra is resolved with Label as the generic type, so the element
            // carrying that x:Name in XAML must be a Label for the cast to hold.
            this.viewThongTinKiemTra = Xamarin.Forms.NameScopeExtensions.FindByName<Label>(this, "viewThongTinKiemTra");
            this.span_NgayKiemTraCuoi = Xamarin.Forms.NameScopeExtensions.FindByName<Span>(this, "span_NgayKiemTraCuoi");
            this.span_SoLuotVP = Xamarin.Forms.NameScopeExtensions.FindByName<Span>(this, "span_SoLuotVP");
            // From here the lookups come in Grid and StackLayout pairs, five pairs in total. Each
            // pair is resolved in the same way as the labels.
            this.grid_filegiayphep = Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "grid_filegiayphep");
            this.lstFile_GP = Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "lstFile_GP");
            this.grid_filebanve = Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "grid_filebanve");
            this.lstFile_BV = Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "lstFile_BV");
            this.grid_filebienban = Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "grid_filebienban");
            this.lstFile_bb = Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "lstFile_bb");
            this.grid_filequyetdinh = Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "grid_filequyetdinh");
            this.lstFile_qd = Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "lstFile_qd");
            this.grid_filethihanhqd = Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "grid_filethihanhqd");
            this.lstFile_thqd = Xamarin.Forms.NameScopeExtensions.FindByName<StackLayout>(this, "lstFile_thqd");
            // lbl_tinhtrang is the last element resolved. Once this line runs, every field listed
            // above has been filled from the loaded tree.
            this.lbl_tinhtrang = NameScopeExtensions.FindByName<Label>(this, "lbl_tinhtrang");
            
        }
    }
}
