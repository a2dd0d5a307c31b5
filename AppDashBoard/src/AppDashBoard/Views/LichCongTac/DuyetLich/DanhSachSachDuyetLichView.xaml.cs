/*
 * Code-behind for an approval list page that gives its list a per-item template from a factory
 * method and toggles a help panel from a toolbar button.
 */
using AppDashBoard.Services;
using AppDashBoard.ViewModels.LichCongTac.DuyetLich;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac.DuyetLich
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachSachDuyetLichView : ContentPage
    {
        /// <summary>
        /// Page listing schedule entries awaiting approval; its view model (DanhSachSachDuyetLichViewModel,
        /// set by navigation) drives the loading, no-result and list states through bindings.
        /// </summary>
        public DanhSachSachDuyetLichView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which assigns listIso; passing a factory means
            // each row gets a newly built view.
            listIso.ItemTemplate = new DataTemplate(LoadDataTemplate);
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            handleHepl();
        }
        private void handleHepl()
        {
            try
            {
                // The help state is read from frameHelp alone, and the backdrop is always set to
                // match it, so the two toggle together.
                if (frameHelp.IsVisible)
                {
                    backgroundFramHelp.IsVisible = false;
                    frameHelp.IsVisible = false;
                }
                else
                {
                    backgroundFramHelp.IsVisible = true;
                    frameHelp.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Failures only go to debug output, preferring the inner exception's message when
                // there is one.
                System.Diagnostics.Debug.WriteLine(ex.InnerException?.Message ?? ex.Message);
            }
        }
    }
}
