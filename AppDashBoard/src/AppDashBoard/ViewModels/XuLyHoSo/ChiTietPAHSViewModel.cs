using AppDashBoard.ViewModels.Modal;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using AppDashBoard.Models;
using AppDashBoard.DataGetOnService;
using System.Linq;
using System.Collections.ObjectModel;

namespace AppDashBoard.ViewModels.XuLyHoSo
{
    /// <summary>
    /// Detail of one complaint file, opened with its ID. From here the user can follow the file,
    /// process it, forward it, mark it as spam or view its media.
    /// </summary>
    public class ChiTietPAHSViewModel : ViewModelBase
    {
        #region Params
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string ISXULY_PARAM = "IsXuLy";
        #endregion
        private ViPhamDetail _chitietVP;
        private bool _isXuLy;
        private bool _isQuanTam;
        private string viPhamID;

        public ViPhamDetail ChitietVP
        {
            get => _chitietVP;
            set => SetProperty(ref _chitietVP, value);
        }

        public bool IsXuLy
        {
            get => _isXuLy;
            // Raises change notification under the name of the navigation key constant
            // ISXULY_PARAM rather than the property name.
            set => SetProperty(ref _isXuLy, value, ISXULY_PARAM);
        }
        public bool IsQuanTam
        {
            get => _isQuanTam;
            set => SetProperty(ref _isQuanTam, value);
        }

        public Command QuanTamCommnand
        {
            get
            {
                return new Command<ViPhamDetail>(async item =>
                {
                    if (IsBusy) return;

                    IsBusy = true;

                    ObservableCollection<QuanTamTraVe> Result = await PhanAnhVPTTDb.HoSoQuanTam(viPhamID, App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                    if (Result != null)
                    {
                        // Takes the follow state from the first returned row; an empty answer (a
                        // failed request) keeps the state shown.
                        IsQuanTam = Result.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                    }
                    IsBusy = false;
                });
            }
        }

        public Command XuLyPAHSCommand
        {
            get
            {
                return new Command<string>(async item =>
                {
                    // "1" opens processing and "2" opens forwarding. Any other value asks for
                    // confirmation and marks the file as spam.
                    if (item == "1")
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("PhanAnhHoSoID", ChitietVP.phanAnhHoSoID);
                        parameters.Add("TinhTrangID", ChitietVP.TinhTrangID);
                        await NavigationService.NavigateToAsync<XuLyPAHSViewModel>(parameters);

                    }
                    else if (item == "2")
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("PhanAnhHoSoID", ChitietVP.phanAnhHoSoID);
                        parameters.Add("TinhTrangID", ChitietVP.TinhTrangID);
                        await NavigationService.NavigateToAsync<ChuyenPAHSViewModel>(parameters);
                    }
                    else
                    {
                        if (await Application.Current.MainPage.DisplayAlert("Thông Báo", "Bạn có muốn đưa tin này vào mục Tin Rác ?", "Có", "Không"))
                        {
                            App._common.ShowLoading("Đang xử lý");
                            // The final true is passed to SendTinRac. On success the screen
                            // closes, since the file has left the normal lists.
                            var ok = await PhanAnhVPTTDb.SendTinRac(ChitietVP.phanAnhHoSoID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.UserName, App._appSetting.FullName, true);
                            App._common.HideLoading();
                            if (ok)
                            {
                                App._common.Toast("Đã chuyển vào tin rác");
                                await NavigationService.NavigateBackAsync();
                            }

                        }
                    }
                });
            }
        }
        public Command XemMediaTapped
        {
            get
            {
                return new Command<object>(async url =>
                {

                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        IsBusy = true;

                        NavigationParameters parameters = new NavigationParameters();

                        // Reads the "Vitri" and "Url" members from the bound object. Vitri becomes
                        // the starting index in the viewer.
                        int? vitri = (int?)App._common.GetValObjDy(url, "Vitri");
                        string path_url = (string)App._common.GetValObjDy(url, "Url");

                        List<string> ImgURL = new List<string>();
                        // Empty slots are skipped, so the position is shifted when an earlier URL
                        // is missing. For example, with only URL1 and URL3 present, the third
                        // image sits at index 1.
                        if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                            ImgURL.Add(ChitietVP?.URL1);
                        if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                            ImgURL.Add(ChitietVP?.URL2);
                        if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                            ImgURL.Add(ChitietVP?.URL3);


                        parameters.Add("ImgURL", ImgURL);
                        parameters.Add("Loai", "Link");
                        parameters.Add("Pos", vitri);
                        await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(parameters);
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }
        public Command XemTapTinTapped
        {
            get
            {
                return new Command<string>(async url =>
                {

                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        IsBusy = true;

                        NavigationParameters parameters = new NavigationParameters();

                        List<string> ImgURL = new List<string>();

                        if (!string.IsNullOrEmpty(url))
                        {
                            // File paths arrive joined by '@'. Empty segments from leading,
                            // trailing or doubled separators are dropped.
                            foreach (var item in url.Split('@'))
                            {
                                if (!string.IsNullOrEmpty(item))
                                {
                                    ImgURL.Add("http://reports.example/app/website/" + item);
                                }
                            }
                        }

                        parameters.Add("ImgURL", ImgURL);
                        parameters.Add("Pos", 0);
                        await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(parameters);
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }


        public ChiTietPAHSViewModel(INavigationService navigationService)
       : base(navigationService)
        {

        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without a ViPhamID parameter nothing loads and ChitietVP stays null. IsXuLy is read
            // only when an ID is present.
            if (parameters.ContainsKey(VIPHAMID_PARAM))
            {
                viPhamID = parameters[VIPHAMID_PARAM].ToString();
                GetChiTietVP(viPhamID);
                if (parameters.ContainsKey(ISXULY_PARAM))
                {
                    // The cast throws if IsXuLy was passed as anything other than a bool.
                    IsXuLy = (bool)parameters[ISXULY_PARAM];
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                ViPhamDetail Result = await PhanAnhVPTTDb.PhanAnhHoSo_Detail(viphamID);
                if(Result != null)
                {
                    IsQuanTam = Result.QuanTam;
                    // The site prefix is added once, when the detail loads. XemMediaTapped reuses
                    // these full URLs unchanged.
                    if (!String.IsNullOrEmpty(Result.URL1))
                    {
                        Result.URL1 = "http://reports.example/app/website/" + Result.URL1;
                    }

                    if (!String.IsNullOrEmpty(Result.URL2))
                    {
                        Result.URL2 = "http://reports.example/app/website/" + Result.URL2;
                    }

                    if (!String.IsNullOrEmpty(Result.URL3))
                    {
                        Result.URL3 = "http://reports.example/app/website/" + Result.URL3;
                    }
                }
                
                // A null result is still assigned, which clears any detail shown from an earlier
                // load.
                ChitietVP = Result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;

                    IsBusy = true;

                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
    }
}
