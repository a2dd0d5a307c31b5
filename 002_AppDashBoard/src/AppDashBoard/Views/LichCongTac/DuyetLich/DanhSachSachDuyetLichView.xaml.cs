using AppDashBoard.MyClass.Common;
using AppDashBoard.MyClass.Ultils;
using AppDashBoard.Services;
using AppDashBoard.ViewModels.LichCongTac.DuyetLich;
using AppDashBoard.ViewModels.LichCongTac.DuyetLich.DanhSachDuyet;
using AppDashBoard.Views.Common;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac.DuyetLich
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachSachDuyetLichView : ContentPage
    {
        DanhSachDuyetLichViewModel viewModel;
        /// <summary>
        /// Page listing schedule entries awaiting approval; the view model drives the loading,
        /// no-result and list visibility states through bindings.
        /// </summary>
        public DanhSachSachDuyetLichView()
        {
            InitializeComponent();
            NavigationManager.SetSaveToNavigationStack<DanhSachSachDuyetLichView>(this);
            BindingContext = viewModel = new DanhSachDuyetLichViewModel();
            Device.SetFlags(new[] { "FastRenderers_Experimental" });
            // Subscribe before loading help data so no detail request raised by the view model is
            // missed.
            viewModel.ChiTietDanhSachDuyetRequest += ViewModel_ChiTietDanhSachDuyetRequest;
            viewModel.GetHelpModels();
        }

        private async void ViewModel_ChiTietDanhSachDuyetRequest(object sender, DanhSachDuyetLichModel e)
        {
            // Cast yields null if ItemsSource is not a List of entries; the whole list, not only
            // the chosen entry, goes to the detail page.
            var iso = (listIso.ItemsSource as List<DanhSachDuyetLichModel>);
            var getDangKyCong = await ApiServices.Instance.WF_GetDMQuenXacNhan(e.IDTKDK);
            // Empty or null data stops navigation before the error flag is even checked.
            if (getDangKyCong.data == null || getDangKyCong.data.Count == 0)
            {
                new UCComfirm("Thông Báo", "Không có dữ liệu", false).Close(2000);
                return;
            }
            if (getDangKyCong.hasError)
            {
                new UCComfirm("Thông Báo", getDangKyCong.exceptionError, false).Close(2000);
                return;
            }
            await Navigation.PushAsync(new ChiTietDuyetLichView(iso, true));
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            handleHepl();
        }
        /// <summary>
        /// Toggles overlay and help frame together; tapping the grey overlay also calls this, so it
        /// closes the panel.
        /// </summary>
        private void handleHepl()
        {
            try
            {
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
                new UCComfirm(ex.Message, ex.InnerException?.Message ?? ex.Message).Close(1500);
            }
        }
    }
}
