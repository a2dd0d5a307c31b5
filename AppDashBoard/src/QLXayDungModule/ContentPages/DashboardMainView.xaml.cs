/*
 * Dashboard page where the user picks a statistics category and sees a per-unit list for it in a
 * sliding filter panel. A category button's CommandParameter is parsed into a LoaiThongKeQLXD
 * value. The handler then builds the matching list view, gives it a navigation command from the
 * view model, sets the panel title and toggles the panel. Tapping the backdrop or the close button
 * hides the panel. The view model is taken from BindingContext in OnAppearing, so the click
 * handlers depend on that having run first, and isShowFilter is the state shared by the handlers
 * and the animation method.
 */
using QLXayDungModule.CommonsView.ThongKe_KhongDanhKy;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;
using QLXayDungModule.Models;
using QLXayDungModule.Styles;

using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Commons;
using QLXayDungModule.CommonsView.ThongKe_DanhKySuaChua;
using QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh;
using QLXayDungModule.CommonsView.ThongKe_QuyetDinh;

namespace QLXayDungModule.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardMainView : ContentPage
    {
        /// <summary>
        /// Set in OnAppearing; it is null if BindingContext is not a DashboardMainViewModel, and
        /// then the cases below that read its commands throw.
        /// </summary>
        DashboardMainViewModel viewModel;

        /// <summary>
        /// True while the filter panel should be shown; OnAnimationViewFilterState reads this field
        /// directly.
        /// </summary>
        private bool isShowFilter;
        private bool _scrollingByPan;

        /// <summary>
        /// Trang chủ QLXaydung
        /// </summary>
        public DashboardMainView()
        {
            InitializeComponent();
            ResourcesHelper.SetAcrylic(true);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel = this.BindingContext as DashboardMainViewModel;
        }

        /// <summary>
        /// Hides the panel whatever its current state.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            isShowFilter = false;
            OnAnimationViewFilterState(isShowFilter);
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            var selected = (sender as ImageButton).CommandParameter;
            var type = (selected.ToString()).ParseEnum<LoaiThongKeQLXD>();

            // A value with no case here leaves the previous list and title in place, but the panel
            // still toggles below.
            switch (type)
            {
                case LoaiThongKeQLXD.CapPhepXayDung:
                    var dsCapPhepByDonVi = new DanhSachCapPhepTheoDonVi();
                    dsCapPhepByDonVi.SetGoDanhSachCommand(viewModel.CapPhepByDonViCommand);
                    listThongKe.Content = dsCapPhepByDonVi;
                    titleDSDonVi.Text = "Cấp phép";
                    break;
                case LoaiThongKeQLXD.DangKySuaChua:
                    // Unlike the other cases, this view is given no command from the view model.
                    var dsDKSC = new DanhSachSuaChuaTheoDonVi();
                    listThongKe.Content = dsDKSC;
                    titleDSDonVi.Text = "Đăng ký sửa chữa";
                    break;
                case LoaiThongKeQLXD.SuaChuaKhongDangKy:
                    var dsSuaChuaKhongDkyByDonVi = new KhongDangKyMain();
                    dsSuaChuaKhongDkyByDonVi.SetGoDanhSachCommand(viewModel.KhongDangKyByDonViCommand);
                    listThongKe.Content = dsSuaChuaKhongDkyByDonVi;
                    titleDSDonVi.Text = "Không đăng ký";
                    break;
                case LoaiThongKeQLXD.XayDungKhongPhep:
                    var dsXayDungKhongPepByDonVi = new KhongDangKyMain();
                    dsXayDungKhongPepByDonVi.SetGoDanhSachCommand(viewModel.KhongDangKyByDonViCommand);
                    listThongKe.Content = dsXayDungKhongPepByDonVi;
                    titleDSDonVi.Text = "Không đăng ký";
                    break;
                case LoaiThongKeQLXD.KiemTraViPham:
                    var dsKiemTra = new DanhSachKiemTraTheoDonVi();
                    dsKiemTra.SetGoDanhSachCommand(viewModel.KiemTraByDonViCommand);
                    listThongKe.Content = dsKiemTra;
                    titleDSDonVi.Text = "Kiểm tra";
                    break;
                case LoaiThongKeQLXD.QuyetDinh:
                    var dsQuyetDinh = new DanhSachQuyetDinhTheoDonVi();
                    dsQuyetDinh.SetGoDanhSachCommand(viewModel.QuyetDinhByDonViCommand);
                    listThongKe.Content = dsQuyetDinh;
                    titleDSDonVi.Text = "Phát hành quyết định";
                    break;
            }
            // Toggles rather than sets, so a second click while the panel is open closes it, after
            // its content has already been replaced.
            isShowFilter = !isShowFilter;
            OnAnimationViewFilterState(isShowFilter);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Clear the flag and hide the panel.
            isShowFilter = false;
            OnAnimationViewFilterState(isShowFilter);
        }

        /// <summary>
        /// Shows or hides the panel from the isShowFilter field; the isInit argument is not read.
        /// </summary>
        private async void OnAnimationViewFilterState(bool isInit = false)
        {
            double height = viewContainFilter.Height;
            if (isShowFilter)
            {
                stackFilter.IsVisible = true;
                // Moves the panel instantly (duration 0) to 120 units below the container's
                // height, before the container is shown, so the slide starts from out of view.
                await stackFilter.TranslateTo(0, height + 120, 0);
                viewContainFilter.IsVisible = true;
                // Slides the panel back to its resting position over 250 ms.
                await stackFilter.TranslateTo(0, 0, 250, Easing.SinIn);
            }
            else
            {
                // Hiding happens at once, with no animation.
                viewContainFilter.IsVisible = false;
                stackFilter.IsVisible = false;
            }
        }
    }
}
