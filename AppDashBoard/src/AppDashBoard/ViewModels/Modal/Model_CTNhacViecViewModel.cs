/*
 * Shows one reminder-statistics record passed in as the "NhacViecObj" parameter and closes by
 * navigating back.
 */
using AppDashBoard.Models.Main;
using NugetNavigation;
using NugetNavigation.Constant;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Modal
{
    public class Model_CTNhacViecViewModel : ViewModelBase
    {
        private ThongKeNhacViec _ctNhacViec;

        public ThongKeNhacViec CTNhacViec
        { 
            get => _ctNhacViec;
            set => SetProperty(ref _ctNhacViec, value);
        }
        public Model_CTNhacViecViewModel(INavigationService navigationService)
           : base(navigationService)
        {
        }

        /// <summary>
        /// IsBusy keeps a second tap from issuing another back navigation while the first is
        /// pending.
        /// </summary>
        public Command ClosePage => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateBackAsync();
            IsBusy = false;
        });

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Any navigation type that carries "NhacViecObj" replaces the shown record; without it
            // the previous value stays.
            if (parameters.ContainsKey("NhacViecObj"))
            {
                CTNhacViec = (ThongKeNhacViec)parameters["NhacViecObj"];
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

    }
}
