/*
 * Shows a detail page whose binding context is taken as the view model on each appearance, with a
 * processing panel and a second overlay that the user opens and closes with animations. Tapping
 * the processing control branches on the view model's ScreenXuLy: it either animates listXuLy into
 * view or builds a XuLyParam and runs XuLyCommand at once. Picking an entry from listXuLy runs the
 * same command with that LoaiXuLy and then hides the panel. Two flags record which overlays are
 * open, so repeated show or hide requests do nothing.
 */
namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    using ShareXayDung.Models;
    using QLXayDungModule.Models;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using System;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPhanAnhVPXDView : ContentPage
    {
        /// <summary>
        /// These flags hold the last requested state of detailXuLy and listXuLy; each animation
        /// method returns early when asked for the state it already has.
        /// </summary>
        private bool isShowDetail = false;
        private bool isShowXuLy = false;

        private ChiTietPhanAnhVPXDViewModel viewModel;

        public ChiTietPhanAnhVPXDView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // viewModel is only assigned here, so it stays null until the page first appears.
            viewModel = BindingContext as ChiTietPhanAnhVPXDViewModel;
        }

        void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            // Closes both overlays; either call does nothing if that overlay is already hidden.
            OnAnimationViewDetail(false);
            OnAnimationViewFilterState(false);
        }

        private async void OnAnimationViewDetail(bool isShow)
        {
            if (isShowDetail == isShow)
                return;

            if (isShow)
            {
                // The view is made visible before it scales up, and on hiding it is scaled down
                // before being hidden, so the 250 ms scale can be seen both ways.
                detailXuLy.IsVisible = true;
                stackContainFilter.IsVisible = true;
                await detailXuLy.ScaleTo(1, 250);
            }
            else
            {
                await detailXuLy.ScaleTo(0, 250);
                detailXuLy.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // The flag is set only after the await, so a call made during the 250 ms animation
            // still sees the old state.
            isShowDetail = isShow;
        }

        private void OnAnimationViewFilterState(bool isShow)
        {
            if (isShowXuLy == isShow)
                return;

            // The panel starts 500 left and 220 down and slides to its place over 250 ms. Its
            // scale goes from 0 to 1 over the last 75% of that time, starting about 62 ms in.
            long offset = 220;
            if (isShow)
            {
                listXuLy.IsVisible = true;
                stackContainFilter.IsVisible = true;
                listXuLy.TranslationX = -500;
                listXuLy.TranslationY = offset;

                var animation = new Animation();
                var animationScale = new Animation((v) => listXuLy.Scale = v, 0, 1);
                var animationX = new Animation((v) => listXuLy.TranslationX = v, -500, 0);
                var animationY = new Animation((v) => listXuLy.TranslationY = v, offset, 0);
                animation.Add(0.0, 1, animationX);
                animation.Add(0.0, 1, animationY);
                animation.Add(0.25, 1, animationScale);
                animation.Commit(this, "listXuLyViewAnimation", 16, 250);
            }
            else
            {
                listXuLy.TranslationX = 0;
                listXuLy.TranslationY = 0;
                // ScaleTo is not awaited, so both views are hidden straight away.
                listXuLy.ScaleTo(0, 250);
                listXuLy.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }

            isShowXuLy = isShow;
        }

        void TappedXuLy_TappedView(object sender, EventArgs e)
        {
            if (viewModel == null)
                return;

            var model = viewModel.ChiTietViPham;
            if (model == null)
                return;

            // Default and XetDuyet have no action here.
            switch (viewModel.ScreenXuLy)
            {
                case LoaiScreenXuLy.Default:
                    break;
                case LoaiScreenXuLy.XuLy:
                    OnAnimationViewFilterState(true);
                    break;
                case LoaiScreenXuLy.XetDuyet:
                    break;
                case LoaiScreenXuLy.LapQuyetDinh:
                    var xlParam = new XuLyParam
                    {
                        ID = model.ID,
                        MaLoaiViPham = model.MaLoaiViPham,
                        LoaiXL = LoaiXuLy.LapQuyetDinh
                    };
                    viewModel.XuLyCommand?.Execute(xlParam);
                    break;
            }
        }

        private void ViewButtonXuLy_TappedView(object sender, LoaiXuLy e)
        {
            var model = viewModel.ChiTietViPham;
            // The ID and MaLoaiViPham come from the current item, and the LoaiXuLy comes from the
            // tapped entry.
            var xlParam = new XuLyParam
            {
                ID = model.ID,
                MaLoaiViPham = model.MaLoaiViPham,
                LoaiXL = e
            };
            viewModel.XuLyCommand?.Execute(xlParam);
            OnAnimationViewFilterState(false);
        }
    }
}
