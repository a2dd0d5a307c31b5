/*
 * Backs a violation detail screen. On navigation it loads one violation record by ID, prefixes its
 * stored media paths with the media host, and sets flags from the incoming parameters. The
 * commands then act on the loaded ChitietVP: they mark it followed, open its media or attached
 * files in a modal viewer, or route it to a processing screen or to junk or delete. Most commands
 * share IsBusy as a re-entry guard, and they need the record loaded before they have an ID to
 * send.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.XuLyViPham.QuyetDinh;
using AppDashBoard.ViewModels.XuLyViPham.XuLy;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.TraCuuVP
{
    public class ChiTietViPhamViewModel : ViewModelBase
    {
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string FROMPAGE_PARAM = "fromPage";
        public const string ISXULYLAI_PARAM = "IsXuLyLai";
        public const string ISHANHVIKHAC_PARAM = "IsHanhViKhac";
        /// <summary>
        /// Page-state flags set from navigation parameters or from the loaded record; they start
        /// false and nothing in this class resets them to false.
        /// </summary>
        bool _isQuyetDinh, _isBienBan, _isQuanTam,_isXuLyLai, _isHanhViKhac;
        ViPhamDetail _chitietVP;
        public bool IsQuyetDinh { get => _isQuyetDinh; set => SetProperty(ref _isQuyetDinh, value); }
        public bool IsBienBan { get => _isBienBan; set => SetProperty(ref _isBienBan, value); }
        public bool IsQuanTam { get => _isQuanTam; set => SetProperty(ref _isQuanTam, value); }
        public bool IsXuLyLai { get => _isXuLyLai; set => SetProperty(ref _isXuLyLai, value, ISXULYLAI_PARAM); }
        public bool IsHanhViKhac { get => _isHanhViKhac; set => SetProperty(ref _isHanhViKhac, value); }
        /// <summary>
        /// Each read of this expression-bodied property builds a new Command, so nothing is cached
        /// between bindings.
        /// </summary>
        public ICommand QuanTamCommnand => new Command(async () =>
        {
            // Skips the call while another command runs, and also before the record has loaded,
            // since its ID is needed.
            if (IsBusy || ChitietVP == null)
                return;
            IsBusy = true;
            try
            {
                var _result = await PhanAnhVPTTDb.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                if (_result != null)
                {
                    // Broadcasts the violation ID under "_itemViPham" so any subscriber can
                    // refresh that item.
                    MessagingCenter.Send(ChitietVP.ViPhamID.ToString(), "_itemViPham");
                    // Takes the flag from the first returned row. An empty result keeps the
                    // current value rather than clearing it.
                    IsQuanTam = _result.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            // Reached after both success and a caught exception, so the busy guard is released
            // either way.
            IsBusy = false;
        });
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });
        public ICommand XemMediaCommand => new Command<object>(async (url) =>
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var _data = new NavigationParameters();
                // The bound argument is read dynamically for its Vitri position and Url.
                int? _Vitri = (int?)App._common.GetValObjDy(url, "Vitri");
                string _Url = (string)App._common.GetValObjDy(url, "Url");
                //Cap nhat link file media
                List<string> _ListUrl = new List<string>();
                // Empty slots are skipped, so positions refer to the compacted list. With URL1 and
                // URL3 set and URL2 empty, Vitri 1 opens URL3. The entries are already
                // host-prefixed by GetChiTietVP.
                if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                {
                    _ListUrl.Add(ChitietVP?.URL1);
                }
                if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                {
                    _ListUrl.Add(ChitietVP?.URL2);
                }
                if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                {
                    _ListUrl.Add(ChitietVP?.URL3);
                }

                _data.Add("ImgURL", _ListUrl);
                _data.Add("Loai", "Link");
                _data.Add("Pos", _Vitri);

                await NavigationService.NavigateToAsync(typeof(Modal.Modal_ViewMediaViewModel), _data);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Resets the guard here too, because the success path's reset sits inside the try.
                IsBusy = false;
                Debugger.Break();
            }
        });
        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var _data = new NavigationParameters();
            List<string> _ListTep = new List<string>();
            if (!string.IsNullOrEmpty(tep))
            {
                // The argument is an '@'-separated list of relative paths. For "a.pdf@@b.jpg" the
                // split gives three items; the empty middle one is dropped, leaving two prefixed
                // links.
                string[] _urls = tep.Split('@');
                foreach (var item in _urls)
                {
                    if (!string.IsNullOrEmpty(item))
                        _ListTep.Add("http://media-host.example/website/" + item);
                }
            }
            _data.Add("ImgURL", _ListTep);
            _data.Add("Loai", "Link");
            // Attached files always open at the first entry.
            _data.Add("Pos", 0);
            await NavigationService.NavigateToAsync(typeof(Modal.Modal_ViewMediaViewModel), _data);
            IsBusy = false;
        });

        public ChiTietViPhamViewModel(INavigationService navigationService) : base(navigationService) { }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey(VIPHAMID_PARAM))
            {
                // GetChiTietVP is async void and is not awaited, so the flags below are set and
                // navigation finishes before the record arrives.
                GetChiTietVP(parameters[VIPHAMID_PARAM].ToString());
            }

            if (parameters.ContainsKey(ISXULYLAI_PARAM))
            {
                // A direct cast: the parameter must hold a boxed bool, and a string such as "true"
                // would throw InvalidCastException.
                IsXuLyLai = (bool)parameters[ISXULYLAI_PARAM];
            }

            if (parameters.ContainsKey(ISHANHVIKHAC_PARAM))
            {
                IsHanhViKhac = (bool)parameters[ISHANHVIKHAC_PARAM];
            }

            if (parameters.ContainsKey(FROMPAGE_PARAM))
            {
                string _page = parameters[FROMPAGE_PARAM].ToString();
                // Only "BB" and "QD" are recognised. Any other source page leaves both flags
                // unchanged.
                switch (_page)
                {
                    case "BB":
                        {
                            IsBienBan = true;
                            break;
                        }
                    case "QD":
                        {
                            IsQuyetDinh = true;
                            break;
                        }
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        public ViPhamDetail ChitietVP { get => _chitietVP; set => SetProperty(ref _chitietVP, value); }
        /// <summary>
        /// Fetches the record for the current user. A null service result leaves ChitietVP as an
        /// empty ViPhamDetail, while an empty list makes it null, so the null-checking commands
        /// treat it as not loaded.
        /// </summary>
        async void GetChiTietVP(string viphamID)
        {

            try
            {
                ViPhamDetail _model = new ViPhamDetail();
                var _result = await PhanAnhVPTTDb.ChiTietViPham(viphamID, App._appSetting.UserName);

                if (_result != null)
                {
                    // Only the first row is used, even if the service returns more than one.
                    _model = _result.FirstOrDefault();
                    if (_model != null)
                    {
                        // Prefixing happens once here, so later commands read full links straight
                        // from the model.
                        if (_model != null && !string.IsNullOrEmpty(_model.URL1))
                        {
                            _model.URL1 = "http://media-host.example/website/" + _model.URL1;
                        }
                        if (!string.IsNullOrEmpty(_model.URL2))
                        {
                            _model.URL2 = "http://media-host.example/website/" + _model.URL2;
                        }
                        if (!string.IsNullOrEmpty(_model.URL3))
                        {
                            _model.URL3 = "http://media-host.example/website/" + _model.URL3;
                        }
                        // Seeds the follow flag from the server so the follow command's result
                        // replaces a known value.
                        IsQuanTam = _model.QuanTam;
                    }
                }
                // Exceptions are only logged, leaving the previous ChitietVP in place.
                ChitietVP = _model;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Dispatches on a string code "1" to "8" from the view. Any other value does nothing. This
        /// command has no IsBusy guard, and every target screen receives the violation ID plus
        /// IsChiTiet = true.
        /// </summary>
        public Command GoXuLyCommnand => new Command<string>(async (xlparam) =>
        {
            NavigationParameters _parameters = new NavigationParameters();
            _parameters.Add(VIPHAMID_PARAM, ChitietVP?.ViPhamID?.ToString());
            _parameters.Add("IsChiTiet", true);
            if (xlparam == "1")
            {
                //1 lap bien ban
                await NavigationService.NavigateToAsync(typeof(LapBienBanViewModel), _parameters);
            }
            else if (xlparam == "2")
            {
                //2 xu ly tai cho
                await NavigationService.NavigateToAsync(typeof(XuLyTaiChoViewModel), _parameters);
            }
            else if (xlparam == "3")
            {
                //3 lap bien ban phan hoi
                await NavigationService.NavigateToAsync(typeof(LapBienBanPhanHoiViewModel), _parameters);
            }
            else if (xlparam == "4")
            {
                //4 lap bien ban chuyen
                _parameters.Add("ChuyenVP", "false");
                // Codes 4 and 8 open the same screen and differ only in ChuyenVP, "false" here and
                // "true" under code 8.
                _parameters.Add(VIPHAMID_PARAM, ChitietVP?.ViPhamID?.ToString());
                await NavigationService.NavigateToAsync(typeof(LapBienBanChuyenViewModel), _parameters);
            }
            else if (xlparam == "5")
            {
                //5 Chuyen tin rac
                var _result = await Application.Current.MainPage.DisplayAlert("Thông Báo", $"Bạn có muốn đưa tin này vào mục Tin Rác ?", "Có", "Không");
                // Junking needs the user's confirmation. Declining returns without calling the
                // service.
                if (_result)
                {
                    App._common.ShowLoading("Đang xử lý");
                    var _returnresult = await PhanAnhVPTTDb.SendTinRac(ChitietVP?.ViPhamID?.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.UserName, App._appSetting.FullName);
                    // On success the loading overlay is hidden before the toast, and the page
                    // navigates back because the record has left this list. On failure the overlay
                    // is only hidden, and the user stays on the page.
                    if (_returnresult)
                    {
                        App._common.HideLoading();
                        App._common.Toast("Đã chuyển vào tin rác", 3000);
                        await NavigationService.NavigateBackAsync();
                    }
                    else
                    {
                        App._common.HideLoading();
                    }
                }
            }
            else if (xlparam == "6")
            {
                //6 Quyet dinh xu ly
                await NavigationService.NavigateToAsync(typeof(LapQuyetDinhViewModel), _parameters);
            }
            else if (xlparam == "7")
            {
                //7 Xóa tin
                var _result = await Application.Current.MainPage.DisplayAlert("Thông Báo", $"Bạn có muốn xóa tin này không ?", "Có", "Không");
                if (_result)
                {
                    App._common.ShowLoading("Đang xử lý");
                    var _returnresult = await PhanAnhVPTTDb.XoaViPham(ChitietVP?.ViPhamID.ToString());
                    // Deletion counts as successful only when the service reports a positive
                    // count. Zero or a negative value keeps the user on the page.
                    if (_returnresult > 0)
                    {
                        App._common.HideLoading();
                        App._common.Toast("Đã xóa tin khỏi danh sách", 3000);
                        await NavigationService.NavigateBackAsync();
                    }
                    else
                    {
                        App._common.HideLoading();
                    }
                }
            }
            else if (xlparam == "8")
            {
                //8 Chuyen vi pham
                _parameters.Add("ChuyenVP", "true");
                _parameters.Add(VIPHAMID_PARAM, ChitietVP?.ViPhamID?.ToString());
                await NavigationService.NavigateToAsync(typeof(LapBienBanChuyenViewModel), _parameters);
            }
        });
        /// <summary>
        /// Unsubscribes this instance from "TepTinCT" messages before the base teardown runs.
        /// </summary>
        public override void Destroy()
        {
            //Unsubscribe Anout PageEvent
            MessagingCenter.Unsubscribe<string, string>(this, "TepTinCT");
            base.Destroy();
        }
    }
}
