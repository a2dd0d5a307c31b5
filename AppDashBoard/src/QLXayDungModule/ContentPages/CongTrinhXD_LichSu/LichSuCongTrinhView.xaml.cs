/*
 * Shows a project-history page with a file-list overlay. A template event opens the overlay with a
 * list of strings, and a close tap hides it. Opening makes the container and the list visible,
 * then scales the list to 1. Closing scales it to 0 and then hides both.
 */
using System;
using ProgressBarCustom.Control;
using QLXayDungModule.CommonsView;
using QLXayDungModule.Models;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichSuCongTrinhView : ContentPage
    {
        LichSuCongTrinhViewModel viewModel;
        public LichSuCongTrinhView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read on each appearance, so a binding context set after construction is picked up.
            // It is null if the context is another type.
            viewModel = BindingContext as LichSuCongTrinhViewModel;
        }

        private void Template_CongTrinh_TapXemFile(object sender, System.Collections.Generic.List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        bool isShowDetail;
        bool isShowFiles;

        async void OnAnimationViewFilesState(bool isShow)
        {
            // The flag changes only after the animation's await completes, so a call made during
            // an animation still runs.
            if (isShowFiles == isShow)
            {
                return;
            }

            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1);
            }
            else
            {
                // Shrinking before hiding lets the animation be seen. Hiding first would remove
                // the list at once.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }

            isShowFiles = isShow;
        }
    }
}
