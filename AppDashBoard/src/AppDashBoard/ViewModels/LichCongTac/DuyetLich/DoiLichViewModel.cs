/*
 * Reschedules one work schedule to a new date and time, with a required reason and an optional
 * location. The schedule ID arrives through the "LichCongTacID" navigation parameter, and the
 * constructor starts loading the location list. GoSave checks that a reason was entered, combines
 * the date from NgayGio with the time from Gio, and calls DoiLich. On a non-negative result it
 * broadcasts "reloadDanhSachDuyetLich" so the approval list rebuilds itself, then navigates back.
 */
using Acr.UserDialogs;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.LichCongTac;
using AppDashBoard.Services.Http;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.LichCongTac.DuyetLich
{
    class DoiLichViewModel : ViewModelBase
    {
        LichCongTacDb lichCongTacDb;
        private string _NoiDungVV;
        public string NoiDungVV
        {
            get { return _NoiDungVV; }
            set { SetProperty(ref _NoiDungVV, value, "NoiDungVV"); }
        }

        /// <summary>
        /// Holds only the date part; the constructor sets it to today at midnight, and Gio supplies
        /// the time of day when saving.
        /// </summary>
        private DateTime _NgayGio;
        public DateTime NgayGio
        {
            get { return _NgayGio; }
            set { SetProperty(ref _NgayGio, value, "NgayGio"); }
        }

        private TimeSpan _Gio;
        public TimeSpan Gio
        {
            get { return _Gio; }
            set { SetProperty(ref _Gio, value, "Gio"); }
        }

        /// <summary>
        /// Set only in OnNavigationAsync; it stays null if the caller did not pass "LichCongTacID".
        /// </summary>
        private string _lichCongTacID;

        ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> _lstDiaDiem;
        public ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> LstDiaDiem
        {
            get { return _lstDiaDiem; }
            set { SetProperty(ref _lstDiaDiem, value, "LstDiaDiem"); }
        }

        ThanhPhanThamDu_DiaDiem_Model _lstDiaDiem_item;
        /// <summary>
        /// The selected location is optional; when nothing is selected, the save call passes null
        /// for both its code and its name.
        /// </summary>
        public ThanhPhanThamDu_DiaDiem_Model LstDiaDiem_item
        {
            get { return _lstDiaDiem_item; }
            set { SetProperty(ref _lstDiaDiem_item, value, "LstDiaDiem_item"); }
        }


        public Command GoSave
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    try
                    {
                        if (string.IsNullOrEmpty(NoiDungVV))
                        {
                            App._common.Toast("Vui lòng nhập lý do.", 2000, 1, "style", "background");
                            // This early return skips the IsBusy reset at the end of the command,
                            // so the flag is cleared here.
                            IsBusy = false;
                            return;
                        }

                        // If an exception is thrown after this point, the catch block hides
                        // the loading mask and shows a message.
                        App._common.ShowLoading("", MaskType.None);

                        // Adds the date and the time, for example midnight of the chosen day plus
                        // 14:30 gives that day at 14:30, and formats the result as "yyyy/MM/dd
                        // HH:mm", which drops seconds.
                        var data = await lichCongTacDb.DoiLich(_lichCongTacID, (NgayGio + Gio).ToString("yyyy/MM/dd HH:mm"), NoiDungVV, LstDiaDiem_item?.Ma, LstDiaDiem_item?.Ten);
                        // Only a negative result is treated as failure, so zero counts as success
                        // here, unlike the list screen's greater-than-zero check.
                        if (data < 0)
                        {
                            App._common.Toast("Lỗi đường truyền..!.", 2000, 1, "style", "background");
                        }
                        else
                        {
                            // The sender argument is a string so that it matches the
                            // Subscribe<string> handler in DanhSachSachDuyetLichViewModel.
                            MessagingCenter.Send("", "reloadDanhSachDuyetLich");
                            await NavigationService.NavigateBackAsync();
                        }

                        App._common.HideLoading();
                    }
                    catch (Exception)
                    {
                        App._common.HideLoading();
                        App._common.Toast("Lỗi đường truyền..!.", 2000, 1, "style", "background");
                        Debugger.Break();
                    }

                    IsBusy = false;
                });
            }
        }

        public DoiLichViewModel(INavigationService navigationService, IHttpService httpService) : base(navigationService)
        {
            lichCongTacDb = new LichCongTacDb(httpService);
            NgayGio = DateTime.Now.Date;
            // Starts with the current time of day, including seconds, which the save format later
            // discards.
            Gio = DateTime.Now.TimeOfDay;
            // Not awaited, so the location list can arrive after the page is shown; LstDiaDiem
            // stays null if the service returns nothing or throws.
            getDanhSachDiaDiem();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("LichCongTacID"))
            {
                _lichCongTacID = parameters["LichCongTacID"]?.ToString();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        async void getDanhSachDiaDiem()
        {
            try
            {
                var data = await lichCongTacDb.Get_ListDiaDiem();
                if (data?.Count > 0)
                {
                    LstDiaDiem = new ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>(data);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
    }
}
