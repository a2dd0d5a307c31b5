/*
 * Shows a file in an embedded web view: setting UrlFile, usually through a binding, loads that
 * address, and the loading indicator is hidden once navigation ends.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Media.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileViewTemplateXAML : ContentView
    {
       

        public static BindableProperty UrlFileProperty = BindableProperty.Create("UrlFile", typeof(string), typeof(FileViewTemplateXAML), null, BindingMode.OneWay, null,UrlFilePropertyChanged);
        private static void UrlFilePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _self = bindable as FileViewTemplateXAML;
            if (_self != null)
            {
                // A null value leaves the previously loaded source in place.
                if (newValue != null)
                {
                    // The string converts implicitly to a URL web view source.
                    _self.webViewFile.Source =(WebViewSource)newValue.ToString();
                }
            }
        }
        public String UrlFile
        {
            set
            {
                SetValue(UrlFileProperty, value);
            }
            get
            {
                return (String)GetValue(UrlFileProperty);
            }
        }

        public FileViewTemplateXAML()
        {
            InitializeComponent();
        }

        private void webViewFile_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // e.Result is not checked, so the indicator also hides when navigation fails.
            activityLoading.IsVisible = false; 
        }
    }
}
