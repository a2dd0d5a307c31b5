/*
 * A view model for a detail page that shows one ViPhamDetail record. Forward navigation passes a
 * "ViPhamID", which InItData loads through DashBoardMainDb. Each relative media path gets a fixed
 * base address, and the record and its QuanTam flag are published for binding. IsLoadingInit and
 * IsHaveData let the page switch between loading, data and empty states. The commands share the
 * base IsBusy flag, so only one runs at a time; two of them open Modal_ViewMediaViewModel with a
 * URL list, the "Link" type and a start position.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.Modal;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ViPhamTratTu
{
    class VPTT_DetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until a load returns a record; QuanTamCommnand and XemMediaCommand both
        /// depend on this.
        /// </summary>
        ViPhamDetail _chitiet_VPTT;
        public ViPhamDetail ChiTiet_VPTT
        {
            get { return _chitiet_VPTT; }
            set { SetProperty(ref _chitiet_VPTT, value); }
        }
        /// <summary>
        /// Starts from the loaded record's QuanTam and is then updated by QuanTamCommnand without
        /// replacing ChiTiet_VPTT.
        /// </summary>
        bool _isQuanTam;
        public bool IsQuanTam
        {
            get { return _isQuanTam; }
            set { SetProperty(ref _isQuanTam, value); }
        }

        public VPTT_DetailViewModel(INavigationService navigationService)
            : base(navigationService)
        {

        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only forward navigation loads data, so returning to this page keeps what is shown;
            // the cast expects "ViPhamID" to be a string.
            if (navigationType == NavigationType.Forward)
            {
                InItData((string)parameters["ViPhamID"]);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Because this is async void, OnNavigationAsync returns before loading ends and cannot
        /// observe errors, so every failure has to be caught here.
        /// </summary>
        async void InItData(string viPhamID)
        {
            try
            {
                IsLoadingInit = true;
                // Set to true while loading so the empty state does not appear before the result
                // arrives.
                IsHaveData = true;

                var jsonObj = await DashBoardMainDb.ThongKeViPhamTratTu_ChiTiet(viPhamID);

                if (jsonObj != null)
                {
                    // Only non-empty paths are prefixed; for example "a.jpg" becomes the base
                    // address followed by "a.jpg". Empty or null paths stay as they are, so the
                    // media list leaves them out.
                    if (!string.IsNullOrEmpty(jsonObj.URL1))
                    {
                        jsonObj.URL1 = "http://vptt.example/App/website/" + jsonObj.URL1;
                    }
                    if (!string.IsNullOrEmpty(jsonObj.URL2))
                    {
                        jsonObj.URL2 = "http://vptt.example/App/website/" + jsonObj.URL2;
                    }
                    if (!string.IsNullOrEmpty(jsonObj.URL3))
                    {
                        jsonObj.URL3 = "http://vptt.example/App/website/" + jsonObj.URL3;
                    }

                    IsQuanTam = jsonObj.QuanTam;
                    ChiTiet_VPTT = jsonObj;
                }

                // When the service returns null, ChiTiet_VPTT keeps any earlier record, and
                // IsHaveData follows that.
                IsHaveData = ChiTiet_VPTT != null ? true : false;

                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                IsHaveData = ChiTiet_VPTT != null;
                IsLoadingInit = false;
            }
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusy is shared by every command here, so a tap is ignored while another
                    // command is running.
                    if (IsBusy) return;

                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }

        public ICommand QuanTamCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;

                    // Without a loaded record there is no ViPhamID to send.
                    if (ChiTiet_VPTT == null) return;

                    IsBusy = true;
                    var getQuanTam = await DataGetOnService.PhanAnhVPTTDb.ViPhamQuanTam(ChiTiet_VPTT.ViPhamID.ToString(),
                        App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());

                    // Only the first returned item's IsQuanTam is used; a null or empty result
                    // leaves the flag unchanged.
                    if (getQuanTam != null && getQuanTam.Any())
                        IsQuanTam = getQuanTam.FirstOrDefault().IsQuanTam;

                    IsBusy = false;
                });
            }
        }

        public ICommand XemMediaCommand
        {
            get
            {
                return new Command<object>(async (url) =>
                {
                    try
                    {
                        if (IsBusy) return;

                        IsBusy = true;
                        var navParams = new NavigationParameters();

                        // The command parameter is read dynamically through GetValObjDy; "Vitri"
                        // may be null and is passed on as the start position.
                        var viTri = (int?)App._common.GetValObjDy(url, "Vitri");
                        var urlDy = (string)App._common.GetValObjDy(url, "Url");

                        // Keeps the URL1, URL2, URL3 order but skips empty entries, so the
                        // position points into this shorter list; with only URL2 and URL3 set,
                        // index 0 is URL2.
                        var lstObj = new List<string>();
                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL1))
                            lstObj.Add(ChiTiet_VPTT?.URL1);

                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL2))
                            lstObj.Add(ChiTiet_VPTT?.URL2);

                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL3))
                            lstObj.Add(ChiTiet_VPTT?.URL3);

                        navParams.Add("ImgURL", lstObj);
                        navParams.Add("Loai", "Link");
                        navParams.Add("Pos", viTri);

                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navParams);

                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;

                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }
        public ICommand XemTapTin
        {
            get
            {
                // tep holds '@'-separated relative paths; "a.jpg@@b.png" yields two prefixed URLs
                // because the empty part is skipped, and viewing always starts at position 0.
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy) return;

                    IsBusy = true;
                    var navParams = new NavigationParameters();
                    var lstStringURL = new List<string>();

                    if (!string.IsNullOrEmpty(tep))
                    {
                        foreach (var temp in tep.Split('@'))
                        {
                            if (!string.IsNullOrEmpty(temp))
                                lstStringURL.Add("http://vptt.example/App/website/" + temp);
                        }
                    }

                    navParams.Add("ImgURL", lstStringURL);
                    navParams.Add("Loai", "Link");
                    navParams.Add("Pos", 0);

                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navParams);

                    IsBusy = false;
                });
            }
        }
    }
}
