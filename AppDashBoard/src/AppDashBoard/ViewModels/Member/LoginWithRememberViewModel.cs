/*
 * Lists the accounts saved in the local Realm database and lets the user sign in with one of them
 * or switch to the plain user-name login. The list is reloaded each time the page is navigated to.
 * A tap hands the chosen account's UseName to a new LoginViewModel, whose checkLoginbyUserName
 * runs the server check and the navigation that follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Models.Realm_data;
using NugetNavigation;
using NugetNavigation.Mvvm.Commands;
using Realms;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Diagnostics;
using AppDashBoard.Commons;
using AppDashBoard.ViewModels.Dashboard;

namespace AppDashBoard.ViewModels.Member
{
    public class LoginWithRememberViewModel: ViewModelBase
    {
       
        private List<LoginObject> _danhSachUser;
        public List<LoginObject> DanhSachUser
        {
            get { return _danhSachUser; }
            set { SetProperty(ref _danhSachUser, value); }
        }
       
        private Realm _realm;
        public LoginWithRememberViewModel(INavigationService navigationService) : base(navigationService)
        {
          
            // One Realm instance is opened on the file named from the package name plus ".db". It
            // is kept for the life of the view model and reused by every reload.
            this._realm = Realm.GetInstance(AppInfo.PackageName + ".db");
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            GetDSUser();
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private LoginViewModel loginVM;
        public ICommand ItemTappedCommand => new Command<LoginObject>((LoginObject item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // A new LoginViewModel is created for each tap from the shared App._common and
            // App._appSetting, so its constructor reads IsRemember again.
            loginVM = new LoginViewModel(NavigationService, App._common, App._appSetting);
            loginVM.checkLoginbyUserName(item.UseName);
            // checkLoginbyUserName is not awaited, so IsBusy is cleared once that method reaches
            // its first await, while the server call may still be running.
            IsBusy = false;
        });

        public ICommand AnotherCommand => new Command(async () =>
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await NavigationService.NavigateToAsync(typeof(LoginViewModel));
                IsBusy = false;
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        });
        
        private void GetDSUser()
        {
            var userInDb = _realm.All<LoginObject>();
           
            // ToList turns the query into a plain list for binding; with no saved accounts the
            // list is empty.
            var list = userInDb?.ToList();

            DanhSachUser = list;
        }
    }
}
