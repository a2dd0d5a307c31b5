/*
 * Page where tapping a title hides the soft keyboard and toggles the viphamview section, rotating
 * lblIconViPham to show its state.
 */
using AppDashBoard.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChuyenBienBanView : ContentPage
    {
        public ChuyenBienBanView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Starts true, so the first tap sets it to false, hides viphamview and rotates the icon to
        /// 0 degrees.
        /// </summary>
        private bool isShowViPham = true;
        private void TitleThongTinViPham_Tapped(object sender, System.EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            isShowViPham = !isShowViPham;
            if (isShowViPham)
            {
                viphamview.IsVisible = true;
                // Not awaited, so the 250 ms rotation runs while the visibility change shows at
                // once.
                lblIconViPham.RotateTo(45, 250);
            }
            else
            {
                viphamview.IsVisible = false;
                lblIconViPham.RotateTo(0, 250);
            }
        }
    }
}
