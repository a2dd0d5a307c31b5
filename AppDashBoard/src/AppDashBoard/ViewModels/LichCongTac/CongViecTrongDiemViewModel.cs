/*
 * Loads the important-task reminders from the server, filtered by an optional reminder date, and
 * lets the user add, edit or delete them. Delete asks for confirmation, deletes the task on the
 * server, removes the matching event from the user's device calendar, and reloads the list when
 * the server reports success. Add and edit both open the same modal view model, and edit also
 * passes the selected task. InitData runs on every navigation to this page and after each
 * successful delete. The shared IsBusy flag stops the commands from running over each other.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NugetNavigation;
using Xamarin.Forms;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Http;
using System.Collections.ObjectModel;
using Plugin.Calendars;
using System.Linq;
using Acr.UserDialogs;
using Plugin.Calendars.Abstractions;
using AppDashBoard.DataGetOnService;
using Device = Xamarin.Forms.Device;
using AppDashBoard.Commons;
using System.Diagnostics;

namespace AppDashBoard.ViewModels.LichCongTac
{
    /// <summary>
    /// Lists important-task reminders, and deletes a reminder both on the server and in the user's
    /// device calendar.
    /// </summary>
    class CongViecTrongDiemViewModel : ViewModelBase
    {
        #region------------Khai Báo Dependence-------------
        /// <summary>
        /// Built in the constructor from the injected HTTP service; every server read and delete in
        /// this class goes through it.
        /// </summary>
        LichCongTacDb lichCongTacDb;
        #endregion

        ObservableCollection<CongViecTrongDiem> _danhSachCongViec;
        /// <summary>
        /// Each load assigns a new collection instead of clearing the old one, so bindings are
        /// notified through SetProperty.
        /// </summary>
        public ObservableCollection<CongViecTrongDiem> DanhSachCongViec { get => _danhSachCongViec; set => SetProperty(ref _danhSachCongViec, value); }
        String _thoigian;
        /// <summary>
        /// Passed as-is to the list request, so a null or empty value is sent without any date
        /// formatting.
        /// </summary>
        public String NgayNhacNho { get => _thoigian; set => SetProperty(ref _thoigian, value); }

        /// <summary>
        /// The getter builds a new Command on every read; the command takes the tapped task as its
        /// parameter.
        /// </summary>
        public Command GoDelete
        {
            get
            {
                return new Command<CongViecTrongDiem>(async obj => {
                    // A tap that arrives while another command is running is ignored, not queued.
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    try
                    {
                        if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig
                        {
                            Message = "Xác nhận xóa ?",
                            OkText = "Có",
                            CancelText = "Không"
                        }))
                        {
                            App._common.ShowLoading("");
                            // The server is asked to delete first. The device calendar lookup
                            // below runs whatever value this returns.
                            var deleteResult = await lichCongTacDb.XoaCongViecQuanTrong(obj.ID.ToString());
                            // The device calendar is looked up by a name that ends with the user
                            // ID; if none is found, Schedule is null.
                            Calendar Schedule = (await CrossCalendars.Current.GetCalendarsAsync()).Where(ca => ca.Name == "Dashboard_TALLERIA_" + App._appSetting.UserID).FirstOrDefault();
                            // Only events from today through 365 days ahead are searched, so older
                            // or later entries are not found or deleted.
                            var events = Schedule == null ? null : await CrossCalendars.Current.GetEventsAsync(Schedule, DateTime.Now.Date, DateTime.Now.Date.AddDays(365).AddTicks(-1));
                            if (events != null)
                                if (events.Count > 0)
                                {
                                    // delete tasks from device calendar
                                    CalendarEvent CalendarEvents = events.Where(x => x.Location == obj.ID.ToString()).FirstOrDefault();
                                    // The event is matched on its Location holding the task ID,
                                    // and only the first match is deleted.
                                    if (CalendarEvents != null)
                                        await App._dependency.RecurringEvents()?.DeleteEvent(CalendarEvents);
                                    // This blocks the calling thread for 1.5 seconds after the
                                    // calendar delete.
                                    System.Threading.Thread.Sleep(1500);
                                }
                            // Success depends on the server delete; the calendar delete is only
                            // attempted when a matching event is found.
                            if (deleteResult != -1)
                            {
                                // InitData is async void and not awaited, so the success toast
                                // appears while the list is still reloading.
                                InitData();
                                App._common.Toast("Xóa thành công.", 2000, 3);
                            }
                            else
                            {
                                App._common.Toast("Xóa không thành công.", 2000, 3, "style", "background");
                            }
                            App._common.HideLoading();
                        }
                    }
                    catch (Exception)
                    {
                        // A failure in the dialog, the server call or the calendar calls ends
                        // here, and loading is hidden the same way as on the normal path.
                        App._common.Toast("Xóa không thành công.", 2000, 3, "style", "background");
                        App._common.HideLoading();
                        Debugger.Break();
                    }
                    // Reached after success, a cancelled confirmation and a caught exception
                    // alike, so the busy flag is always released.
                    IsBusy = false;
                });
            }
        }
        public Command ThemNhacViecCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    // Adding passes only this flag; edit passes it too, along with the task.
                    param.Add("KeyThemNhacViec", true);
                    await NavigationService.NavigateToAsync(typeof(Modal_ThemNhacViecViewModel), param);
                    IsBusy = false;
                });
            }
        }
        public Command GoEdit
        {
            get
            {
                return new Command<CongViecTrongDiem>(async obj =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("EventObj", obj);
                    // The same modal as adding is opened; "EditEvent" set to "Edit" and the
                    // "EventObj" task mark this as an edit.
                    param.Add("EditEvent", "Edit");
                    param.Add("KeyThemNhacViec", true);
                    await NavigationService.NavigateToAsync(typeof(Modal_ThemNhacViecViewModel), param);
                    // The flag clears only once the navigation task completes, so repeated taps
                    // during the page transition are ignored.
                    IsBusy = false;
                });
            }
        }
        public CongViecTrongDiemViewModel(INavigationService navigationService, IHttpService httpService) : base(navigationService)
        {
            lichCongTacDb = new LichCongTacDb(httpService);
        }
        public override System.Threading.Tasks.Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // InitData is not awaited, so navigation completes before the data arrives.
            InitData();
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async void InitData()
        {
            try
            {
                // The list is emptied before the request, so earlier items disappear even if the
                // load then fails.
                DanhSachCongViec = new ObservableCollection<CongViecTrongDiem>();
                if (!string.IsNullOrEmpty(NgayNhacNho))
                {
                    // The stored filter date is normalised to "yyyy/MM/dd HH:mm:ss" before it is
                    // sent; an unparsable value throws and only loading is cleared.
                    NgayNhacNho = DateTime.Parse(NgayNhacNho).ToString("yyyy/MM/dd HH:mm:ss");
                }
                IsLoadingInit = true;
                // This is set to true while loading so the empty state stays hidden, and it is set
                // again once results arrive.
                IsHaveData = true;
                var data = await lichCongTacDb.Menu_GetListNhacNho_TrongDiem(NgayNhacNho);                
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        DanhSachCongViec.Add(item);
                    }
                }
                // Paging is shown when a page returns at least ten items.
                IsPhanTrang = (data?.Count >= 10) ? true : false;
                // A null result compares false in both checks. For example, 0 items give false for
                // both flags, 5 give data without paging, and 12 give both.
                IsHaveData = (data?.Count > 0) ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // If the request fails, IsHaveData keeps its true value from before the call while
                // the list stays empty.
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
    }
}
