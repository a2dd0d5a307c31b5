/*
 * Shows one processing record as groups of labels driven by bindable properties. Each group has a
 * callback that shows or hides its label and rebuilds its text. The groups are Số BB, chuyển BB,
 * phản hồi, xử lý tin rác and quyết định. Only one property per group decides visibility: the
 * number, the content string or the date. The other properties in a group only refresh the text,
 * and the text builders read current property values when they run, so the order in which bindings
 * apply does not change the final text. Taps on elements defined in the XAML become
 * TappedShowDetailEventHandler or TappedShowListFile events, with ItemSource as the sender so the
 * host can tell which record was tapped.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QLXayDungModule.Models;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemNoiDungXuLyPhanAnhVPXD : ContentView
    {
        /// <summary>
        /// Raised with ItemSource as the sender and a LoaiXuLy value saying which detail was
        /// tapped: LapQuyetDinh or LapBienBan from the tap handlers below.
        /// </summary>
        public event EventHandler<LoaiXuLy> TappedShowDetailEventHandler;
        /// <summary>
        /// Raised with ItemSource as the sender and the list of file strings carried by the tap, or
        /// a list handed over by another element's event.
        /// </summary>
        public event EventHandler<List<string>> TappedShowListFile;
        #region Source
        /// <summary>
        /// Has no change callback and is read only as the sender of both events, so while it is
        /// unset (default null) the events are raised with a null sender.
        /// </summary>
        public static BindableProperty ItemSourceProperty = BindableProperty.Create("ItemSource", typeof(object), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay);

        public object ItemSource
        {
            get { return GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }
        #endregion
        #region BienBan   
        #region Item Source
        /// <summary>
        /// Only SoBB decides whether lblSoBienBan is visible: a null or empty value hides it, and
        /// any other value shows it and rebuilds the text. Hiding leaves the old text in place,
        /// which matters only if the label is shown again.
        /// </summary>
        public static BindableProperty SoBBProperty = BindableProperty.Create("SoBB", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
          {
              var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);
              if (!string.IsNullOrEmpty(newValue as string))
              {
                  control.lblSoBienBan.IsVisible = true;
                  control.SetTextSoBienBan();
              }
              else
              {
                  control.lblSoBienBan.IsVisible = false;
              }
          });
        public string SoBB
        {
            get { return (string)GetValue(SoBBProperty); }
            set { SetValue(SoBBProperty, value); }
        }
        /// <summary>
        /// Only rebuilds the text and never touches visibility, so the suffix can arrive before or
        /// after SoBB and the label still ends up with the full text once SoBB is non-empty.
        /// </summary>
        public static BindableProperty SufixSoBBProperty = BindableProperty.Create("SufixSoBB", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

            control.SetTextSoBienBan();
        });
        public string SufixSoBB
        {
            get { return (string)GetValue(SufixSoBBProperty); }
            set { SetValue(SufixSoBBProperty, value); }
        }
        /// <summary>
        /// Like the suffix, a date change only rebuilds the text; a null date does not hide the
        /// label.
        /// </summary>
        public static BindableProperty NgayLapBBProperty = BindableProperty.Create("NgayLapBB", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

            control.SetTextSoBienBan();
        });
        public DateTime? NgayLapBB
        {
            get { return (DateTime?)GetValue(NgayLapBBProperty); }
            set { SetValue(NgayLapBBProperty, value); }
        }
        /// <summary>
        /// Null parts become empty text in the interpolation and a null date skips ToString, so
        /// SoBB "12" with a null suffix and null date gives "#Số BB: 12/ ( )".
        /// </summary>
        void SetTextSoBienBan()
        {
            lblSoBienBan.Text = $"#Số BB: {this.SoBB}/{this.SufixSoBB} ( {this.NgayLapBB?.ToString("dd/MM/yyyy")})";
        }
        #endregion
        #endregion
        #region Chuyen BB
        #region Item Source
        /// <summary>
        /// Shows lblNoiDungChuyenBB with the new text when it is non-empty; otherwise it hides the
        /// label without clearing its previous text.
        /// </summary>
        public static BindableProperty NoiDungChuyenBBProperty = BindableProperty.Create("NoiDungChuyenBB", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
       {
           var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

           var text = newValue as string;
           if (!string.IsNullOrEmpty(text))
           {
               control.lblNoiDungChuyenBB.IsVisible = true;
               control.lblNoiDungChuyenBB.Text = text;
           }
           else
           {
               control.lblNoiDungChuyenBB.IsVisible = false;
           }
       });
        public string NoiDungChuyenBB
        {
            get { return (string)GetValue(NoiDungChuyenBBProperty); }
            set { SetValue(NoiDungChuyenBBProperty, value); }
        }
        /// <summary>
        /// Rebuilds the text only; whether lblChuyenBB is visible depends on NgayChuyenBB alone, so
        /// a person value with no date stays hidden.
        /// </summary>
        public static BindableProperty NguoiChuyenBBProperty = BindableProperty.Create("NguoiChuyenBB", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
       {
           var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

           control.SetTextChuyenBienBan();
       });
        public string NguoiChuyenBB
        {
            get { return (string)GetValue(NguoiChuyenBBProperty); }
            set { SetValue(NguoiChuyenBBProperty, value); }
        }
        /// <summary>
        /// The boxed new value converts to DateTime? through as, so a null value yields HasValue
        /// false and hides the label; a real date shows the label and rebuilds its text.
        /// </summary>
        public static BindableProperty NgayChuyenBBProperty = BindableProperty.Create("NgayChuyenBB", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

            if ((newValue as DateTime?).HasValue)
            {
                control.lblChuyenBB.IsVisible = true;
                control.SetTextChuyenBienBan();
            }
            else
            {
                control.lblChuyenBB.IsVisible = false;
            }
        });
        public DateTime? NgayChuyenBB
        {
            get { return (DateTime?)GetValue(NgayChuyenBBProperty); }
            set { SetValue(NgayChuyenBBProperty, value); }
        }
        /// <summary>
        /// Reads both properties when called, so the text is right whichever of the two was set
        /// last. With a null person and null date it reads "Chuyển BB:  (  )".
        /// </summary>
        void SetTextChuyenBienBan()
        {
            lblChuyenBB.Text = $"Chuyển BB: {this.NguoiChuyenBB} ( {this.NgayChuyenBB?.ToString("dd/MM/yyyy")} )";
        }
        #endregion
        #endregion
        #region Phản Hồi
        #region Item Source
        /// <summary>
        /// Same rule as the other content labels: non-empty text is shown as is, and null or empty
        /// hides lblNoiDungPhanHoi while keeping its old text.
        /// </summary>
        public static BindableProperty NoiDungPhanHoiProperty = BindableProperty.Create("NoiDungPhanHoi", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
         {
             var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

             var text = newValue as string;
             if (!string.IsNullOrEmpty(text))
             {
                 control.lblNoiDungPhanHoi.IsVisible = true;
                 control.lblNoiDungPhanHoi.Text = text;
             }
             else
             {
                 control.lblNoiDungPhanHoi.IsVisible = false;
             }
         });
        public string NoiDungPhanHoi
        {
            get { return (string)GetValue(NoiDungPhanHoiProperty); }
            set { SetValue(NoiDungPhanHoiProperty, value); }
        }
        /// <summary>
        /// Rebuilds the text only; visibility comes from NgayPhanHoi.
        /// </summary>
        public static BindableProperty NguoiPhanHoiProperty = BindableProperty.Create("NguoiPhanHoi", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

            control.SetTextPhanHoi();
        });
        public string NguoiPhanHoi
        {
            get { return (string)GetValue(NguoiPhanHoiProperty); }
            set { SetValue(NguoiPhanHoiProperty, value); }
        }
        /// <summary>
        /// A date with a value shows lblPhanHoi and rebuilds its text; a null date hides it, even
        /// if NguoiPhanHoi is set.
        /// </summary>
        public static BindableProperty NgayPhanHoiProperty = BindableProperty.Create("NgayPhanHoi", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

            if ((newValue as DateTime?).HasValue)
            {
                control.lblPhanHoi.IsVisible = true;
                control.SetTextPhanHoi();
            }
            else
            {
                control.lblPhanHoi.IsVisible = false;
            }
        });
        public DateTime? NgayPhanHoi
        {
            get { return (DateTime?)GetValue(NgayPhanHoiProperty); }
            set { SetValue(NgayPhanHoiProperty, value); }
        }
        /// <summary>
        /// Person and date are read when called; a null date leaves an empty pair of parentheses in
        /// the text.
        /// </summary>
        void SetTextPhanHoi()
        {
            lblPhanHoi.Text = $"Phản hồi: {this.NguoiPhanHoi} ( {this.NgayPhanHoi?.ToString("dd/MM/yyyy")} )";
        }
        #endregion
        #endregion
        #region Xu Ly Tin Rac
        #region Item Source
        /// <summary>
        /// Non-empty text shows lblNoiDungXLTinRac with that text; null or empty hides it.
        /// </summary>
        public static BindableProperty NoiDungXLTinRacProperty = BindableProperty.Create("NoiDungXLTinRac", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
         {
             var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

             var text = newValue as string;
             if (!string.IsNullOrEmpty(text))
             {
                 control.lblNoiDungXLTinRac.IsVisible = true;
                 control.lblNoiDungXLTinRac.Text = text;
             }
             else
             {
                 control.lblNoiDungXLTinRac.IsVisible = false;
             }
         });
        public string NoiDungXLTinRac
        {
            get { return (string)GetValue(NoiDungXLTinRacProperty); }
            set { SetValue(NoiDungXLTinRacProperty, value); }
        }
        /// <summary>
        /// Rebuilds the text only; the label stays hidden until NgayXLTinRac has a value.
        /// </summary>
        public static BindableProperty NguoiXLTinRacProperty = BindableProperty.Create("NguoiXLTinRac", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

            control.SetTextXLTinRac();
        });
        public string NguoiXLTinRac
        {
            get { return (string)GetValue(NguoiXLTinRacProperty); }
            set { SetValue(NguoiXLTinRacProperty, value); }
        }
        /// <summary>
        /// Same date-driven visibility as the other groups: HasValue shows lblXLTinRac and
        /// refreshes its text, and null hides it.
        /// </summary>
        public static BindableProperty NgayXLTinRacProperty = BindableProperty.Create("NgayXLTinRac", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

            if ((newValue as DateTime?).HasValue)
            {
                control.lblXLTinRac.IsVisible = true;
                control.SetTextXLTinRac();
            }
            else
            {
                control.lblXLTinRac.IsVisible = false;
            }
        });
        public DateTime? NgayXLTinRac
        {
            get { return (DateTime?)GetValue(NgayXLTinRacProperty); }
            set { SetValue(NgayXLTinRacProperty, value); }
        }
        /// <summary>
        /// Same format as the other groups, so a null person and a set date give the date inside
        /// parentheses after an empty name.
        /// </summary>
        void SetTextXLTinRac()
        {
            lblXLTinRac.Text = $"Xử lý tin rác: {this.NguoiXLTinRac} ( {this.NgayXLTinRac?.ToString("dd/MM/yyyy")} )";
        }
        #endregion
        #endregion
        #region QuyetDinh
        #region Item Source
        /// <summary>
        /// Reruns InitShowSoQuyetDinh, which reads both SoQD and NgayLapQD, so the visible state is
        /// right whichever of the two is set last.
        /// </summary>
        public static BindableProperty SoQDProperty = BindableProperty.Create("SoQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
           {
               var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

               control.InitShowSoQuyetDinh();
            
           });
        public string SoQD
        {
            get { return (string)GetValue(SoQDProperty); }
            set { SetValue(SoQDProperty, value); }
        }
        /// <summary>
        /// Has no change callback, so setting it does not rerun InitShowSoQuyetDinh or change any
        /// control from this code.
        /// </summary>
        public static BindableProperty SufixSoQDProperty = BindableProperty.Create("SufixSoQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string SufixSoQD
        {
            get { return (string)GetValue(SufixSoQDProperty); }
            set { SetValue(SufixSoQDProperty, value); }
        }
        /// <summary>
        /// No change callback; setting it changes no control from this code.
        /// </summary>
        public static BindableProperty LoaiQDProperty = BindableProperty.Create("LoaiQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string LoaiQD
        {
            get { return (string)GetValue(LoaiQDProperty); }
            set { SetValue(LoaiQDProperty, value); }
        }
        /// <summary>
        /// No change callback; setting it changes no control from this code.
        /// </summary>
        public static BindableProperty NoiDungXuLyQDProperty = BindableProperty.Create("NoiDungXuLyQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string NoiDungXuLyQD
        {
            get { return (string)GetValue(NoiDungXuLyQDProperty); }
            set { SetValue(NoiDungXuLyQDProperty, value); }
        }
        /// <summary>
        /// No change callback; setting it changes no control from this code.
        /// </summary>
        public static BindableProperty FileQDProperty = BindableProperty.Create("FileQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string FileQD
        {
            get { return (string)GetValue(FileQDProperty); }
            set { SetValue(FileQDProperty, value); }
        }
        /// <summary>
        /// The second input of InitShowSoQuyetDinh; a change reruns it like a SoQD change does.
        /// </summary>
        public static BindableProperty NgayLapQDProperty = BindableProperty.Create("NgayLapQD", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (bindable as ItemNoiDungXuLyPhanAnhVPXD);

            control.InitShowSoQuyetDinh();

        });
        /// <summary>
        /// Picks one of three states, checked in this order. With a date and an empty SoQD, only
        /// lblQuyetDinh shows. With any non-empty SoQD, only viewThongTinQDInsideThiHanhQD shows,
        /// whatever the date. With an empty SoQD and no date, both are hidden. Because the first
        /// branch needs an empty SoQD, reordering the checks would not change the outcome, but
        /// adding a date test to the second branch would.
        /// </summary>
        void InitShowSoQuyetDinh()
        {
            if (NgayLapQD.HasValue && string.IsNullOrEmpty(SoQD))
            {
                viewThongTinQDInsideThiHanhQD.IsVisible = false;
                lblQuyetDinh.IsVisible = true;
            }
            else if (!string.IsNullOrEmpty(SoQD))
            {
                lblQuyetDinh.IsVisible = false;
                viewThongTinQDInsideThiHanhQD.IsVisible = true;
            }
            else
            {
                viewThongTinQDInsideThiHanhQD.IsVisible = false;
                lblQuyetDinh.IsVisible = false;
            }
        }
        public DateTime? NgayLapQD
        {
            get { return (DateTime?)GetValue(NgayLapQDProperty); }
            set { SetValue(NgayLapQDProperty, value); }
        }
        #endregion
        #region ThiHanh QD
        #region Item Source
        /// <summary>
        /// No change callback; setting it changes no control from this code.
        /// </summary>
        public static BindableProperty FileThiHanhQDProperty = BindableProperty.Create("FileThiHanhQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string FileThiHanhQD
        {
            get { return (string)GetValue(FileThiHanhQDProperty); }
            set { SetValue(FileThiHanhQDProperty, value); }
        }
        /// <summary>
        /// No change callback; setting it changes no control from this code.
        /// </summary>
        public static BindableProperty NgayThiHanhQDProperty = BindableProperty.Create("NgayThiHanhQD", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public DateTime? NgayThiHanhQD
        {
            get { return (DateTime?)GetValue(NgayThiHanhQDProperty); }
            set { SetValue(NgayThiHanhQDProperty, value); }
        }
        /// <summary>
        /// No change callback; setting it changes no control from this code.
        /// </summary>
        public static BindableProperty NoiDungThiHanhQDProperty = BindableProperty.Create("NoiDungThiHanhQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string NoiDungThiHanhQD
        {
            get { return (string)GetValue(NoiDungThiHanhQDProperty); }
            set { SetValue(NoiDungThiHanhQDProperty, value); }
        }
        #endregion
        #endregion
        #endregion
        /// <summary>
        /// InitializeComponent creates the named labels and views that every property callback
        /// dereferences.
        /// </summary>
        public ItemNoiDungXuLyPhanAnhVPXD()
        {
            InitializeComponent();

        }

        #region Event

        /// <summary>
        /// Raises the detail event tagged LapQuyetDinh, with ItemSource as the sender.
        /// </summary>
        private void lblQuyetDinh_XemTepTin_Tapped(object sender, EventArgs e)
        {
            TappedShowDetailEventHandler?.Invoke(ItemSource, LoaiXuLy.LapQuyetDinh);
        }

        /// <summary>
        /// Raises the detail event tagged LapBienBan, with ItemSource as the sender.
        /// </summary>
        private void lblBienBan_XemTepTin_Tapped(object sender, EventArgs e)
        {
            TappedShowDetailEventHandler?.Invoke(ItemSource, LoaiXuLy.LapBienBan);
        }
        /// <summary>
        /// Takes the list from the tap gesture's parameter; a parameter that is not a
        /// List&lt;string&gt; is forwarded as null.
        /// </summary>
        private void lblListFile_Tapped(object sender, EventArgs e)
        {
            var param = (e as TappedEventArgs).Parameter as List<string>;
            TappedShowListFile?.Invoke(ItemSource, param);
        }
        /// <summary>
        /// Has the EventHandler&lt;List&lt;string&gt;&gt; shape, so it can subscribe to another
        /// element's list event and re-raise it with this control's ItemSource as the sender.
        /// </summary>
        void ShowListFile_Tapped(object sender, List<string> lstFile)
        {
            TappedShowListFile?.Invoke(ItemSource, lstFile);
        }

        private void XemTapTinAlfresco_Tapped(object sender, EventArgs e)
        {
            var param = (string)(e as TappedEventArgs).Parameter;

        }
        #endregion
    }
}
