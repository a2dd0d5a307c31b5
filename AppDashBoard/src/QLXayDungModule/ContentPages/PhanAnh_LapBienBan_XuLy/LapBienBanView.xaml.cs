/*
 * Code-behind for a page with four collapsible sections, each expanded or collapsed by tapping its
 * title. One boolean flag per section drives both that section's visibility and the rotation of
 * its icon label. The constructor sets item templates for two bindable lists and puts every icon
 * in its expanded angle. Every tap handler first dismisses the keyboard through the
 * IKeyboardHelper dependency service.
 */
using AppDashBoard.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    public partial class LapBienBanView : ContentPage
    {
        /// <summary>
        /// All four flags start true, meaning expanded, so the constructor must start every icon at
        /// 45 degrees to match.
        /// </summary>
        bool isShowViPham = true;
        bool isShowThuaDat = true;
        bool isShowXuLy = true;
        bool isShowCapNhatPA = true;
        public LapBienBanView()
        {
           InitializeComponent();
            BindableLayout.SetItemTemplate(listmedia, CreateMediaItemTemplate());
            // Each item of listthuadat gets a new ThuaDatItemTemplate that carries this page in
            // parentValues.
            BindableLayout.SetItemTemplate(listthuadat, new DataTemplate(() => new ThuaDatItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate()));
            #region tránh tình trạng tải lại xoay icon
            // A duration of 0 sets the angle at once, with no animation when the page loads.
            lblIconViPham.RotateTo(45, 0, null);
            lblIconThuaDat.RotateTo(45, 0, null);
            lblIconXuLy.RotateTo(45, 0, null);
            lblIconCapNhatPA.RotateTo(45, 0, null);
            #endregion
        }

        private void TitleThongTinViPham_Tapped(object sender, System.EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            // The flag is flipped before branching. The first tap turns true to false, hides
            // viphamview and rotates the icon back to 0 over 250 ms; the next tap reverses this.
            isShowViPham = !isShowViPham;
            if (isShowViPham)
            {
                viphamview.IsVisible = true;
                lblIconViPham.RotateTo(45, 250, null);
            }
            else
            {
                viphamview.IsVisible = false;
                lblIconViPham.RotateTo(0, 250, null);
            }
        }
        private void TitleThongTinThuaDat_Tapped(object sender, System.EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            // Same toggle pattern as the first section. The flag, the view's visibility and the
            // icon angle must stay in step.
            isShowThuaDat = !isShowThuaDat;
            if (isShowThuaDat)
            {
                thuadatview.IsVisible = true;
                lblIconThuaDat.RotateTo(45, 250, null);
            }
            else
            {
                thuadatview.IsVisible = false;
                lblIconThuaDat.RotateTo(0, 250, null);
            }
        }
        private void TitleThongTinXuLy_Tapped(object sender, System.EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            // Same toggle pattern for xulyview and its icon.
            isShowXuLy = !isShowXuLy;
            if (isShowXuLy)
            {
                xulyview.IsVisible = true;
                lblIconXuLy.RotateTo(45, 250, null);
            }
            else
            {
                xulyview.IsVisible = false;
                lblIconXuLy.RotateTo(0, 250, null);
            }
        }

        private void TitleCapNhatPA_Tapped(object sender, System.EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            // Same toggle pattern for capnhatpaview and its icon.
            isShowCapNhatPA = !isShowCapNhatPA;
            if (isShowCapNhatPA)
            {
                capnhatpaview.IsVisible = true;
                lblIconCapNhatPA.RotateTo(45, 250, null);
            }
            else
            {
                capnhatpaview.IsVisible = false;
                lblIconCapNhatPA.RotateTo(0, 250, null);
            }
        }

        /// <summary>
        /// Only dismisses the keyboard and leaves all section state unchanged.
        /// </summary>
        private void HideKeyboard_Tapped(object sender, System.EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }

        
    }
}
