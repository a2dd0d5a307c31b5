/*
 * Collects one personal schedule entry, made of a content text plus a start and an end that are
 * each split into a date and a time of day, and submits it through LichCongTacDb. The constructor
 * sets the range to the current time today through the same time tomorrow. Navigation parameters
 * "dateStart" and "dateEnd" can replace the two dates. GoSave adds each date to its time, formats
 * both as text and, when the service returns a non-negative result, navigates back to the main
 * tabbed page. Every command checks and sets the shared IsBusy flag, so a second tap while one
 * runs is ignored.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Services.Http;
using AppDashBoard.ViewModels.MenuLeft;
using Autofac;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.LichCongTac
{
    class DangKyLichCaNhanViewModel:ViewModelBase
    {
        /// <summary>
        /// Created once in the constructor from the injected IHttpService and used only by GoSave.
        /// </summary>
        private LichCongTacDb lichCongTacDb;

        private string _NoiDungVV;
        public string NoiDungVV
        {
            get
            {
                return _NoiDungVV;
            }
            set
            {
                SetProperty(ref _NoiDungVV, value);
            }
        }

        /// <summary>
        /// Holds the start date at midnight. GoSave adds Gio to it, so midnight plus 14:30 gives
        /// 14:30 on that day.
        /// </summary>
        private DateTime _NgayGio;
        public DateTime NgayGio
        {
            get
            {
                return _NgayGio;
            }
            set
            {
                SetProperty(ref _NgayGio, value);
            }
        }

        private TimeSpan _Gio;
        public TimeSpan Gio
        {
            get
            {
                return _Gio;
            }
            set
            {
                SetProperty(ref _Gio, value);
            }
        }
        private DateTime _NgayGio_end;
        public DateTime NgayGio_end
        {
            get
            {
                return _NgayGio_end;
            }
            set
            {
                SetProperty(ref _NgayGio_end, value);
            }
        }
        private TimeSpan _Gio_end;
        public TimeSpan Gio_end
        {
            get
            {
                return _Gio_end;
            }
            set
            {
                SetProperty(ref _Gio_end, value);
            }
        }

        /// <summary>
        /// A new Command is built on each get. IsBusy blocks a second navigation while the first is
        /// awaited.
        /// </summary>
        public Command GoPageCalendarView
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
                    await NavigationService.NavigateToAsync(typeof(CalendarMutiDateViewModel), PageMode.Remove);
                    IsBusy = false;
                });
            }
        }

        public Command GoDeleteDataSearch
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
                    try
                    {
                        // Resets the range to today's date through tomorrow's date. Gio
                        // and Gio_end are left unchanged.
                        if (NgayGio!=null)
                        {
                            NgayGio = DateTime.Now.Date;
                        }
                        if (NgayGio_end != null)
                        {
                            NgayGio_end = DateTime.Now.AddDays(1).Date;

                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Validates the content, posts the combined start and end, then either shows an error
        /// toast or returns to the main pages.
        /// </summary>
        public Command GoSave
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
                    try
                    {
                        if (string.IsNullOrEmpty(NoiDungVV))
                        {
                            App._common.Toast("Vui lòng nhập nội dung.", 2000, 1, "style", "background");
                            // IsBusy is cleared here because this early return skips the reset at
                            // the end of the command.
                            IsBusy = false;
                            return;
                        }
                        App._common.ShowLoading();
                        // "HH" is 24-hour and the month comes before the day, so 08:05 on a date
                        // becomes "08:05 MM/dd/yyyy" with that date's numbers. The end is not
                        // checked against the start.
                        long rs = await lichCongTacDb.DangKyLichCaNhan((NgayGio + Gio).ToString("HH:mm MM/dd/yyyy"), (NgayGio_end + Gio_end).ToString("HH:mm MM/dd/yyyy"), NoiDungVV);
                        // A negative result is treated as a transmission error. Any other value
                        // counts as success.
                        if (rs< 0)
                        {
                            App._common.Toast("Lỗi đường truyền..!.", 2000, 1, "style", "background");
                            // Lỗi
                        }
                        else
                        {
                            var NavParameters = new NavigationParameters();
                            NavParameters.Add("IsLoadData", true);
                            // Replaces the stack with the master-detail and main tabbed pages,
                            // passing IsLoadData = true.
                            await NavigationService.NavigateToAsync(new List<Type> { typeof(MasterDetailPageViewModel), typeof(MainTabbedPageViewModel) },NavParameters);
                            // Broadcasts "SetHome" with an empty-string sender to any
                            // MessagingCenter subscriber of that message.
                            MessagingCenter.Send("", "SetHome");
                            App._common.Toast("Đăng ký thành công..!.", 2000, 1, "style", "background");
                        }
                        // The loading overlay is hidden on both branches. The catch block hides it
                        // as well, so an exception does not leave it showing.
                        App._common.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        App._common.HideLoading();
                        App._common.Toast("Lỗi đường truyền..!.", 2000, 1, "style", "background");
                        System.Diagnostics.Debugger.Break();
                    }
                    IsBusy = false;
                });
            }
        }

        public DangKyLichCaNhanViewModel(INavigationService navigationService, IHttpService httpService) : base(navigationService)
        {
            lichCongTacDb = new LichCongTacDb(httpService);

            // Both times start at the current time of day and the end date is tomorrow, so the
            // default range is 24 hours.
            Gio = DateTime.Now.TimeOfDay;
            NgayGio = DateTime.Now.Date;
            Gio_end = DateTime.Now.TimeOfDay;
            NgayGio_end = DateTime.Now.AddDays(1).Date;
        }

        /// <summary>
        /// Only the dates are replaced. Gio and Gio_end keep their values, and any time part the
        /// parsed value carries is added to them in GoSave. DateTime.Parse uses the current culture
        /// and throws on text it cannot read.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("dateStart"))
            {
                NgayGio = DateTime.Parse(parameters["dateStart"].ToString());
            }
            if (parameters.ContainsKey("dateEnd"))
            {
                NgayGio_end = DateTime.Parse(parameters["dateEnd"].ToString());
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
    }
}
