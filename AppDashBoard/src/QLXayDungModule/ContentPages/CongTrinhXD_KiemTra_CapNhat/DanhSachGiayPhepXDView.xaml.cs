/*
 * Code-behind for a Xamarin.Forms page listing construction permits. It takes its view model from
 * the BindingContext on each appearance and passes tap parameters to that view model's command. It
 * also toggles a search panel and shows or hides a file-list overlay with a 250 ms scale
 * animation. A template's file-tap hands its file names to the overlay, and the close tap hides
 * it.
 */
using QLXayDungModule.CommonsView;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachGiayPhepXDView : ContentPage
    {
        /// <summary>
        /// isShowFiles holds the overlay's current state and is updated only after an animation
        /// completes.
        /// </summary>
        bool isShowDetail, isShowFilter, isShowFiles;
        DanhSachGiayPhepXDViewModel viewModel;
        public GiayPhepXayDungGetLst_Result ItemTemp;
        public DanhSachGiayPhepXDView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read again on every appearance, so a BindingContext set after construction is still
            // picked up.
            viewModel = BindingContext as DanhSachGiayPhepXDViewModel;
        }

        private void ShowListLichSu(object sender, System.EventArgs e)
        {
            // The cast expects a tap-gesture event; its Parameter is the tapped item's command
            // parameter.
            var res = ((TappedEventArgs)e).Parameter;
            viewModel.Show_ListLichSu.Execute(res);
        }

        private void ShowSearch_Clicked(object sender, System.EventArgs e)
        {
            this._searchView.IsVisible = !this._searchView.IsVisible;
        }

        private void CancelSearch_Clicked(object sender, System.EventArgs e)
        {
            this._searchView.IsVisible = !this._searchView.IsVisible;
        }

        private void Template_CongTrinh_TapXemFile(object sender, System.Collections.Generic.List<string> e)
        {
            this._lstFile.ListFileSource = e;
            this.OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            this.OnAnimationViewFilesState(false);
        }
        private async void OnAnimationViewFilesState(bool isShow)
        {
            // Ignores requests for the state already shown. Because the flag changes only after
            // the await, a repeat call made during an animation still runs.
            if (isShowFiles == isShow) return;
            if (isShow)
            {
                // The container becomes visible before the scale-up starts, so the growth can be
                // seen.
                this.stackContainFilter.IsVisible = true;
                this._lstFile.IsVisible = true;
                await this._lstFile.ScaleTo(1, 250);
            }
            else
            {
                // The overlay shrinks fully before it is hidden, so the close animation stays
                // visible.
                await this._lstFile.ScaleTo(0, 250);
                this._lstFile.IsVisible = false;
                this.stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}
