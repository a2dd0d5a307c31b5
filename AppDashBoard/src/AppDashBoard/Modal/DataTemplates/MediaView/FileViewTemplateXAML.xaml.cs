/*
 * Shows one attachment entry as a StackLayout whose button click opens the bound ArrayImage
 * through that item's own XemFile command.
 */
using AppDashBoard.ViewModels.Modal;
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Modal.DataTemplates.MediaView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileViewTemplateXAML : StackLayout
    {
        public FileViewTemplateXAML()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Button's CommandParameter must hold the ArrayImage. A null one does nothing, and a
        /// failed cast is reported to App Center instead of crashing the app.
        /// </summary>
        private void XemFile_Clicked(object sender, EventArgs e)
        {
            try
            {
                ArrayImage dinhKem = (ArrayImage)((Button)sender).CommandParameter;
                if (dinhKem != null) dinhKem.XemFile.Execute(dinhKem.ImageURL);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
