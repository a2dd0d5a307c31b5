/*
 * Backs a modal form that creates or edits a reminder as a device calendar event through
 * Plugin.Calendars. The constructor builds fresh calendar, event and reminder objects, fills the
 * reminder-offset and recurrence picker lists, and subscribes to two MessagingCenter messages that
 * set the offset and the recurrence type; Destroy removes those subscriptions. OnNavigationAsync
 * either copies a passed event into the bound properties and switches to update mode, or makes the
 * end date equal the start date for a new reminder. ThemCommand checks the times, writes them into
 * the event, then either replaces the existing event or adds it to a per-user calendar (creating
 * that calendar first if needed), applies any recurrence and navigates back.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Modal
{
    public class Modal_ThemNhacViecViewModel : ViewModelBase
    {
        /// <summary>
        /// The start date defaults to today at midnight and the start time to the time of day when
        /// the view model is built; neither follows the clock afterwards.
        /// </summary>
        private DateTime _ngayBatDau = DateTime.Now.Date;
        public DateTime NgayBatDau
        {
            get { return _ngayBatDau; }
            set { SetProperty(ref _ngayBatDau, value); }
        }

        private TimeSpan _gioBatDau = DateTime.Now.TimeOfDay;
        public TimeSpan GioBatDau
        {
            get { return _gioBatDau; }
            set
            {
                // Each start-time change also moves the end time to one hour later, e.g. 09:15
                // gives 10:15. Past 23:00 the sum exceeds one day (23:30 gives 1.00:30), which
                // rolls the end into the next day once it is added to a date.
                SetProperty(ref _gioBatDau, value);
                GioKetThuc = value + TimeSpan.FromMinutes(60);
            }
        }

        private DateTime _ngayKetThuc;
        public DateTime NgayKetThuc
        {
            get { return _ngayKetThuc; }
            set
            {
                SetProperty(ref _ngayKetThuc, value);
                // In create mode IsEnableHN is on only when the end date is strictly after the
                // start date; in update mode it is left alone because OnNavigationAsync turns it
                // on itself.
                if (!_isUpdate)
                {
                    IsEnableHN = _ngayKetThuc > NgayBatDau;
                }
            }
        }

        private TimeSpan _gioKetThuc;
        public TimeSpan GioKetThuc
        {
            get { return _gioKetThuc; }
            set { SetProperty(ref _gioKetThuc, value); }
        }

        private bool _isEnableHN;
        public bool IsEnableHN
        {
            get { return _isEnableHN; }
            set { SetProperty(ref _isEnableHN, value); }
        }

        private string _noiDungNV;
        public string NoiDungNV
        {
            get { return _noiDungNV; }
            set { SetProperty(ref _noiDungNV, value); }
        }

        private string _tieuDeNV;
        public string TieuDeNV
        {
            get { return _tieuDeNV; }
            set { SetProperty(ref _tieuDeNV, value); }
        }

        private string _buttomText;
        public string ButtomText
        {
            get { return _buttomText; }
            set { SetProperty(ref _buttomText, value); }
        }

        private ObservableCollection<PikerRecurring> _sourceRecurring;
        public ObservableCollection<PikerRecurring> SourceRecurring
        {
            get { return _sourceRecurring; }
            set { SetProperty(ref _sourceRecurring, value); }
        }

        private PikerRecurring _itemRecurring;
        public PikerRecurring ItemRecurring
        {
            get { return _itemRecurring; }
            set { SetProperty(ref _itemRecurring, value); }
        }

        private ObservableCollection<PikerReminder> _sourcePiker;
        public ObservableCollection<PikerReminder> SourcePiker
        {
            get { return _sourcePiker; }
            set { SetProperty(ref _sourcePiker, value); }
        }

        private PikerReminder _itemPiker;
        public PikerReminder ItemPiker
        {
            get { return _itemPiker; }
            set { SetProperty(ref _itemPiker, value); }
        }

        /// <summary>
        /// The calendar, event and single reminder that ThemCommand fills in and saves; in edit
        /// mode _event is swapped for the event that was passed in.
        /// </summary>
        private Calendar _calendar;
        private CalendarEvent _event;
        private CalendarEventReminder _reminders;

        /// <summary>
        /// Offset before the start at which the alert fires; copied into _reminders.TimeBefore on
        /// save and set either from the edited event or from the "ThoiGianNhacNho" message.
        /// </summary>
        private TimeSpan _thoigianthongbao;
        public TimeSpan ThoiGianThongBao
        {
            get => _thoigianthongbao;
            set => SetProperty(ref _thoigianthongbao, value);
        }

        /// <summary>
        /// Set only by OnNavigationAsync in edit mode and selects the update branch of ThemCommand.
        /// </summary>
        private bool _isUpdate;
        /// <summary>
        /// Recurrence value ("Daily", "Monthly" or "Yearly") from the picker list; while it is null
        /// or empty, no recurrence call is made on save.
        /// </summary>
        private string _loailaplai;

        /// <summary>
        /// The getter builds a new Command on every read.
        /// </summary>
        public Command ThemCommand
        {
            get
            {
                return new Command(
                                async () =>
                                {
                                    // The IsBusy guard drops taps while a save is running, so
                                    // every exit path below has to reset it.
                                    if (IsBusy == true) return;
                                    IsBusy = true;

                                    try
                                    {
                                        // The start and end are compared as date plus time.
                                        if (NgayKetThuc + GioKetThuc < NgayBatDau + GioBatDau)
                                        {
                                            // This exit returns before the loading mask is shown,
                                            // so there is nothing to hide here.
                                            await Application.Current.MainPage.DisplayAlert("", "Ngày/giờ kết thúc không được nhỏ hơn ngày/giờ bắt đầu", "Đóng");
                                            IsBusy = false;
                                            return;
                                        }

                                        App._common.ShowLoading("Đang tải dữ liệu", MaskType.Black);

                                        _event.Start = NgayBatDau + GioBatDau;

                                        // On iOS the end time is attached to the start date, so
                                        // the event ends on the day it starts; on other platforms
                                        // the chosen end date is used. The check above compares
                                        // NgayKetThuc on both.
                                        if (Device.RuntimePlatform == Device.iOS)
                                        {
                                            _event.End = NgayBatDau + GioKetThuc;
                                        }
                                        else
                                        {
                                            _event.End = NgayKetThuc + GioKetThuc;
                                        }
                                        _event.Description = NoiDungNV;
                                        _event.Name = TieuDeNV;
                                        _reminders.TimeBefore = ThoiGianThongBao;
                                        _reminders.Method = CalendarReminderMethod.Alert;
                                        // The calendar name is "Dashboard_NB_" followed by the
                                        // user ID, and it is the key used below to find an
                                        // existing calendar for this user.
                                        _calendar.Name = "Dashboard_NB_" + App._appSetting.UserID.ToString();
                                        // An empty title stops the save after the event fields
                                        // have already been filled in; IsBusy is reset after the
                                        // branches.
                                        if (string.IsNullOrEmpty(_event.Name))
                                        {
                                            App._common.HideLoading();
                                            App._common.Alert("Thông báo", "Chưa nhập tiêu đề nhắc việc", "đóng");
                                        }
                                        else
                                        {
                                            var calendars = await CrossCalendars.Current.GetCalendarsAsync();
                                            // Takes the first calendar whose name matches, or null
                                            // when there is none.
                                            var appCalendar = calendars.Where(ca => ca.Name == _calendar.Name).FirstOrDefault();
                                            if (_isUpdate)
                                            {
                                                // Update: the event's first reminder is replaced by
                                                // _reminders. An event with no reminders makes this
                                                // index throw, which ends in the catch alert.
                                                _event.Reminders.Remove(_event.Reminders[0]);
                                                _event.Reminders.Add(_reminders);
                                                // The result of DeleteEvent decides whether the
                                                // event is added again. Thread.Sleep then blocks the
                                                // calling thread for 1.5 seconds before the re-add.
                                                bool check = await App._dependency.RecurringEvents()?.DeleteEvent(_event);
                                                Thread.Sleep(1500);

                                                if (check)
                                                {
                                                    await CrossCalendars.Current.AddOrUpdateEventAsync(appCalendar, _event);
                                                    if (!string.IsNullOrEmpty(_loailaplai))
                                                    {
                                                        // Recurrence is applied after the event is stored,
                                                        // with NgayKetThuc passed along with it.
                                                        await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                                                    }
                                                    App._common.HideLoading();
                                                    // Unlike the two create branches, the update branch
                                                    // sends no "ReloadNV" message after going back.
                                                    await NavigationService.NavigateBackAsync();
                                                }
                                                else
                                                {
                                                    App._common.HideLoading();
                                                    App._common.Alert("Thông Báo", "Vui lòng thử lại", "Đóng");
                                                }
                                            }
                                            else
                                            {
                                                // Create with an existing app calendar: the reminder
                                                // is attached and the event added to that calendar.
                                                if (appCalendar != null)
                                                {
                                                    _event.Reminders.Add(_reminders);
                                                    await CrossCalendars.Current.AddOrUpdateEventAsync(appCalendar, _event);
                                                    if (!string.IsNullOrEmpty(_loailaplai))
                                                    {
                                                        await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                                                    }
                                                    App._common.HideLoading();
                                                    await NavigationService.NavigateBackAsync();
                                                    // Sent after navigating back, with the string "true"
                                                    // as the sender, so that listeners reload their
                                                    // reminder list.
                                                    MessagingCenter.Send("true", "ReloadNV");
                                                }
                                                else
                                                {
                                                    // No app calendar yet: it is created, then the list
                                                    // is read again and searched by name so that the
                                                    // event goes into the stored calendar instance.
                                                    _event.Reminders.Add(_reminders);
                                                    await CrossCalendars.Current.AddOrUpdateCalendarAsync(_calendar);
                                                    var refreshedCalendars = await CrossCalendars.Current.GetCalendarsAsync();
                                                    var createdCalendar = refreshedCalendars.Where(ca => ca.Name == _calendar.Name).FirstOrDefault();
                                                    if (createdCalendar != null)
                                                    {
                                                        await CrossCalendars.Current.AddOrUpdateEventAsync(createdCalendar, _event);
                                                        if (!string.IsNullOrEmpty(_loailaplai))
                                                        {
                                                            await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                                                        }
                                                        App._common.HideLoading();
                                                        await NavigationService.NavigateBackAsync();
                                                        MessagingCenter.Send("true", "ReloadNV");
                                                    }
                                                    else
                                                    {
                                                        // If the new calendar still cannot be found, the
                                                        // event is not saved and a retry alert is shown.
                                                        App._common.HideLoading();
                                                        App._common.Alert("Thông báo", "Vui lòng thử lại sau", "Đóng");
                                                    }
                                                }
                                            }
                                        }

                                        IsBusy = false;
                                    }
                                    catch (Exception)
                                    {
                                        // Any exception in the save hides the mask, shows a retry
                                        // alert and frees the command.
                                        App._common.HideLoading();
                                        App._common.Alert("Thông báo", "Vui lòng thử lại sau", "Đóng");
                                        IsBusy = false;
                                    }
                                });
            }
        }

        public Command ClosePage
        {
            get
            {
                return new Command(
                                    async () =>
                                    {
                                        // Same IsBusy guard as ThemCommand, so a double tap
                                        // navigates back only once.
                                        if (IsBusy == true) return;
                                        IsBusy = true;
                                        await NavigationService.NavigateBackAsync();
                                        IsBusy = false;
                                    }
                                    );
            }
        }

        /// <summary>
        /// The reminder collection is created before any reminder is added, and the picker lists
        /// are filled before OnNavigationAsync searches them. Any failure breaks into an attached
        /// debugger.
        /// </summary>
        public Modal_ThemNhacViecViewModel(INavigationService navigationService) : base(navigationService)
        {
            try
            {
                _calendar = new Calendar();
                _event = new CalendarEvent();
                _reminders = new CalendarEventReminder();
                _event.Reminders = new ObservableCollection<CalendarEventReminder>();

                Title = "Thêm mới nhắc việc";
                ButtomText = "Thêm";

                ThemPikerItem();
                ThemRecurringItem();
                GetLoaiThongBao();
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Edit mode needs an "EventObj" entry and an "EditEvent" entry whose text is
                // "Edit"; without "EventObj" the form stays in create mode.
                if (parameters.ContainsKey("EventObj"))
                {
                    var type = parameters["EditEvent"];
                    if (type.ToString() == "Edit")
                    {
                        var check = (CalendarEvent)parameters["EventObj"];

                        // Order matters here: setting GioBatDau overwrites GioKetThuc, so the real
                        // end time has to be assigned after it.
                        NgayBatDau = check.Start.Date;
                        GioBatDau = check.Start.TimeOfDay;
                        NgayKetThuc = check.End.Date;
                        GioKetThuc = check.End.TimeOfDay;

                        NoiDungNV = check.Description;
                        TieuDeNV = check.Name;
                        Title = "Sửa nhắc việc";
                        ButtomText = "Đồng ý";

                        // The offset is read from the event's first reminder.
                        ThoiGianThongBao = check.Reminders[0].TimeBefore;

                        // Selects the picker entry whose Time equals that offset; if several match
                        // the last one wins, and if none match ItemPiker keeps its earlier value.
                        foreach (var item in SourcePiker)
                        {
                            if (item.Time == check.Reminders[0].TimeBefore)
                            {
                                ItemPiker = item;
                            }
                        }

                        // The recurrence text is split on ";" and its first part is compared
                        // case-insensitively with each Value, e.g. a first part of "daily" selects
                        // "Hàng ngày" and sets _loailaplai to "Daily". A null result leaves
                        // recurrence unset.
                        var recurrenceParts = App._dependency.RecurringEvents()?.GetRecurring(check)?.Split(new string[] { ";" }, StringSplitOptions.None);

                        if (recurrenceParts != null)
                        {
                            foreach (var item in SourceRecurring)
                            {
                                if (recurrenceParts[0].ToLower() == item.Value.ToLower())
                                {
                                    ItemRecurring = item;
                                    _loailaplai = item.Value;
                                }
                            }
                        }

                        // The passed event replaces the fresh one, so the save removes and re-adds
                        // this event instead of creating a new one.
                        _event = check;
                        _isUpdate = true;
                        IsEnableHN = true;
                    }

                }
                else
                {
                    // New reminder: the end date starts equal to the start date, which through its
                    // setter leaves IsEnableHN off.
                    NgayKetThuc = NgayBatDau;
                }
            }
            catch (Exception)
            {
            }


            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Seven reminder offsets from 0 minutes up to 1 day; Time is the value matched against an
        /// edited event's reminder.
        /// </summary>
        private void ThemPikerItem()
        {
            SourcePiker = new ObservableCollection<PikerReminder>();
            SourcePiker.Add(new PikerReminder { ID = 1, DisplayName = "Đúng giờ", Time = TimeSpan.FromMinutes(0), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 2, DisplayName = "Trước 5 phút", Time = TimeSpan.FromMinutes(5), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 3, DisplayName = "Trước 10 phút", Time = TimeSpan.FromMinutes(10), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 4, DisplayName = "Trước 15 phút", Time = TimeSpan.FromMinutes(15), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 5, DisplayName = "Trước 30 phút", Time = TimeSpan.FromMinutes(30), Loai = "phút" });
            SourcePiker.Add(new PikerReminder { ID = 6, DisplayName = "Trước 1 giờ", Time = TimeSpan.FromHours(1), Loai = "giờ" });
            SourcePiker.Add(new PikerReminder { ID = 7, DisplayName = "Trước 1 ngày", Time = TimeSpan.FromDays(1), Loai = "ngày" });
        }

        /// <summary>
        /// Three recurrence choices; Value is the text passed to SetRecurringCalendar and matched
        /// in edit mode.
        /// </summary>
        private void ThemRecurringItem()
        {
            SourceRecurring = new ObservableCollection<PikerRecurring>();
            SourceRecurring.Add(new PikerRecurring { ID = 1, DisplayName = "Hàng ngày", Value = "Daily" });
            SourceRecurring.Add(new PikerRecurring { ID = 2, DisplayName = "Hàng tháng", Value = "Monthly" });
            SourceRecurring.Add(new PikerRecurring { ID = 3, DisplayName = "Hàng năm", Value = "Yearly" });
        }

        private void GetLoaiThongBao()
        {
            try
            {
                // The payload is cast with "as", so a payload of another type becomes null, the
                // resulting exception is swallowed and the offset stays unchanged.
                MessagingCenter.Subscribe<object>(this, "ThoiGianNhacNho", (loai) =>
                {
                    try
                    {
                        var check = loai as PikerReminder;
                        ThoiGianThongBao = check.Time;

                    }
                    catch (Exception)
                    {
                    }
                });

                MessagingCenter.Subscribe<object>(this, "Recurring", (loai) =>
                {
                    try
                    {
                        // Same pattern for the recurrence: only a PikerRecurring payload changes
                        // _loailaplai.
                        var check = loai as PikerRecurring;
                        _loailaplai = check.Value;
                    }
                    catch (Exception)
                    {
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removing both subscriptions stops this instance from receiving picker messages after the
        /// page is destroyed.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<object>(this, "Recurring");
            MessagingCenter.Unsubscribe<object>(this, "ThoiGianNhacNho");
        }
    }

    /// <summary>
    /// One entry in the reminder-offset picker; Time is the offset and Loai the unit label shown
    /// with it.
    /// </summary>
    public class PikerReminder
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public TimeSpan Time { get; set; }
        public string Loai { get; set; }
    }

    /// <summary>
    /// One entry in the recurrence picker; DisplayName is shown and Value is stored.
    /// </summary>
    public class PikerRecurring
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public string Value { get; set; }
    }
}
