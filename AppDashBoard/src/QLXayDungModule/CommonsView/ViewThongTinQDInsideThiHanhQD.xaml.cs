/*
 * A Xamarin.Forms view whose bindable properties all default to two-way binding and drive what its
 * named XAML elements show. Changes to SoQD, SufixSoQD or NgayLapQD rebuild one label's text
 * through SetTextSoQuyetDinh, and SoQD also decides whether that label is visible. A non-null
 * NgayThiHanhQD shows a frame with a dated line of text. Tapping either file label splits the
 * matching '@'-separated path string and raises TappedShowListFile with the pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViewThongTinQDInsideThiHanhQD : ContentView
	{
		/// <summary>
		/// Raised by both tap handlers with the tapped element as sender and only the non-empty
		/// path segments.
		/// </summary>
		public event EventHandler<List<string>> TappedShowListFile;
        /// <summary>
        /// A non-empty value shows the label and rebuilds its text; null or empty hides it but
        /// leaves the old text in place.
        /// </summary>
        public static BindableProperty SoQDProperty = BindableProperty.Create("SoQD", typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), propertyChanged: (bindable, oldValue, newValue) =>
        {
            ViewThongTinQDInsideThiHanhQD view = (ViewThongTinQDInsideThiHanhQD)bindable;
            if(!string.IsNullOrEmpty((string)newValue))
            {
                view.lblSoQuyetDinh.IsVisible = true;
                view.SetTextSoQuyetDinh();
            }
            else
            {
                view.lblSoQuyetDinh.IsVisible = false;
            }
        }, defaultBindingMode: BindingMode.TwoWay);
        public string SoQD
        {
            get { return (string)GetValue(SoQDProperty); }
            set { SetValue(SoQDProperty, value); }
        }
        /// <summary>
        /// Rebuilds the text even while the label is hidden, so it is already current when a later
        /// SoQD makes the label visible.
        /// </summary>
        public static BindableProperty SufixSoQDProperty = BindableProperty.Create("SufixSoQD", typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), propertyChanged: (bindable, oldValue, newValue) =>
        {
            ViewThongTinQDInsideThiHanhQD view = (ViewThongTinQDInsideThiHanhQD)bindable;
            view.SetTextSoQuyetDinh();
        }, defaultBindingMode: BindingMode.TwoWay);
        public string SufixSoQD
        {
            get { return (string)GetValue(SufixSoQDProperty); }
            set { SetValue(SufixSoQDProperty, value); }
        }

        public static BindableProperty LoaiQDProperty = BindableProperty.Create("LoaiQD", typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null, defaultBindingMode: BindingMode.TwoWay);
        public string LoaiQD
        {
            get { return (string)GetValue(LoaiQDProperty); }
            set { SetValue(LoaiQDProperty, value); }
        }
        /// <summary>
        /// Holds file paths joined by '@', which lblFileQD_Tapped splits apart.
        /// </summary>
        public static BindableProperty FileQDProperty = BindableProperty.Create("FileQD", typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null, defaultBindingMode: BindingMode.TwoWay);
        public string FileQD
        {
            get { return (string)GetValue(FileQDProperty); }
            set { SetValue(FileQDProperty, value); }
        }
        public static BindableProperty NoiDungXuLyQDProperty = BindableProperty.Create("NoiDungXuLyQD", typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null, defaultBindingMode: BindingMode.TwoWay);
        public string NoiDungXuLyQD
        {
            get { return (string)GetValue(NoiDungXuLyQDProperty); }
            set { SetValue(NoiDungXuLyQDProperty, value); }
        }

        /// <summary>
        /// Any change, including to null, rebuilds the label text.
        /// </summary>
        public static BindableProperty NgayLapQDProperty = BindableProperty.Create("NgayLapQD", typeof(DateTime?), typeof(ViewThongTinQDInsideThiHanhQD), null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ViewThongTinQDInsideThiHanhQD view = (ViewThongTinQDInsideThiHanhQD)bindable;
            view.SetTextSoQuyetDinh();
        }, defaultBindingMode: BindingMode.TwoWay);
        public DateTime? NgayLapQD
        {
            get { return (DateTime?)GetValue(NgayLapQDProperty); }
            set { SetValue(NgayLapQDProperty, value); }
        }
        /// <summary>
        /// With SoQD "12", SufixSoQD "ABC" and 5 March 2021 this gives "#Số QĐ: 12/ABC (
        /// 05/03/2021)"; a null date leaves " ( )", and a null suffix leaves "12/". The '/' in the
        /// format string is the current culture's date separator.
        /// </summary>
        private void SetTextSoQuyetDinh()
        {
            lblSoQuyetDinh.Text = "#Số QĐ: " + SoQD + "/" + SufixSoQD
                + " ( " + NgayLapQD?.ToString("dd/MM/yyyy") + ")";
        }

        /// <summary>
        /// Holds '@'-separated file paths that lblFileThiHanhQD_Tapped splits apart.
        /// </summary>
        public static BindableProperty FileThiHanhQDProperty = BindableProperty.Create("FileThiHanhQD", typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null, defaultBindingMode: BindingMode.TwoWay);
        public string FileThiHanhQD
        {
            get { return (string)GetValue(FileThiHanhQDProperty); }
            set { SetValue(FileThiHanhQDProperty, value); }
        }
        /// <summary>
        /// Only null hides the frame; the label keeps its last text, which is shown again once a
        /// new date arrives.
        /// </summary>
        public static BindableProperty NgayThiHanhQDProperty = BindableProperty.Create("NgayThiHanhQD", typeof(DateTime?), typeof(ViewThongTinQDInsideThiHanhQD), null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ViewThongTinQDInsideThiHanhQD view = (ViewThongTinQDInsideThiHanhQD)bindable;
            DateTime? date = (DateTime?)newValue;
            if(date != null)
            {
                view.frameThiHanhQD.IsVisible = true;
                view.lblThiHanhQD.Text = "Thi hành quyết định ngày " + date?.ToString("dd/MM/yyyy");
            }
            else
            {
                view.frameThiHanhQD.IsVisible = false;
            }
        }, defaultBindingMode: BindingMode.TwoWay);
        public DateTime? NgayThiHanhQD
        {
            get { return (DateTime?)GetValue(NgayThiHanhQDProperty); }
            set { SetValue(NgayThiHanhQDProperty, value); }
        }
        public static BindableProperty NoiDungThiHanhQDProperty = BindableProperty.Create("NoiDungThiHanhQD", typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null, defaultBindingMode: BindingMode.TwoWay);
        public string NoiDungThiHanhQD
        {
            get { return (string)GetValue(NoiDungThiHanhQDProperty); }
            set { SetValue(NoiDungThiHanhQDProperty, value); }
        }
        /// <summary>
        /// The property callbacks use lblSoQuyetDinh, frameThiHanhQD and lblThiHanhQD, and these
        /// fields are assigned by InitializeComponent.
        /// </summary>
        public ViewThongTinQDInsideThiHanhQD()
		{
			InitializeComponent();
		}

        private void lblFileQD_Tapped(object sender, EventArgs e)
        {
            // Only null exits here; an empty string still raises the event, with an empty list.
            if(FileQD == null) { return; }
            // Removes the empty pieces left by doubled, leading or trailing separators; for
            // example, "a.pdf@@b.jpg@" becomes ["a.pdf", "b.jpg"].
            var listPath = FileQD.Split('@').Where(x => !String.IsNullOrEmpty(x)).ToList();
            TappedShowListFile?.Invoke(sender, listPath);
        }
        private void lblFileThiHanhQD_Tapped(object sender, EventArgs e)
        {
            if (FileThiHanhQD == null) { return; }
            // Splits and filters the same way as the FileQD handler, so both raise the event with
            // the same kind of list.
            var listPath = FileThiHanhQD.Split('@').Where(x => !String.IsNullOrEmpty(x)).ToList();
            TappedShowListFile?.Invoke(sender, listPath);
        }
    }
}
