/*
 * Code-behind for a page with a file-list overlay. A tap hands in a list of files, which is loaded
 * into the list and scaled in; a close tap scales it out and hides it with its container. One flag
 * skips requests for the state already shown.
 */
using System;
using System.Collections.Generic;
using QLXayDungModule.CommonsView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietTTQuyetDinhView : ContentPage
    {
        /// <summary>
        /// Records whether the overlay was last shown, so repeat requests do nothing.
        /// </summary>
        bool isShowFiles = false;
        public ChiTietTTQuyetDinhView()
        {
            InitializeComponent();
        }

        void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow)
                return;
            
            // Views are made visible before scaling in and hidden only after scaling to 0
            // finishes, so the 250 ms animation can be seen both ways.
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                await _lstFile.ScaleTo(0,250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }

            // Set only after the awaited animation finishes.
            isShowFiles = isShow;
        }
    }
}
