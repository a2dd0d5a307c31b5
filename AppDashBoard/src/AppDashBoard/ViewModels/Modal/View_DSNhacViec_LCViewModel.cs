/*
 * Lists the reminder events in the device calendar named "Dashboard_NB_" plus the current user ID,
 * from the start of today through two months ahead, and lets the user add, edit or delete them.
 * Adding and editing open the same modal, and an edit also passes the event and an "Edit" value.
 * The list is reloaded whenever OnNavigationAsync runs and after each confirmed delete.
 */
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Main;
using NugetNavigation;
using NugetNavigation.Constant;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using AppDashBoard.ViewModels.MenuLeft;
using System.Collections.Generic;
using Plugin.Calendars.Abstractions;
using Plugin.Calendars;
using System.Linq;
using AppDashBoard.Models;
using AppDashBoard.Commons;
namespace AppDashBoard.ViewModels.Modal
{
    public class View_DSNhacViec_LCViewModel : ViewModelBase
    {
        private List<CalendarEvent> _dsNhacViec_Local = new List<CalendarEvent>();
        public List<CalendarEvent> DSNhacViec_Local
        {
            get => _dsNhacViec_Local;
            set => SetProperty(ref _dsNhacViec_Local, value);
        }
        private Calendar appCalendar;

        public View_DSNhacViec_LCViewModel(INavigationService navigationService)
          : base(navigationService)
        {
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            this.GetDsNhacViecLocal();
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command DeleteNVCommand
        {
            get => new Command<CalendarEvent>(async (CalendarEvent obj) =>
            {
                if (this.IsBusy)
                    return;
                IsBusy = true;
                // Nothing is deleted unless the user confirms the alert.
                bool x = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn có muốn xóa không", "Có", "Không");
                if (x)
                {
                    await App._dependency.RecurringEvents()?.DeleteEvent(obj);
                    // The reload is not awaited, so IsBusy clears before the refreshed list
                    // arrives.
                    this.GetDsNhacViecLocal();
                }
                IsBusy = false;
            });
        }
        public Command EditNVCommand
        {
            get => new Command<CalendarEvent>(async (CalendarEvent obj) =>
            {
                if (this.IsBusy)
                    return;
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("EventObj", obj);
                // Goes to the same modal as ThemNhacViecCommand; only these two parameters set an
                // edit apart from an add.
                parameters.Add("EditEvent", "Edit");
                await NavigationService.NavigateToAsync(typeof(Modal_ThemNhacViecViewModel), parameters);
                IsBusy = false;
            });

        }
        public Command ThemNhacViecCommand
        {
            get => new Command(async () =>
            {
                if (this.IsBusy)
                    return;
                IsBusy = true;
                await NavigationService.NavigateToAsync(typeof(Modal_ThemNhacViecViewModel));
                IsBusy = false;
            });
        }
        /// <summary>
        /// Clears the list first, then looks up the calendar by exact name; if none exists, the
        /// list stays empty and IsHaveData becomes false. The range runs from midnight today to one
        /// tick before midnight two months later, so on 10 March it covers 10 March 00:00 to 9 May
        /// 23:59:59.9999999. Because the method is async void, callers cannot await it.
        /// </summary>
        private async void GetDsNhacViecLocal()
        {
            this.IsLoadingInit = true;
            this.IsHaveData = true;
            this.DSNhacViec_Local = new List<CalendarEvent>();
            var calendars = await CrossCalendars.Current.GetCalendarsAsync();
            appCalendar = calendars.Where(ca => ca.Name == "Dashboard_NB_" + App._appSetting.UserID).FirstOrDefault();
            if (appCalendar != null)
            {
                var events = await CrossCalendars.Current.GetEventsAsync(appCalendar, DateTime.Now.Date, DateTime.Now.Date.AddMonths(2).AddTicks(-1));
                this.DSNhacViec_Local = events != null ? events.ToList() : this.DSNhacViec_Local;
            }
            this.IsHaveData = this.DSNhacViec_Local.Count > 0 ? true : false;
            this.IsLoadingInit = false;
        }
    }
}
