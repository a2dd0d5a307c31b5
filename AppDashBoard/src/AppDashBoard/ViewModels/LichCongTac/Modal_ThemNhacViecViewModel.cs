/*
 * Backs a screen that adds or edits a reminder, which is stored as an event in a per-user device
 * calendar through Plugin.Calendars. OnNavigationAsync chooses the mode. Edit mode loads the
 * fields from a matching device event, or from the item passed in, and replaces the shared _event.
 * Add mode only sets the end date to the start date. ThemCommand validates the input and fills
 * _event and _reminders. When the key flag is set it also writes the item to the server through
 * lichCongTacDb. It then deletes and re-adds the event (edit) or adds it, creating the calendar if
 * needed (add), and applies recurrence through a platform dependency. Picker choices arrive
 * through MessagingCenter subscriptions made in the constructor and removed in Destroy.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Http;
using AppDashBoard.ViewModels.Modal;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.LichCongTac
{
    /// <summary>
    /// Holds one mutable event and reminder pair, created in the constructor. Edit mode swaps in
    /// the loaded event, so ThemCommand always works on whatever OnNavigationAsync left in _event.
    /// </summary>
    public class Modal_ThemNhacViecViewModel : ViewModelBase
    {
        /// <summary>
        /// ngày bắt đầu ở màn hình Thêm mới nhắc việc
        /// </summary>
        #region Kiểm tra đầu vào khi thêm mới or Sửa
        private DateTime _ngayBatDau = DateTime.Now.Date;
        /// <summary>
        /// Date-only part of the start, defaulting to today at midnight. It is combined with
        /// GioBatDau wherever a full start moment is needed.
        /// </summary>
        public DateTime NgayBatDau
        {
            get { return _ngayBatDau; }
            set
            {
                SetProperty(ref _ngayBatDau, value);
            }
        }
        /// <summary>
        /// giờ bắt đầu ở màn hình Thêm mới nhắc việc
        /// </summary>
        private TimeSpan _gioBatDau = DateTime.Now.TimeOfDay;
        public TimeSpan GioBatDau
        {
            get { return _gioBatDau; }
            set
            {
                SetProperty(ref _gioBatDau, value);
                // Setting the start time pushes the end time one hour later, for example 09:15
                // gives 10:15. A start of 23:30 gives a TimeSpan of one day and 30 minutes, which
                // rolls the end into the next day once it is added to NgayKetThuc.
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
                // In add mode the repetition picker is enabled only when the end date is strictly
                // after the start date. In edit mode it is enabled unconditionally at load.
                if (!_isUpdate)
                    IsEnableHN = _ngayKetThuc > NgayBatDau;
            }
        }

        private TimeSpan _gioKetThuc;
        public TimeSpan GioKetThuc
        {
            get { return _gioKetThuc; }
            set
            {
                SetProperty(ref _gioKetThuc, value);
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// hàm dùng cho việc enable button Gui hay không
        /// </summary>
        private bool _isEnableHN;
        public bool IsEnableHN
        {
            get { return _isEnableHN; }
            set
            {
                SetProperty(ref _isEnableHN, value);
            }
        }
        /// <summary>
        /// Set to true only when the navigation parameters carry "KeyThemNhacViec". Only then does
        /// ThemCommand also insert or update the item on the server.
        /// </summary>
        private bool _keyNhacViec;
        /// <summary>
        /// hàm dùng cho việc thêm nội dung nhắc việc ở màn hình Thêm mới nhắc việc
        /// </summary>
        private string _noiDungNV;
        public string NoiDungNV
        {
            get { return _noiDungNV; }
            set
            {
                SetProperty(ref _noiDungNV, value);
            }
        }
        /// <summary>
        /// hàm dùng cho việc thêm tiêu đề nhắc việc ở màn hình Thêm mới nhắc việc
        /// </summary>
        private string _tieuDeNV;
        public string TieuDeNV
        {
            get { return _tieuDeNV; }
            set
            {
                SetProperty(ref _tieuDeNV, value);
            }
        }
        /// <summary>
        /// hàm dùng cho nội dung nút ở màn hình Thêm mới nhắc việc
        /// </summary>
        private string _buttomText;
        public string ButtomText
        {
            get { return _buttomText; }
            set
            {
                SetProperty(ref _buttomText, value);
            }
        }
        /// <summary>
        /// hàm dùng cho lịch lặp lại
        /// </summary>
        private ObservableCollection<PikerRecurring> _sourceRecurring;
        public ObservableCollection<PikerRecurring> SourceRecurring
        {
            get { return _sourceRecurring; }
            set { SetProperty(ref _sourceRecurring, value); }
        }
        /// <summary>
        /// hàm dùng cho lịch lặp lại
        /// </summary>
        private PikerRecurring _itemRecurring;
        public PikerRecurring ItemRecurring
        {
            get { return _itemRecurring; }
            set { SetProperty(ref _itemRecurring, value); }
        }
        /// <summary>
        /// Holds the seven lead times built by ThemPikerItem. Edit mode selects the entry whose
        /// Time equals the loaded event's first reminder.
        /// </summary>
        private ObservableCollection<PikerReminder> _sourcePiker;
        public ObservableCollection<PikerReminder> SourcePiker
        {
            get { return _sourcePiker; }
            set { SetProperty(ref _sourcePiker, value); }
        }


        private PikerReminder _itemPiker;
        /// <summary>
        /// ThemCommand does not read this selection. The chosen lead time reaches ThoiGianThongBao
        /// through the "ThoiGianNhacNho" message instead.
        /// </summary>
        public PikerReminder ItemPiker
        {
            get { return _itemPiker; }
            set { SetProperty(ref _itemPiker, value); }
        }
        /// <summary>
        /// Only Name is ever set, inside ThemCommand. The name is used to find, or create, the
        /// per-user device calendar.
        /// </summary>
        private Calendar _calendar;
        private CalendarEvent _event;
        private CalendarEventReminder _reminders;
        private TimeSpan _thoigianthongbao;
        /// <summary>
        /// Zero until a reminder message arrives or edit mode loads one. ThemCommand copies it into
        /// the reminder's TimeBefore.
        /// </summary>
        public TimeSpan ThoiGianThongBao
        {
            get { return _thoigianthongbao; }
            set { SetProperty(ref _thoigianthongbao, value); }
        }
        #endregion
        #region Nhắc việc   
        /// <summary>
        /// hàm dùng cho việc thêm mới nhắc việc ở màn hình Thêm mới nhắc việc
        /// </summary>
        public Command ThemCommand => new Command(async () =>
        {
            // A second tap while a save is running returns here. Every exit path below resets
            // IsBusy, including the early returns and the catch block.
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                // nếu ngày kết thúc nhỏ hơn ngày bắt đầu thì hiện thông báo
                if (NgayKetThuc + GioKetThuc < NgayBatDau + GioBatDau)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Ngày/giờ kết thúc không được nhỏ hơn ngày/giờ bắt đầu", "Đóng"); ;
                    IsBusy = false;
                    return;
                }
                _common.ShowLoading("Đang tải dữ liệu");
                _event.Start = NgayBatDau + GioBatDau;
                // On iOS the end is built from the start date plus the end time, so a range from
                // the 1st 09:00 to the 3rd 10:00 becomes the 1st 09:00–10:00. Other platforms use
                // the full end date. NgayKetThuc is still passed on its own to
                // SetRecurringCalendar.
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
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
                _reminders.Method = CalendarReminderMethod.Display;
                // The fixed prefix plus the user ID gives each user a separate calendar.
                // OnNavigationAsync looks the calendar up by this same string.
                _calendar.Name = "Dashboard_TALLERIA_" + App._appSetting.UserID.ToString();
                // The title is checked after the loading indicator is shown, so this branch has to
                // hide the indicator again before alerting.
                if (string.IsNullOrEmpty(_event.Name))
                {
                    _common.HideLoading();
                    _common.Alert("Thông báo", "Chưa nhập tiêu đề nhắc việc", "đóng");
                    IsBusy = false;
                    return;
                }
                var calendars = await CrossCalendars.Current.GetCalendarsAsync();
                // A null match leads add mode to create the calendar. Edit mode passes the match
                // on unchanged.
                var checkca = calendars.Where(ca => ca.Name == _calendar.Name).FirstOrDefault();
                if (_isUpdate)
                {
                    if (_keyNhacViec == true)
                    {
                        // The server update uses the ID of the item passed in during edit load.
                        // Both moments are sent as strings in the "yyyy/MM/dd HH:mm:ss" format.
                        await lichCongTacDb.CongViecTrongDiemUpd(_congViecTrongDiem.ID.ToString(), TieuDeNV, NoiDungNV, null, (NgayBatDau + GioBatDau).ToString("yyyy/MM/dd HH:mm:ss"), (NgayKetThuc + GioKetThuc).ToString("yyyy/MM/dd HH:mm:ss"));
                    }
                    // Index 0 of the loaded event's reminders is replaced with _reminders, so the
                    // new lead time takes the place of the old one.
                    _event.Reminders.Remove(_event.Reminders[0]);
                    _event.Reminders.Add(_reminders);
                    // The old event is deleted through the platform dependency first. Only when
                    // that reports true is the event added again and recurrence reapplied.
                    // Otherwise the retry alert shows and the page stays open.
                    var result = await App._dependency.RecurringEvents()?.DeleteEvent(_event);
                    // Blocks the calling thread for 1500 ms between the delete and the check of
                    // its result.
                    Thread.Sleep(1500);
                    if (result == true)
                    {
                        await CrossCalendars.Current.AddOrUpdateEventAsync(checkca, _event);
                        // _loailaplai holds "Daily", "Monthly" or "Yearly", taken from the
                        // recurrence message or from edit load. Null or empty means the event gets
                        // no recurrence.
                        if (!string.IsNullOrEmpty(_loailaplai))
                        {
                            await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                        }
                        _common.HideLoading();
                        await NavigationService.NavigateBackAsync();
                    }
                    else
                    {
                        _common.HideLoading();
                        _common.Alert("Thông Báo", "Vui lòng thử lại", "Đóng");
                    }
                }
                else
                {
                    var ngaybatdaunu = NgayBatDau + GioBatDau;
                    var ngayketthucnu = NgayKetThuc + GioKetThuc;
                    if (_keyNhacViec == true)
                    {      
                        // The value returned by the server insert is stored in the event's
                        // Location. Edit mode later matches device events to server items by ID
                        // through that same field.
                        var check = await lichCongTacDb.ThemMoi_ListNhacNho_Ins(App._appSetting.DonViID.ToString(), TieuDeNV, NoiDungNV, null, ngaybatdaunu.ToString("yyyy/MM/dd HH:mm:ss"), ngayketthucnu.ToString("yyyy/MM/dd HH:mm:ss"));
                        _event.Location = check.ToString();
                    }
                    // When the user calendar exists the event is added straight away. "ReloadNV"
                    // with payload "true" is sent after navigating back so listeners refresh; the
                    // edit path sends no such message.
                    if (checkca != null)
                    {
                        _event.Reminders.Add(_reminders);
                        await CrossCalendars.Current.AddOrUpdateEventAsync(checkca, _event);
                        if (!string.IsNullOrEmpty(_loailaplai))
                        {
                            await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                        }
                        _common.HideLoading();
                        await NavigationService.NavigateBackAsync();
                        MessagingCenter.Send("true", "ReloadNV");
                    }
                    else
                    {

                        _event.Reminders.Add(_reminders);

                        // When the calendar is missing it is created, then looked up again by name
                        // to get the saved instance before the event is added. If it still cannot
                        // be found, the retry alert shows.
                        await CrossCalendars.Current.AddOrUpdateCalendarAsync(_calendar);
                        var ca = (await CrossCalendars.Current.GetCalendarsAsync()).Where(c => c.Name == _calendar.Name).FirstOrDefault();
                        if (ca != null)
                        {
                            await CrossCalendars.Current.AddOrUpdateEventAsync(ca, _event);
                            if (!string.IsNullOrEmpty(_loailaplai))
                            {
                                await App._dependency.RecurringEvents()?.SetRecurringCalendar(_loailaplai, _event, NgayKetThuc);
                            }
                            _common.HideLoading();
                            await NavigationService.NavigateBackAsync();
                            MessagingCenter.Send("true", "ReloadNV");
                        }
                        else
                        {
                            _common.HideLoading();
                            _common.Alert("Thông báo", "Vui lòng thử lại sau", "Đóng");
                        }
                    }
                }
                // Every path that reaches here has finished. The early returns above reset IsBusy
                // on their own.
                IsBusy = false;
            }
            catch (Exception)
            {
                // On any exception the indicator is hidden, a generic retry alert shows, and
                // IsBusy is released so the button works again.
                _common.HideLoading();
                _common.Alert("Thông báo", "Vui lòng thử lại sau", "Đóng");
                IsBusy = false;
            }
        });

        #endregion
        /// <summary>
        /// nhấn nút trở lại ở màn hình Thêm mới nhắc việc
        /// </summary>
        public Command ClosePage => new Command(async () =>
        {
            // Uses the same IsBusy guard as ThemCommand, so the page cannot navigate back while a
            // save is running.
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateBackAsync();
            IsBusy = false;
            return;
        });
        public Modal_ThemNhacViecViewModel(INavigationService navigationService, IHttpService httpService, ICommon common) : base(navigationService)
        {
            try
            {
                _common = common;
                lichCongTacDb = new LichCongTacDb(httpService);
                _calendar = new Calendar();
                _event = new CalendarEvent();
                _reminders = new CalendarEventReminder();
                _event.Reminders = new ObservableCollection<CalendarEventReminder>();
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

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            base.OnNavigationAsync(parameters, navigationType);
            try
            {
                if (parameters.ContainsKey("KeyThemNhacViec"))
                {
                    // This is only ever set to true here and is never reset on a later navigation.
                    _keyNhacViec = true;
                }
                // Edit mode runs only when "EventObj" is present and "EditEvent" equals "Edit".
                // With EventObj and any other EditEvent value nothing is loaded. Without EventObj,
                // add-mode setup runs.
                if (parameters.ContainsKey("EventObj"))
                {
                if (parameters["EditEvent"].ToString() == "Edit")
                {
                    var calendars = (await CrossCalendars.Current.GetCalendarsAsync()).Where(ca => ca.Name == "Dashboard_TALLERIA_" + App._appSetting.UserID.ToString()).FirstOrDefault();
                    _congViecTrongDiem = (CongViecTrongDiem)parameters["EventObj"];
                    // The fallback event is built from the passed item. It carries the item ID in
                    // Location and a single Display reminder whose TimeBefore is left at its
                    // default of zero.
                    var _event_tam = new CalendarEvent();
                    var _reminders_tam = new CalendarEventReminder
                    {
                        Method = CalendarReminderMethod.Display
                    };
                    _event_tam.Start = _congViecTrongDiem.NgayNhacNho;
                    _event_tam.End = _congViecTrongDiem.NgayKetThuc;
                    _event_tam.Description = _congViecTrongDiem.NoiDung;
                    _event_tam.Name = _congViecTrongDiem.TieuDe;
                    _event_tam.Location = _congViecTrongDiem.ID.ToString();
                    _event_tam.Reminders = new System.Collections.Generic.List<CalendarEventReminder>();
                    _event_tam.Reminders.Add(_reminders_tam);
                    // Searches device events from today's midnight to the last tick before the
                    // 30th day after it, a 30-day window. An item outside that window, or with no
                    // Location match, uses the fallback event.
                    var events = calendars == null ? null : await CrossCalendars.Current.GetEventsAsync(calendars, DateTime.Now.Date, DateTime.Now.Date.AddDays(30).AddTicks(-1));
                    CalendarEvent _event_ = null;
                    if(events != null && events.Count> 0)
                    {
                        _event_ = events.Where(x => x.Location == _event_tam.Location).FirstOrDefault();

                    }
                    if (_event_ == null || (events != null && events.Count < 0))
                    {
                        _event_ = _event_tam;
                    }
                    // The order matters. Setting GioBatDau moves GioKetThuc, so GioKetThuc must be
                    // set afterwards to keep the loaded end time. NgayKetThuc is set while
                    // _isUpdate is still false, so IsEnableHN is computed here and then forced
                    // true below.
                    NgayBatDau = _event_.Start.Date;
                    GioBatDau = _event_.Start.TimeOfDay;
                    NgayKetThuc = _event_.End.Date;
                    GioKetThuc = _event_.End.TimeOfDay;
                    NoiDungNV = _event_.Description;
                    TieuDeNV = _event_.Name;
                    Title = "Sửa nhắc việc";
                    ButtomText = "Đồng ý";

                    if (_event_.Reminders?.Count > 0)
                    {
                        // ThoiGianThongBao takes the stored lead time of the first reminder.
                        // The picker match below compares against that value.
                        ThoiGianThongBao = _event_.Reminders.FirstOrDefault().TimeBefore;
                        foreach (var item in SourcePiker)
                        {
                            if (item.Time == _event_.Reminders.FirstOrDefault().TimeBefore)
                                ItemPiker = item;
                        }
                    }
                    // Only the first ";"-separated token of the stored recurrence is compared,
                    // ignoring case, against the picker Values. For example "DAILY" selects the
                    // "Daily" entry and sets _loailaplai to "Daily".
                    var ShowRecurring = App._dependency.RecurringEvents()?.GetRecurring(_event_)?.Split(new string[] { ";" }, StringSplitOptions.None);
                    if (ShowRecurring != null)
                    {
                        foreach (var item in SourceRecurring)
                        {
                            if (ShowRecurring[0].ToLower() == item.Value.ToLower())
                            {
                                ItemRecurring = item;
                                _loailaplai = item.Value;
                            }
                        }
                    }
                    // The loaded event replaces _event, so ThemCommand deletes and re-adds this
                    // same object and keeps its Location.
                    _event = _event_;
                    _isUpdate = true;
                    IsEnableHN = true;
                    return;
                }
                }
                else
                {
                // In add mode the end date starts equal to the start date. Because it is not
                // strictly later, IsEnableHN becomes false.
                NgayKetThuc = NgayBatDau;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Fills seven options with IDs 1 to 7 and lead times of 0, 5, 10, 15 and 30 minutes, 1
        /// hour and 1 day. Edit mode matches Time against a reminder's TimeBefore.
        /// </summary>
        private void ThemPikerItem()
        {
            SourcePiker = new ObservableCollection<PikerReminder>();
            SourcePiker.Add(new PikerReminder()
            {
                ID = 1,
                DisplayName = "Đúng giờ",
                Time = TimeSpan.FromMinutes(0),
                Loai = "phút"
            });
            SourcePiker.Add(new PikerReminder()
            {
                ID = 2,
                DisplayName = "Trước 5 phút",
                Time = TimeSpan.FromMinutes(5),
                Loai = "phút"
            });
            SourcePiker.Add(new PikerReminder()
            {
                ID = 3,
                DisplayName = "Trước 10 phút",
                Time = TimeSpan.FromMinutes(10),
                Loai = "phút"
            });
            SourcePiker.Add(new PikerReminder()
            {
                ID = 4,
                DisplayName = "Trước 15 phút",
                Time = TimeSpan.FromMinutes(15),
                Loai = "phút"
            });
            SourcePiker.Add(new PikerReminder()
            {
                ID = 5,
                DisplayName = "Trước 30 phút",
                Time = TimeSpan.FromMinutes(30),
                Loai = "phút"
            });
            SourcePiker.Add(new PikerReminder()
            {
                ID = 6,
                DisplayName = "Trước 1 giờ",
                Time = TimeSpan.FromHours(1),
                Loai = "giờ"
            });
            SourcePiker.Add(new PikerReminder()
            {
                ID = 7,
                DisplayName = "Trước 1 ngày",
                Time = TimeSpan.FromDays(1),
                Loai = "ngày"
            });
        }
        /// <summary>
        /// Fills three recurrence options. Their Value strings are what SetRecurringCalendar
        /// receives and what edit mode compares against.
        /// </summary>
        private void ThemRecurringItem()
        {

            SourceRecurring = new ObservableCollection<PikerRecurring>();
            SourceRecurring.Add(new PikerRecurring()
            {
                ID = 1,
                DisplayName = "Hàng ngày",
                Value = "Daily"
            });
            SourceRecurring.Add(new PikerRecurring()
            {
                ID = 2,
                DisplayName = "Hàng tháng",
                Value = "Monthly"
            });
            SourceRecurring.Add(new PikerRecurring()
            {
                ID = 3,
                DisplayName = "Hàng năm",
                Value = "Yearly"
            });
        }
        private string _loailaplai;
        /// <summary>
        /// Subscribes this instance to object payloads under two keys. "ThoiGianNhacNho" expects a
        /// PikerReminder and "Recurring" expects a PikerRecurring. Any other payload makes the cast
        /// yield null, the empty catch swallows the resulting exception, and the previous value
        /// stays.
        /// </summary>
        private void GetLoaiThongBao()
        {
            try
            {
                MessagingCenter.Subscribe<Object>(this, "ThoiGianNhacNho", (loai) =>
                {
                    try
                    {
                        var result = loai as PikerReminder;
                        ThoiGianThongBao = result.Time;
                    }
                    catch (Exception)
                    {
                    }
                });
                MessagingCenter.Subscribe<Object>(this, "Recurring", (loai) =>
                {
                    try
                    {
                        var result = loai as PikerRecurring;
                        _loailaplai = result.Value;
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
        #region UnSubscribe
        /// <summary>
        /// Removes both subscriptions using the same keys and sender type as GetLoaiThongBao, so
        /// the handlers stop updating this instance.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<Object>(this, "ThoiGianNhacNho");
            MessagingCenter.Unsubscribe<Object>(this, "Recurring");

        }
        #endregion
        #region Khai báo
        private readonly ICommon _common;

        /// <summary>
        /// Set true only by edit load. It switches ThemCommand to the delete-and-re-add path and
        /// stops NgayKetThuc from driving IsEnableHN.
        /// </summary>
        private bool _isUpdate;
        private AppDashBoard.DataGetOnService.LichCongTacDb lichCongTacDb;
        /// <summary>
        /// Set only in edit mode. Its ID is what the server update call sends.
        /// </summary>
        private CongViecTrongDiem _congViecTrongDiem;
        #endregion


    }


}
