/*
 * A menu page and its view model: the page only loads its XAML, and the view model's command turns
 * a menu key string into a navigation call. Seven known keys open one of two shared list screens
 * with parameters that pick the screen's mode and title. Any other key is resolved to a view model
 * type by name and opened without parameters. An IsBusy flag keeps one navigation running at a
 * time.
 */
using NugetNavigation;
using Realms;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using QLXayDungModule.Models;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;
using QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat;

namespace QLXayDungModule.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyViPhamMainView : ContentPage
    {

        public XuLyViPhamMainView()
        {

            InitializeComponent();
        }


    }

    class XuLyViPhamMainViewModel : MainViewModelBase
    {
        public ICommand ChonMenuCommand { get; set; }

        public XuLyViPhamMainViewModel()
        {
            // The string argument is the menu key that selects the destination; the handler is
            // async, so IsBusy is what stops overlapping runs.
            ChonMenuCommand = new Command<string>(async (nameView) =>
            {
                // A tap that arrives while an earlier navigation is still being awaited returns
                // here without navigating.
                if (this.IsBusy)
                {
                    return;
                }

                this.IsBusy = true;

                INavigationParameters nav = new NavigationParameters();

                // The first five keys open the same list screen and differ only in their
                // parameters: IsXuLy is true for the three processing modes and false for TraCuu
                // and TinRac.
                switch (nameView)
                {
                    case ("DanhSachXuLy"):
                        nav.Add("IsXuLy", true);
                        nav.Add("LoaiScreenXuLy", LoaiScreenXuLy.XuLy);
                        nav.Add("Title", "Xử lý");

                        await NavigationService.NavigateToAsync(typeof(DanhSachTraCuuViewModel), nav);
                        break;
                    case ("DanhSachLapQuyetDinh"):
                        nav.Add("IsXuLy", true);
                        nav.Add("LoaiScreenXuLy", LoaiScreenXuLy.LapQuyetDinh);
                        nav.Add("Title", "Lập quyết định");

                        await NavigationService.NavigateToAsync(typeof(DanhSachTraCuuViewModel), nav);
                        break;
                    case ("DanhSachThiHanhQuyetDinh"):
                        nav.Add("IsXuLy", true);
                        nav.Add("LoaiScreenXuLy", LoaiScreenXuLy.ThiHanhQuyetDinh);
                        nav.Add("Title", "Thi hành quyết định");

                        await NavigationService.NavigateToAsync(typeof(DanhSachTraCuuViewModel), nav);
                        break;
                    case ("DanhSachTraCuu"):
                        nav.Add("IsXuLy", false);
                        nav.Add("LoaiScreenXuLy", LoaiScreenXuLy.TraCuu);
                        nav.Add("Title", "Tra cứu");

                        await NavigationService.NavigateToAsync(typeof(DanhSachTraCuuViewModel), nav);
                        break;
                    case ("DanhSachTinRac"):
                        nav.Add("IsXuLy", false);
                        nav.Add("LoaiScreenXuLy", LoaiScreenXuLy.TinRac);
                        nav.Add("Title", "Tin rác");

                        await NavigationService.NavigateToAsync(typeof(DanhSachTraCuuViewModel), nav);
                        break;
                    // These two keys share a second list screen, where IsKiemTraCongTrinh is true
                    // only for the KiemTra mode.
                    case ("DanhSachGiayPhepXD"):
                        nav.Add("LoaiScreenGiayPhepXD", LoaiScreenGiayPhepXD.CapNhatCongTrinh);
                        nav.Add("Title", "Cập nhật công trình");
                        nav.Add("IsKiemTraCongTrinh", false);

                        await NavigationService.NavigateToAsync(typeof(DanhSachGiayPhepXDViewModel), nav);
                        break;
                    case ("DanhSachKiemTra"):
                        nav.Add("LoaiScreenGiayPhepXD", LoaiScreenGiayPhepXD.KiemTra);
                        nav.Add("Title", "Kiểm tra");
                        nav.Add("IsKiemTraCongTrinh", true); 

                        await NavigationService.NavigateToAsync(typeof(DanhSachGiayPhepXDViewModel), nav);
                        break;
                    default:
                        // An unlisted key is turned into a class name by appending "ViewModel", so
                        // a key X looks up XViewModel, which then opens with no parameters.
                        Type type = NavigationService.StrClassViewModelByType(nameView + "ViewModel");
                        await NavigationService.NavigateToAsync(type);

                        break;
                }



                // The flag is cleared only after the awaited navigation returns, so taps made
                // during navigation are ignored.
                this.IsBusy = false;
            });
        }

    }

}
