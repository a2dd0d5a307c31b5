/*
 * Code-behind for a Xamarin.Forms page that shows a file-list overlay and a detail overlay on top
 * of the list. Tapping an item's files fills _lstFile and scales it in. Tapping an item builds a
 * detail view from the tapped result and scales detailXuLy in. The close tap hides both overlays.
 * Both overlays share stackContainFilter, and each keeps its own shown flag.
 */
using System;
using System.Collections.Generic;
using AppDashBoard.Extensions;
using QLXayDungModule.CommonsView;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ShareXayDung.Models;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachQuyetDinhView : ContentPage
    {
        /// <summary>
        /// Last finished state of the file overlay, used to ignore repeated show or hide requests.
        /// </summary>
        private bool isShowFiles;
        private bool isShowDetail;
        private DanhSachQuyetDinhViewModel viewModel;
        public DanhSachQuyetDinhView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Kept so the detail handler can hand the view model's file command to each new detail
            // view.
            viewModel = BindingContext as DanhSachQuyetDinhViewModel;
            
        }

        #region action
        void ShowSearch_Clicked(System.Object sender, System.EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        void CancelSearch_Clicked(System.Object sender, System.EventArgs e)
        {
            // Toggles rather than hides, just like the show button.
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {

            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }


        void TappedCloseXuLy_TappedView(System.Object sender, System.EventArgs e)
        {
            OnAnimationViewFilesState(false);
            OnAnimationViewDetail(false);
        }

        async void OnAnimationViewFilesState(bool isShow)
        {
            // The flag changes only after the awaited animation ends, so a call made during an
            // animation still passes this check.
            if (isShowFiles == isShow) return;
            if (isShow)
            {
                // Made visible before scaling so the scale-up animation can be seen.
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1);
            }
            else
            {
                // Shrinks first so the closing animation runs while still visible.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                // stackContainFilter is shared with the detail overlay, so this also hides the
                // container behind it.
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }

        void ItemPhanAnhVPXD_TappedShowDetailEventHandler(System.Object sender, System.EventArgs e)
        {
            // The sender is taken as the tapped data item, and any other sender is ignored.
            ThongKeTTQuyetDinh_Result item = (sender as ThongKeTTQuyetDinh_Result);
            if (item == null) return;
            titleDetail.Text = "Thông tin lập biên bản";
            ViewThongTinLapBienBan viewThongTinLapBienBan = new ViewThongTinLapBienBan();
            viewThongTinLapBienBan.XemTapTinCommand = viewModel.XemTapTinAlfrescoCommand;
            contentViewDetail.Content = viewThongTinLapBienBan;
            // Copies the result's report fields into the view's model, with CanBoKiemTra as
            // NguoiXuLyBB.
            viewThongTinLapBienBan.ItemView = new QLXayDungModule.Models.ThongTinXuLyPhanAnh()
            {
                SoBB = item.SoBB,
                SufixSoBB = item.SufixSoBB,
                NoiDungXuLyBB = item.NoiDungXuLyBB,
                NguoiXuLyBB = item.CanBoKiemTra,
                NgayLapBB = item.NgayLapBB,
                FileBB = item.FileBB
            };
            OnAnimationViewDetail(true);
        }
        async void OnAnimationViewDetail(bool isShow)
        {
            if (isShowDetail == isShow) return;
            if (isShow)
            {
                detailXuLy.IsVisible = true;
                stackContainFilter.IsVisible = true;
                await detailXuLy.ScaleTo(1);
            }
            else
            {
                await detailXuLy.ScaleTo(0);
                detailXuLy.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowDetail = isShow;
        }

        #endregion
    }
}
