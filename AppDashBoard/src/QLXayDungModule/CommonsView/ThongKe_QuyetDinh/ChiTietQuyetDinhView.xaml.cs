/*
 * Page with a file-list overlay: a tap event carrying a string list loads it into _lstFile and
 * scales the overlay in, and the close tap scales it out, both through one toggle guarded by
 * isShowFiles.
 */
using QLXayDungModule.CommonsView;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietQuyetDinhView : ContentPage
    {
        /// <summary>
        /// Last completed overlay state; it is set only after the scale animation ends.
        /// </summary>
        bool isShowFiles = false;
        public ChiTietQuyetDinhView()
        {
            InitializeComponent();




        }



        void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }
        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        async void OnAnimationViewFilesState(bool isShow)
        {
            // Skips calls asking for the state already reached, so repeated taps do not replay the
            // animation.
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
                // Hides only after shrinking to scale 0, so the closing animation stays visible.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }

            isShowFiles = isShow;
        }
    }
}
