/*
 * Home menu for this feature: the constructor fills ChucNangViPtt with two entries, each holding
 * an icon glyph, a title, a description and a target view model type, and SelectChucNangCommand
 * navigates to the type of the tapped entry.
 */
using AppDashBoard.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using NugetNavigation;
using System;

namespace AppDashBoard.ViewModels.XuLyHoSo
{
    public class PAHSHomeViewModel : ViewModelBase
    {
        private ObservableCollection<ListChucNangVPTT> _chucNangViPtt;
        public ObservableCollection<ListChucNangVPTT> ChucNangViPtt
        {
            get { return _chucNangViPtt; }
            set
            {
                SetProperty(ref _chucNangViPtt, value);
            }
        }

        public Command SelectChucNangCommand
        {
            get
            {
                return new Command<ListChucNangVPTT>(async obj =>
                {
                    // Navigation holds a view model type; the tapped entry is used without a null
                    // check.
                    await NavigationService.NavigateToAsync(obj.Navigation);
                });
            }
        }
        public PAHSHomeViewModel(INavigationService navigationService) : base(navigationService)
        {
            ListChucNang();
        }

        private void ListChucNang()
        {
            // UrlImage holds a single character turned into a string and used as a glyph, not an
            // address.
            ChucNangViPtt = new ObservableCollection<ListChucNangVPTT>
            {
                new ListChucNangVPTT{ID = 1,UrlImage = '\ue895'.ToString(), Ten = "Xử lý", Detail = "Xử lý các phản ánh",Navigation = typeof(DanhSachXuLyPAHSViewModel) },
                new ListChucNangVPTT{ID = 2,UrlImage = '\ue002'.ToString(), Ten = "Tra cứu", Detail = "Tra cứu các phản ánh đã được xử lý",Navigation = typeof(TraCuuPAHSViewModel) }
            };
        }
    }
}
