/*
 * Forwards one record, identified by the "PhanAnhHoSoID" navigation parameter, to another unit the
 * user picks, with a written message. On navigation the record id is stored and the unit list is
 * loaded without waiting into DmPhuongs. SelectPhuong stores the tapped unit. ChuyenCommnand
 * checks that a unit and a message were given, calls PhanAnhVPTTDb.ChuyenPAHS, sends a push
 * notification to the device tokens it returns, and navigates back with "loadPage" so the list
 * page reloads. IsBusy keeps a second tap from starting another send while one is running.
 */
using Acr.UserDialogs;
using System.Threading.Tasks;
using Xamarin.Forms;
using System;
using NugetNavigation;
using System.Collections.ObjectModel;
using System.Linq;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using System.Collections.Generic;
using AppDashBoard.Services.Firebase;

namespace AppDashBoard.ViewModels.XuLyHoSo
{
    public class ChuyenPAHSViewModel : ViewModelBase
    {
        private ObservableCollection<ListDonVi> _dmPhuongs;
        private ListDonVi _phuongItem;
        private string _noiDungChuyen;
        private ICommon _common;
        private readonly IFirebaseService firebaseService;
        /// <summary>
        /// Set only from the navigation parameter; if the key is absent it stays null and is passed
        /// to ChuyenPAHS and the notification as null.
        /// </summary>
        private string _pahsId;
        public ObservableCollection<ListDonVi> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }

        public ListDonVi PhuongItem
        {
            get { return _phuongItem; }
            set { SetProperty(ref _phuongItem, value); }
        }

        public string NoiDungChuyen
        {
            get { return _noiDungChuyen; }
            set { SetProperty(ref _noiDungChuyen, value); }
        }

        public ChuyenPAHSViewModel(INavigationService navigationService,
            ICommon common,
            IFirebaseService firebaseService) : base(navigationService)
        {
            _common = common;
            this.firebaseService = firebaseService;
        }

        public Command SelectPhuong {
            get {
                // A new command object is built on every read of the property; a null item is
                // ignored, so the last chosen unit is kept.
                return new Command<ListDonVi>((ListDonVi item) => {
                    if (item == null)
                    {
                        return;
                    }
                    PhuongItem = item;
                });
            }
        }

        public Command ChuyenCommnand
        {
            get
            {
                return new Command(async() =>
                {
                    // IsBusy is reset after the try/catch, so it clears on success, on a
                    // validation alert and after a swallowed exception alike.
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    try
                    {
                        _common.ShowLoading("Đang xử lý");
                        // The unit is checked before the message; the message is only checked for
                        // null, so an empty string passes and is sent.
                        if (PhuongItem==null)
                        {
                            await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa chọn đơn vị chuyển", "Đóng");
                        }
                        else if (NoiDungChuyen==null)
                        {
                            await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                        }
                        else
                        {
                            // The result rows hold the device tokens of the recipients; the
                            // arguments are the record id, the current user's name, full name and
                            // unit id, the target unit id and the message.
                            List<App_PAHS_Chuyen_Result> rs = await PhanAnhVPTTDb.ChuyenPAHS(_pahsId, App._appSetting.UserName, App._appSetting.FullName,App._appSetting.DonViID.ToString(),             PhuongItem.ID.ToString(),NoiDungChuyen);
                            // A null result and an empty list are both reported as a failed send.
                            if (rs?.Count > 0)
                            {
                                List<string> LsTokem = new List<string>();
                                LsTokem.AddRange(rs.Select(x => x.Token));
                                await firebaseService.PushNotifiAsync(LsTokem, "Chuyển phản ánh hồ sơ!", $"Có 1 phản ánh hồ sơ được chuyển đến.", _pahsId, "PAHS");
                                // Loading is hidden before each alert so the dialog is not
                                // covered; the validation alerts above are shown while loading is
                                // still up, and the call below hides it for those paths.
                                _common.HideLoading();
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                                var navigationParams = new NavigationParameters();
                                // The list page reloads its rows and due counts on back navigation
                                // only when this key is present.
                                navigationParams.Add("loadPage", true);
                                await NavigationService.NavigateBackAsync(navigationParams);
                            }
                            else
                            {
                                _common.HideLoading();
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Gửi thông tin không thành công", "Đóng");
                            }
                        }
                        _common.HideLoading();
                    }
                    catch (Exception)
                    {
                        _common.HideLoading();
                    }
                    IsBusy = false;
                });
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // GetPhuong is async void and is not awaited, so the unit list fills in after
            // navigation completes.
            GetPhuong();
            if (parameters.ContainsKey("PhanAnhHoSoID"))
            {
               _pahsId = parameters["PhanAnhHoSoID"].ToString();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async void GetPhuong()
        {
            try
            {
                var rs = await PhanAnhVPTTDb.GetDMPhuong_DonVi("1");
                if (rs != null)
                {
                    DmPhuongs = rs;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
    }
}
