/*
 * Code-behind for a page that lists items and turns taps on them into calls to the view model's
 * XuLyCommand, each carrying a XuLyParam. It also animates two overlays inside the shared
 * stackContainFilter container: the listXuLy action panel and the _lstFile file list. Each overlay
 * has its own flag, so a request for the state it already has does nothing. viewModel is only set
 * in OnAppearing, so the tap handlers depend on that having run first.
 */
using AppDashBoard.ViewModels;
using QLXayDungModule.CommonsView;
using QLXayDungModule.Models;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachThiHanhQuyetDinhView : ContentPage
    {
        bool isShowDetail = false;
        bool isShowFiles = false;
        public PhanAnhVPXD_TraCuu_Result ItemTemp;
        DanhSachThiHanhQuyetDinhViewModel viewModel;
        public DanhSachThiHanhQuyetDinhView()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The as-cast leaves viewModel null if BindingContext is of another type.
            viewModel = BindingContext as DanhSachThiHanhQuyetDinhViewModel;
        }
        async void OnAnimationViewFilterState(bool isShow)
        {
            // Skips the animation when the panel is already in the requested state.
            if (isShowDetail == isShow)
            {
                return;
            }
            if (isShow)
            {
                listXuLy.IsVisible = true;
                stackContainFilter.IsVisible = true;
                // Shows the panel before scaling it up to 1 over 250 ms; on hide, it scales to 0
                // first and hides afterwards, so the shrink stays visible.
                await listXuLy.ScaleTo(1, 250, null);
            }
            else
            {
                await listXuLy.ScaleTo(0, 250, null);
                listXuLy.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // The flag changes only after the await, once the animation has finished.
            isShowDetail = isShow;
        }
        void TappedXuLy_TappedView(object sender, EventArgs e)
        {
            // The sender is expected to be the tapped item; any other sender ends the handler.
            ItemTemp = sender as PhanAnhVPXD_TraCuu_Result;
            if (ItemTemp == null)
            {
                return;
            }
            XuLyParam xuLyParam = new XuLyParam()
            {
                ID = ItemTemp.ID,
                QuyetDinhID = (int)ItemTemp.QuyetDinhID,
                MaLoaiViPham = ItemTemp.MaLoaiViPham,
                LoaiXL = LoaiXuLy.ThiHanhQuyetDinh
            };
            // QuyetDinhID is cast to int here; this is the only handler that sends it.
            viewModel.XuLyCommand?.Execute(xuLyParam);
        }
        void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            ItemTemp = null;
            OnAnimationViewFilterState(false);
        }
        void ViewButtonXuLy_TappedView(object sender, LoaiXuLy e)
        {
            // Needs an item stored by an earlier tap; it acts on that stored ItemTemp.
            if (ItemTemp == null)
            {
                return;
            }
            XuLyParam xuLyParam = new XuLyParam()
            {
                ID = ItemTemp.ID,
                MaLoaiViPham = ItemTemp.MaLoaiViPham,
                LoaiXL = e
            };
            viewModel.XuLyCommand?.Execute(xuLyParam);
            OnAnimationViewFilterState(false);
        }

        void ItemPhanAnhVPXD_TappedShowListFile(object sender, List<string> e)
        {
            // Sets the file source before showing the overlay, so it opens with these files.
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }
        void TappedCloseListFile_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow)
            {
                return;
            }
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250, null);
            }
            else
            {
                await _lstFile.ScaleTo(0, 250, null);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}
