/*
 * A page with four collapsible sections and two overlay panels, a history panel and a file list.
 * Each section header handler hides the keyboard, flips that section's flag, shows or hides its
 * view and rotates its icon. Both overlays animate by scaling over 250 ms and are guarded by a
 * flag, so a request for the state already reached does nothing. ShowListLichSu uses viewModel,
 * which is only set in OnAppearing.
 */
using System;
using System.Collections.Generic;
using AppDashBoard.Interfaces;
using QLXayDungModule.CommonsView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KiemTraCongTrinhView : ContentPage
    {
        KiemTraCongTrinhViewModel viewModel;
        /// <summary>
        /// The overlay flags start false because both overlays start hidden; the section flags
        /// start true, matching sections shown as open.
        /// </summary>
        public bool isShowDetail=false, isShowFiles=false, isShowGoayPhep=true;
        bool isShowThuaDat=true, isShowXuLy=true, isShowCapNhatPA=true;
        public KiemTraCongTrinhView()
        {
            InitializeComponent();
            BindableLayout.SetItemTemplate(listmedia, LoadImageDataTemplate());
            listLichSu.ItemTemplate = LoadDataTemplate();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // viewModel stays null until the page appears, and the cast yields null if
            // BindingContext is another type; ShowListLichSu would then throw.
            viewModel = this.BindingContext as KiemTraCongTrinhViewModel;
        }

        void ShowListLichSu(object sender, EventArgs e)
        {
            // The cast assumes the event comes from a TapGestureRecognizer; its CommandParameter
            // is passed on to the view model command before the panel opens.
            var data = ((TappedEventArgs)e).Parameter;
            viewModel.Show_ListLichSu.Execute(data);
            OnAnimationViewFilterState(true);
        }

        void TitleThongTinViPham_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            isShowGoayPhep = !isShowGoayPhep;
            if (isShowGoayPhep)
            {
                giayphepview.IsVisible = true;
                // An angle of 45 marks an open section and 0 a closed one; the rotation is not
                // awaited, so the handler returns while it runs.
                lblIconGiayPhep.RotateTo(45, 250);
            }
            else
            {
                giayphepview.IsVisible = false;
                lblIconGiayPhep.RotateTo(0, 250);
            }
        }

        void CloseListLichSu_Tapped(object sender, EventArgs e)
        {
            OnAnimationViewFilterState(false);
        }

        async void OnAnimationViewFilterState(bool isShow)
        {
            // The flag is set only after the animation is awaited, so a second call made during an
            // animation still passes this check.
            if(isShowDetail==isShow) return;
            if (isShow)
            {
                // The panel is made visible before scaling up so the growth can be seen; when
                // hiding, it shrinks to 0 first and is hidden afterwards.
                detailLichSu.IsVisible = true;
                await detailLichSu.ScaleTo(1, 250);
            }
            else
            {
                await detailLichSu.ScaleTo(0, 250);
                detailLichSu.IsVisible = false;
            }
            isShowDetail = isShow;
        }
        void TitleThongTinThuaDat_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            isShowThuaDat = !isShowThuaDat;
            if (isShowThuaDat)
            {
                thuadatview.IsVisible = true;
                lblIconThuaDat.RotateTo(45, 250);
            }
            else
            {
                thuadatview.IsVisible = false;
                lblIconThuaDat.RotateTo(0, 250);
            }
        }
        void TitleThongTinXuLy_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            isShowXuLy = !isShowXuLy;
            if (isShowXuLy)
            {
                xulyview.IsVisible = true;
                lblIconXuLy.RotateTo(45, 250);
            }
            else
            {
                xulyview.IsVisible = false;
                lblIconXuLy.RotateTo(0, 250);
            }
        }
        void TitleCapNhatPA_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            isShowCapNhatPA = !isShowCapNhatPA;
            if (isShowCapNhatPA)
            {
                capnhatpaview.IsVisible = true;
                lblIconCapNhatPA.RotateTo(45, 250);
            }
            else
            {
                capnhatpaview.IsVisible = false;
                lblIconCapNhatPA.RotateTo(0, 250);
            }
        }

        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            // The file list is filled before the overlay opens, so it shows the new files as it
            // scales in.
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow) return;
            if (isShow)
            {
                // stackContainFilter is shown with the file list and hidden only after the list
                // has shrunk to scale 0.
                stackContainFilter.IsVisible = true;

                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }

    }
}
