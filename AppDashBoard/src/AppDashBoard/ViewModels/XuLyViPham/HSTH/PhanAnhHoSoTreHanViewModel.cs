/*
 * Builds a two-entry menu of functions once, in the constructor. Selecting an entry navigates to
 * the view model type stored in its Navigation property.
 */
using AppDashBoard.Models;
using NugetNavigation;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.HSTH
{
    public class PhanAnhHoSoTreHanViewModel: ViewModelBase
    {
        public PhanAnhHoSoTreHanViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            listChucNang();
        }
      
        ObservableCollection<ListChucNangVPTT> _chucNangViPtt;
        public ObservableCollection<ListChucNangVPTT> ChucNangViPtt
        {
            get { return _chucNangViPtt; }
            set { SetProperty(ref _chucNangViPtt, value); }
        }
        public Command SelectChucNangCommand
        {
            get
            {
                // obj.Navigation is a view model Type passed directly to NavigateToAsync; IsBusy
                // drops taps while a navigation is running.
                return new Command<ListChucNangVPTT>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(obj.Navigation);
                    IsBusy = false;
                });
            }
        }
        public void listChucNang()
        {
            // The first entry opens DanhSachXuLyHSViewModel and the second opens
            // TraCuuPAHSViewModel. Their UrlImage values differ in form: a single glyph character
            // for the first and the text "search" for the second.
            ChucNangViPtt = new ObservableCollection<ListChucNangVPTT>
            {
                new ListChucNangVPTT()
                {
                    ID=1,
                    UrlImage='\ue895'.ToString(),
                    Ten="Xử lý",
                    Detail="Xử lý các phản ánh",
                    Navigation=typeof(DanhSachXuLyHSViewModel),
                },
                new ListChucNangVPTT()
                {
                    ID=1,
                    UrlImage= "search",
                    Ten="Tra cứu",
                    Detail="Tra cứu phản ánh đã xử lý",
                    Navigation = typeof(TraCuuPAHSViewModel),
                },
            };
        }

    }
}
