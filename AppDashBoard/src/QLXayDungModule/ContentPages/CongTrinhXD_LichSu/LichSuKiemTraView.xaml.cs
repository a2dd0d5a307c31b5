/*
 * Shows a page of inspection history records, with a detail panel and a file-list panel that scale
 * in over a shared backdrop. Tapping a record opens the detail panel and asks the view model to
 * load that record's details, skipping the load when the same record is tapped again. The view
 * model is read from BindingContext in OnAppearing, so it must be bound before any tap arrives.
 * Two flags remember each panel's state, so repeated show or hide calls do nothing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using ShareXayDung.Models;
using System.Collections.Generic;
using QLXayDungModule.CommonsView;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LichSuKiemTraView : ContentPage
	{
        /// <summary>
        /// Cast from BindingContext on every appearance; it stays null if the context is another
        /// type.
        /// </summary>
        LichSuKiemTraViewModel viewModel;

        /// <summary>
        /// Records the state each panel was last animated to, so a repeated request returns early.
        /// </summary>
        bool isShowFiles = false;
        bool isShowThongTinKiemTra = false;
        /// <summary>
        /// The last record tapped, compared by reference to avoid reloading its details.
        /// </summary>
        LichSuCongTrinh_GetLichSuKiemTra_Result LichSuKiemTraTemp;

        #region INIT
        public LichSuKiemTraView ()
		{
			InitializeComponent ();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel = BindingContext as LichSuKiemTraViewModel;
        }
        #endregion
        #region SHOW / HIDE
        private void TappedViewAnimation_TappedView(object sender, System.EventArgs e)
        {
            LichSuCongTrinh_GetLichSuKiemTra_Result _LichSu = sender as LichSuCongTrinh_GetLichSuKiemTra_Result;
            // The panel opens before the repeat check, so tapping the same record again still
            // reopens it.
            OnAnimationThongTinKiemTraView(true);
            if(LichSuKiemTraTemp == _LichSu)
            {
                return;
            }
            LichSuKiemTraTemp = _LichSu;
            viewModel.InitChiTietKiemTra(_LichSu.ViPhamID, _LichSu.ThongTinKiemTraID);
        }

        private void TappedClose_TappedView(object sender, System.EventArgs e)
        {
            OnAnimationThongTinKiemTraView(false);
        }
        #endregion
        #region XEM FILE ĐÍNH KÈM
        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            OnAnimationViewFilesState(false);
            OnAnimationThongTinKiemTraView(false);
        }
        #endregion
        #region ANIMATION
        private async void OnAnimationViewFilesState(bool isShow)
        {
            // The flag changes only after the 250 ms animation finishes, so a call made during the
            // animation is not blocked.
            if(isShowFiles == isShow) {  return; }
            if(isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                // The panel shrinks to scale 0 before it is hidden, so it animates out instead of
                // vanishing.
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
        private async void OnAnimationThongTinKiemTraView(bool isShow)
        {
            if (isShowThongTinKiemTra == isShow) { return; }
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                thongTinKiemTraView.IsVisible = true;
                await thongTinKiemTraView.ScaleTo(1, 250);
            }
            else
            {
                await thongTinKiemTraView.ScaleTo(0, 250);
                // The backdrop is shared with the file viewer, so it stays visible while the files
                // are shown.
                if (!isShowFiles) { stackContainFilter.IsVisible = false; }
                thongTinKiemTraView.IsVisible = false;
            }
            isShowThongTinKiemTra = isShow;
        }
        #endregion
    }
}
