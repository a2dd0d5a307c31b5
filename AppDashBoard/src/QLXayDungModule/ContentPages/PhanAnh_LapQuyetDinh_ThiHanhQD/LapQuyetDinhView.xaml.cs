/*
 * Drives a page that shows a violation section and a handling section, each expanded or collapsed
 * by tapping its title, with a label icon that rotates to mark the state. Tapping a decision entry
 * fills a detail panel with that decision's number, date, type, content and attached files, then
 * scales the panel in. Closing the panel clears those fields and scales it out. Three boolean
 * fields hold which parts are showing.
 */
using System;
using QLXayDungModule.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapQuyetDinhView : ContentPage
    {
        #region Fields

        /// <summary>
        /// Both sections start expanded, so these flags begin true and the constructor sets the
        /// icons to match.
        /// </summary>
        bool isShowXuLy = true;
        bool isShowViPham = true;
        bool isShowDetail = false;
        #endregion
        #region Constructor
        public LapQuyetDinhView()
        {
            InitializeComponent();
            // A zero duration makes the rotation instant, so the icons start in their expanded
            // 45-degree position.
            lblIconViPham.RotateTo(45, 0);
            lblIconXuLy.RotateTo(45, 0);
        }
        #endregion
        #region EventsTiltle
        private void TitleThongTinViPham_Tapped(object sender, EventArgs e)
        {
            isShowViPham = !isShowViPham;
            if (isShowViPham)
            {
                viphamview.IsVisible = true;
                lblIconViPham.RotateTo(45, 250);
            }
            else
            {
                viphamview.IsVisible = false;
                lblIconViPham.RotateTo(0, 250);
            }
        }

        private void TitleThongTinXuLy_Tapped(object sender, EventArgs e)
        {
            // One flag controls four views at once, so they always appear and disappear together.
            isShowXuLy = !isShowXuLy;
            if (isShowXuLy)
            {
                xulyview.IsVisible = true;
                viewTapTin.IsVisible = true;
                viewButton.IsVisible = true;
                viewXuLyQD.IsVisible = true;
                lblIconXuLy.RotateTo(45, 250);
            }
            else
            {
                xulyview.IsVisible = false;
                viewTapTin.IsVisible = false;
                viewButton.IsVisible = false;
                viewXuLyQD.IsVisible = false;
                lblIconXuLy.RotateTo(0, 250);
            }
        }
        #endregion

        #region Animation
        /// <summary>
        /// Returns early when the panel is already in the requested state. The flag is set only
        /// after the scale animation finishes, so a second call made during the animation still
        /// gets past the guard.
        /// </summary>
        async void OnAnimationViewFilterState(bool isShow)
        {
            if(isShowDetail == isShow)
            {
                return;
            }
            if (isShow)
            {
                detailXuLy.IsVisible = true;
                stackContainFilter.IsVisible = true;
                // The panel is made visible before scaling in, so the animation can be seen.
                await detailXuLy.ScaleTo(1);
            }
            else
            {
                
                // When hiding, the panel shrinks before it is made invisible.
                await detailXuLy.ScaleTo(0);
                detailXuLy.IsVisible = false;

                stackContainFilter.IsVisible = false;
            }
            isShowDetail = isShow;
        }
        #endregion

        #region ChiTietForm
        void XuLyQD_Tapped(object sender, EventArgs e)
        {
            // The tap parameter must be an XuLyLapQuyetDinhModel with LoaiQuyetDinh set. Number 12
            // with suffix ABC shows as "Số QĐ: 12/ABC".
            var xulyquyetdinh = (e as TappedEventArgs).Parameter as XuLyLapQuyetDinhModel;
            lblSoQD.Text = string.Format("Số QĐ: {0}/{1}", xulyquyetdinh.SoQuyetDinh,xulyquyetdinh.SufixSoQuyetDinh);
            lblNgayQD.Text = "Ngày QĐ: "+ xulyquyetdinh.NgayXuLy.ToString("HH:mm dd/MM/yyyy");
            lblLoaiQD.Text = "Loại QĐ: "+xulyquyetdinh.LoaiQuyetDinh.TenLoaiQuyetDinh;         
            lblNoiDung.Text = "Nội dung: " + xulyquyetdinh.NoiDungXuLy;
            BindableLayout.SetItemsSource(listFileQD, xulyquyetdinh.Medias);
            OnAnimationViewFilterState(true);
        }
        void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            lblSoQD.Text = string.Empty;
            lblNgayQD.Text = string.Empty;
            lblLoaiQD.Text = string.Empty;
            lblNoiDung.Text = string.Empty;
            // Passing null empties the file list.
            BindableLayout.SetItemsSource(listFileQD, null);
            OnAnimationViewFilterState(false);           
        }
        #endregion
    }
}
