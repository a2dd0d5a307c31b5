/*
 * Backs a page that creates or edits a work-schedule entry and saves it through LichCongTacDb,
 * with a service call to add it or to update it. OnNavigationAsync picks the mode from the
 * incoming parameters: in add mode it loads the pick lists and stamps the current date and time,
 * in edit mode InitData loads the entry and preselects its venue, chairperson, schedule type,
 * attendees and attachments. Attendees are chosen on a separate page, and the Back navigation
 * turns the returned selection into a display string and a comma-joined code string, so _thanhphan
 * and _thanhphanngoai persist between page visits. Attachments are uploaded as soon as they are
 * picked, and GoSave sends the whole ListFileUpLoad as JSON together with the form fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.LichCongTac;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Http;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.FilePicker;
using Plugin.Media;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.LichCongTac.DuyetLich {
    /// <summary>
    /// Holds the form state for one schedule entry; which service call GoSave makes depends on
    /// isCheckThemMoi, set during the first navigation.
    /// </summary>
    internal class ThemSua_LichViewModel : ViewModelBase {
        private readonly LichCongTacDb lichCongTacDb;
        /// <summary>
        /// True only when the page was opened without a LichCongTacID; the default false makes
        /// GoSave update the entry identified by _LichID.
        /// </summary>
        private bool isCheckThemMoi;
        /// <summary>
        /// Comma-joined codes of the internal attendees, each followed by a comma, e.g. "A,B,";
        /// sent to the server on save and used to restore check marks.
        /// </summary>
        private string _thanhphan;
        /// <summary>
        /// Same format as _thanhphan, for the external attendees.
        /// </summary>
        private string _thanhphanngoai;
        /// <summary>
        /// Id of the entry being edited, taken from the LichCongTacID navigation parameter; unset
        /// in add mode.
        /// </summary>
        private string _LichID;
        /// <summary>
        /// Display text of the chosen internal attendees, names joined with ", " and ending in a
        /// trailing separator.
        /// </summary>
        public string TPTD_TrongCoQuan {
            get => _TPTD_TrongCoQuan;
            set => SetProperty(ref _TPTD_TrongCoQuan, value);
        }

        public string TPTD_NgoaiCoQuan {
            get => _TPTD_NgoaiCoQuan;
            set => SetProperty(ref _TPTD_NgoaiCoQuan, value);
        }

        public string NoiDungChuanBiVV {
            get => _NoiDungChuanBiVV;
            set => SetProperty(ref _NoiDungChuanBiVV, value);
        }

        public string NoiDungVV {
            get => _NoiDungVV;
            set => SetProperty(ref _NoiDungVV, value);
        }

        /// <summary>
        /// Date part of the meeting time; GoSave adds Gio to it, so it is expected to sit at
        /// midnight.
        /// </summary>
        public DateTime NgayGio {
            get => _NgayGio;
            set => SetProperty(ref _NgayGio, value);
        }

        /// <summary>
        /// Time of day added to NgayGio at save time.
        /// </summary>
        public TimeSpan Gio {
            get => _Gio;
            set => SetProperty(ref _Gio, value);
        }

        public Detail_LichCongTac Detail_lich {
            get => _Detail_lich;
            set => SetProperty(ref _Detail_lich, value);
        }

        public ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> LstThanhPhanThamDu_trong {
            get => _lstThanhPhanThamDu_trong;
            set => SetProperty(ref _lstThanhPhanThamDu_trong, value);
        }

        public ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> LstThanhPhanThamDu_Ngoai {
            get => _lstThanhPhanThamDu_ngoai;
            set => SetProperty(ref _lstThanhPhanThamDu_ngoai, value);
        }

        public ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> LstDiaDiem {
            get => _lstDiaDiem;
            set => SetProperty(ref _lstDiaDiem, value);
        }

        /// <summary>
        /// Selected venue; the constructor sets a blank object, and a lookup with no match during
        /// edit loading leaves it null.
        /// </summary>
        public ThanhPhanThamDu_DiaDiem_Model LstDiaDiem_item {
            get => _lstDiaDiem_item;
            set => SetProperty(ref _lstDiaDiem_item, value);
        }

        public ObservableCollection<NguoiChuTri_Model> LstNguoiChuTri {
            get => _lstNguoiChuTri;
            set => SetProperty(ref _lstNguoiChuTri, value);
        }

        public NguoiChuTri_Model LstNguoiChuTri_item {
            get => _lstNguoiChuTri_item;
            set => SetProperty(ref _lstNguoiChuTri_item, value);
        }

        public ObservableCollection<LichCua_Model> LstLichCua {
            get => _lstLichCua;
            set => SetProperty(ref _lstLichCua, value);
        }

        public LichCua_Model LstLichCua_item {
            get => _lstLichCua_item;
            set => SetProperty(ref _lstLichCua_item, value);
        }

        /// <summary>
        /// Each read of this property builds a new Command; the IsBusy check keeps a double tap
        /// from opening the picker twice.
        /// </summary>
        public Command GoDanhSachThamDuTrong =>
            new Command(async () => {

                if (IsBusy) {
                    return;
                }
                IsBusy = true;
                // Records which list was opened so the Back branch of OnNavigationAsync rebuilds
                // the internal strings rather than the external ones.
                isTrong_Ngoai = true;
                var parameters = new NavigationParameters();
                // The picker page receives the collection under the key "Model" and is expected to
                // send its selection back under the same key.
                parameters.Add("Model", LstThanhPhanThamDu_trong);
                await NavigationService.NavigateToAsync(typeof(Show_ThanhPhanThamDuViewModel), parameters);
                IsBusy = false;
            });

        public Command GoDanhSachThamDuNgoai =>
            new Command(async () => {

                if (IsBusy) {
                    return;
                }
                IsBusy = true;
                // False routes the returned selection into TPTD_NgoaiCoQuan and _thanhphanngoai.
                isTrong_Ngoai = false;
                var parameters = new NavigationParameters();
                parameters.Add("Model", LstThanhPhanThamDu_Ngoai);
                await NavigationService.NavigateToAsync(typeof(Show_ThanhPhanThamDuViewModel), parameters);
                IsBusy = false;
            });

        /// <summary>
        /// Clears the venue selection; a later save then passes only if NoiDungDiaDiemKhac holds
        /// text.
        /// </summary>
        public Command XoaDiaDiemItem =>
            new Command(() => {
                        LstDiaDiem_item = null;
                        });

        public string NoiDungDiaDiemKhac {
            get => _noiDungDiaDiemKhac;
            set => SetProperty(ref _noiDungDiaDiemKhac, value);
        }

        /// <summary>
        /// Saves the form: it validates the venue, builds the meeting time, calls the update or add
        /// service depending on isCheckThemMoi, and on a positive result notifies the list page and
        /// goes back.
        /// </summary>
        public Command GoSave =>
            new Command(async () => {
                if (IsBusy) {
                    return;
                }
                IsBusy = true;

                try {
                    // A place is required: either a venue selection or free text. The constructor
                    // sets a blank venue object, and one without a code counts as no selection.
                    if ((LstDiaDiem_item == null || string.IsNullOrEmpty(LstDiaDiem_item.Ma)) && string.IsNullOrWhiteSpace(NoiDungDiaDiemKhac)) {
                        App._common.Toast("Chưa nhập địa điểm", 1000, 1, "style", "background");
                        // Leaving here still runs the finally block, which resets IsBusy and hides
                        // the loading mask.
                        return;

                    }
                    App._common.ShowLoading("", MaskType.Black);
                    // Edit mode passes _LichID as an extra argument; apart from that, both calls
                    // take the same fields in the same order.
                    if (!isCheckThemMoi) {
                        // The meeting time is formatted to the minute, so a date at midnight plus
                        // a Gio of 14:30:45 is sent as that day at 14:30 and the seconds are
                        // dropped. Null-conditional reads send null for any pick list left
                        // unselected.
                        var CheckSuaLich = await lichCongTacDb.SuaLichCongTac(NoiDungVV, _thanhphan, (NgayGio + Gio).ToString("yyyy/MM/dd HH:mm"), LstDiaDiem_item?.Ma,
                                                                          LstDiaDiem_item?.Ten, LstNguoiChuTri_item?.HoTen, LstNguoiChuTri_item?.CanBoID.ToString(), LstLichCua_item?.LoaiLichID.ToString(), _thanhphanngoai, NoiDungChuanBiVV, _LichID, JsonConvert.SerializeObject(ListFileUpLoad), NoiDungDiaDiemKhac);
                        // A result greater than zero counts as success; zero or a negative value
                        // shows the failure toast and keeps the page open.
                        if (CheckSuaLich > 0) {
                            App._common.Toast("Lưu thành công", 1000, 1, "");
                            // Tells subscribers of "reloadDanhSachDuyetLich" to refresh before
                            // this page is popped.
                            Xamarin.Forms.MessagingCenter.Send("", "reloadDanhSachDuyetLich");

                            await NavigationService.NavigateBackAsync();
                        }
                        else {
                            App._common.Toast("Lưu không thành công", 1000, 1, "style", "background");
                        }
                    }
                    else {
                        var CheckThemList = await lichCongTacDb.ThemMoiLichCongTac(NoiDungVV, _thanhphan, (NgayGio + Gio).ToString("yyyy/MM/dd HH:mm"), LstDiaDiem_item?.Ma,
                                                                       LstDiaDiem_item?.Ten, LstNguoiChuTri_item?.HoTen, LstNguoiChuTri_item?.CanBoID.ToString(), LstLichCua_item?.LoaiLichID.ToString(), _thanhphanngoai, NoiDungChuanBiVV, JsonConvert.SerializeObject(ListFileUpLoad), NoiDungDiaDiemKhac);

                        if (CheckThemList > 0) {
                            App._common.Toast("Lưu thành công", 1000, 1, "");
                            Xamarin.Forms.MessagingCenter.Send("", "reloadDanhSachDuyetLich");

                            await NavigationService.NavigateBackAsync();
                        }
                        else {
                            App._common.Toast("Lưu không thành công", 1000, 1, "style", "background");
                        }
                    }
                }
                catch (Exception ex) {
                    System.Diagnostics.Debugger.Break();
                    App._common.Toast("Lưu không thành công", 1000, 1, "style", "background");
                }
                finally {
                    App._common.HideLoading();
                    IsBusy = false;

                }

            });

        /// <summary>
        /// Starts with blank selection objects and an empty attachment list, so the attachment
        /// commands can add to ListFileUpLoad before any loading finishes.
        /// </summary>
        public ThemSua_LichViewModel(INavigationService navigationService, IHttpService httpService) : base(navigationService) {
            lichCongTacDb = new LichCongTacDb(httpService);
            LstLichCua_item = new LichCua_Model();
            LstDiaDiem_item = new ThanhPhanThamDu_DiaDiem_Model();
            LstNguoiChuTri_item = new NguoiChuTri_Model();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
        }

        /// <summary>
        /// Remembers which attendee list was opened last; read only when navigating back.
        /// </summary>
        private bool isTrong_Ngoai;
        private string _TPTD_TrongCoQuan;
        private string _TPTD_NgoaiCoQuan;
        private string _NoiDungChuanBiVV;
        private string _NoiDungVV;
        private DateTime _NgayGio;
        private TimeSpan _Gio;
        private Detail_LichCongTac _Detail_lich;
        private ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> _lstThanhPhanThamDu_trong;
        private ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> _lstThanhPhanThamDu_ngoai;
        private ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> _lstDiaDiem;
        private ThanhPhanThamDu_DiaDiem_Model _lstDiaDiem_item;
        private ObservableCollection<NguoiChuTri_Model> _lstNguoiChuTri;
        private NguoiChuTri_Model _lstNguoiChuTri_item;
        private ObservableCollection<LichCua_Model> _lstLichCua;
        private LichCua_Model _lstLichCua_item;
        private string _noiDungDiaDiemKhac;

        /// <summary>
        /// Handles both the first visit (New) and the return from the attendee picker (Back).
        /// Loading failures are swallowed after the mask is hidden.
        /// </summary>
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType) {
            base.OnNavigationAsync(parameters, navigationType);
            try {
                App._common.ShowLoading("Đang tải...", MaskType.Black);
                if (navigationType == NavigationType.New) {
                    // A LichCongTacID parameter means edit mode. The attendee lists must come in
                    // with the parameters, because InitData matches the saved codes against them
                    // and this branch never calls GetThanhPhanThamDu.
                    if (parameters.ContainsKey("LichCongTacID")) {

                        if (parameters.ContainsKey("LstThanhPhanThamDu_trong")) {

                            LstThanhPhanThamDu_trong = (ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>)parameters["LstThanhPhanThamDu_trong"];
                        }
                        if (parameters.ContainsKey("LstThanhPhanThamDu_Ngoai")) {

                            LstThanhPhanThamDu_Ngoai = (ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>)parameters["LstThanhPhanThamDu_Ngoai"];
                        }

                        // _LichID must be set before InitData, which fetches the entry by it.
                        _LichID = parameters["LichCongTacID"].ToString();
                        Title = parameters["Title"]?.ToString();
                        await InitData();
                    }
                    else {
                        // Add mode: the time defaults to now, split into the date part and the
                        // time of day.
                        Title = parameters["Title"]?.ToString();//thêm mới
                        NgayGio = DateTime.Now.Date;
                        Gio = DateTime.Now.TimeOfDay;
                        isCheckThemMoi = true;
                        // These three loaders are async void and are not awaited, so they fill
                        // their lists in the background while the attendee lists are fetched.
                        getDanhSachDiaDiem();
                        getDanhSachLichCua();
                        getDanhSachNguoiChuTri();
                        // The mask is hidden before the attendee fetch, so the page becomes usable
                        // while the lists are still loading.
                        App._common.HideLoading();
                        await GetThanhPhanThamDu();

                    }
                }

                // Returning from the attendee picker: a non-null "Model" is the new selection, and
                // null means the picker sent nothing back.
                if (navigationType == NavigationType.Back) {
                    ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> input = (ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>)parameters["Model"];
                    if (input != null) {

                        if (isTrong_Ngoai == true) {
                            // Both strings are rebuilt from scratch, so the returned list replaces
                            // the earlier choice rather than adding to it. Example: items with
                            // codes A and B and names X and Y give "X, Y, " and "A,B,".
                            _thanhphan = "";
                            TPTD_TrongCoQuan = "";
                            foreach (var item_tptd in input) {
                                TPTD_TrongCoQuan += item_tptd.Ten + ", ";
                                _thanhphan += item_tptd.Ma + ",";
                            }
                        }
                        else {
                            _thanhphanngoai = "";
                            TPTD_NgoaiCoQuan = "";
                            foreach (var item_tptd in input) {
                                TPTD_NgoaiCoQuan += item_tptd.Ten + ", ";
                                _thanhphanngoai += item_tptd.Ma + ",";
                            }
                        }

                    }
                    else {
                        // Without a new selection, the check marks are restored from the saved
                        // code strings so that unconfirmed ticks are undone.
                        foreach (var item in LstThanhPhanThamDu_trong) {
                            // Each code is matched whole, between commas, in the comma-joined code
                            // string.
                            if (("," + _thanhphan).Contains("," + item.Ma + ",")) {
                                item.isCheck = true;
                            }
                            else {
                                item.isCheck = false;
                            }
                        }
                        foreach (var item in LstThanhPhanThamDu_Ngoai) {
                            if (("," + _thanhphanngoai).Contains("," + item.Ma + ",")) {
                                item.isCheck = true;
                            }
                            else {
                                item.isCheck = false;
                            }
                        }

                    }

                }
                App._common.HideLoading();
            }
            catch (Exception ex) {
                App._common.HideLoading();
            }
        }

        /// <summary>
        /// Loads the entry being edited and copies its fields into the form. It expects the
        /// attendee lists to be filled already, and it hands the loaded data to the three pick-list
        /// loaders so they can preselect.
        /// </summary>
        private async Task InitData() {
            try {
                // Reset first so the bound detail view is not null while the request is in flight.
                Detail_lich = new Detail_LichCongTac();
                IsLoadingInit = true;

                var data = await lichCongTacDb.Get_ChiTietLichCongTac(_LichID);

                if (data != null) {
                    Detail_lich = data;
                    // Splits the stored meeting time into the date and time of day that GoSave
                    // recombines.
                    NgayGio = data.LichCongTac.NgayHop.Date;
                    Gio = data.LichCongTac.NgayHop.TimeOfDay;
                    NoiDungVV = data.LichCongTac.NoiDungCongViec;
                    NoiDungChuanBiVV = data.LichCongTac.ChuanBi;
                    if (data.TepDinhKem?.Count > 0) {
                        // Existing attachments get FileID 1 to n and IsUpload false, and their
                        // stored upload name goes into UrlFile so XemFile can open them and GoSave
                        // sends them again.
                        for (int i = 1; i <= data.TepDinhKem.Count; i++) {
                            ListFileUpLoad.Add(new ListFile_Upload {
                                                                  FileID = i,
                                                                  FileName = data.TepDinhKem[i - 1].FileName,
                                                                  UrlFile = data.TepDinhKem[i - 1].UploadName,
                                                                  FilePath = data.TepDinhKem[i - 1].FilePath,
                                                                  IsUpload = false
                                                              });
                        }
                    }

                    // The stored codes are comma-joined and may end with a comma, so empty pieces
                    // are skipped. A null string gives an empty array and selects nothing.
                    var data_ThanhPhan_Ngoai = data.ThanhPhanNgoaiID?.Split(',') ?? new string[0];
                    var data_temp_ngoai = LstThanhPhanThamDu_Ngoai;
                    foreach (var item in data_ThanhPhan_Ngoai) {
                        if (!string.IsNullOrEmpty(item)) {
                            if (LstThanhPhanThamDu_Ngoai?.Count > 0) {
                                foreach (var item_tptd in data_temp_ngoai) {
                                    // Each saved code that exists in the list is ticked and
                                    // appended to the display and code strings in the order of the
                                    // saved string; codes missing from the list are dropped.
                                    if (item_tptd.Ma == item) {
                                        LstThanhPhanThamDu_Ngoai.Where(x => x.Ma == item).FirstOrDefault().isCheck = true;
                                        // The strings are appended to rather than reset, and a
                                        // null starting value concatenates as empty.
                                        TPTD_NgoaiCoQuan += item_tptd.Ten + ", ";
                                        _thanhphanngoai += item_tptd.Ma + ",";

                                    }
                                }
                            }
                        }
                    }
                    var data_ThanhPhan = data.ThanhPhanTrongID?.Split(',') ?? new string[0];
                    var data_temp = LstThanhPhanThamDu_trong;
                    foreach (var item in data_ThanhPhan) {
                        if (!string.IsNullOrEmpty(item)) {
                            if (LstThanhPhanThamDu_trong?.Count > 0) {
                                foreach (var item_tptd in data_temp) {
                                    if (item_tptd.Ma == item) {
                                        LstThanhPhanThamDu_trong.Where(x => x.Ma == item).FirstOrDefault().isCheck = true;
                                        TPTD_TrongCoQuan += item_tptd.Ten + ", ";
                                        _thanhphan += item_tptd.Ma + ",";
                                    }
                                }
                            }
                        }
                    }

                    // Passing data makes each loader select the entry's saved value once its list
                    // arrives.
                    getDanhSachDiaDiem(data);
                    getDanhSachLichCua(data);
                    getDanhSachNguoiChuTri(data);
                }

                IsLoadingInit = false;
            }
            catch (Exception ex) {
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Fetches the internal ("0") and external ("1") attendee lists. A list is replaced only
        /// when the fetch returns items, so an empty or null result keeps the previous collection.
        /// </summary>
        private async Task GetThanhPhanThamDu(Detail_LichCongTac data = null) {
            try {

                var data_tptd_trong = await lichCongTacDb.Get_ListThanhPhanDu("0");
                var data_tptd_ngoai = await lichCongTacDb.Get_ListThanhPhanDu("1");
                if (data_tptd_trong?.Count > 0) {

                    LstThanhPhanThamDu_trong = new ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>(data_tptd_trong);
                }
                if (data_tptd_ngoai?.Count > 0) {

                    LstThanhPhanThamDu_Ngoai = new ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>(data_tptd_ngoai);
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Loads the venues. As async void it is not awaited, so callers continue before the list
        /// arrives and any exception is handled here.
        /// </summary>
        private async void getDanhSachDiaDiem(Detail_LichCongTac data = null) {
            try {
                var dataDD = await lichCongTacDb.Get_ListDiaDiem();
                if (dataDD?.Count > 0) {
                    foreach (var item in dataDD) {
                        // A missing name becomes a single space, so the item still shows a
                        // non-empty label.
                        if (string.IsNullOrEmpty(item.Ten)) {
                            item.Ten = " ";
                        }
                    }
                    LstDiaDiem = new ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>(dataDD);
                }
                if (data != null) {
                    // The venue is matched by comparing its string code with the entry's room id
                    // as text; no match sets the selection to null, so GoSave then needs free-text
                    // venue content.
                    LstDiaDiem_item = LstDiaDiem?.Where(x => x.Ma == data.LichCongTac?.DMPhongHopID.ToString())?.FirstOrDefault();
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Loads the possible chairpersons and, in edit mode, selects the saved one.
        /// </summary>
        private async void getDanhSachNguoiChuTri(Detail_LichCongTac data = null) {
            try {
                var data_NguoiChuTri = await lichCongTacDb.Get_ListNguoiChuTri();
                if (data_NguoiChuTri?.Count > 0) {
                    foreach (var item in data_NguoiChuTri) {
                        if (string.IsNullOrEmpty(item.HoTen)) {
                            // A missing HoTen is filled from the NguoiChuTri field, because GoSave
                            // sends HoTen as the chairperson's name.
                            item.HoTen = item.NguoiChuTri;
                        }
                    }
                    LstNguoiChuTri = new ObservableCollection<NguoiChuTri_Model>(data_NguoiChuTri);
                }
                if (data != null) {

                    // Matched on CanBoID; no match leaves the selection null, and the save then
                    // sends null for both chairperson fields.
                    LstNguoiChuTri_item = LstNguoiChuTri?.Where(x => x.CanBoID == data.LichCongTac?.CanBoID_ChuTri)?.FirstOrDefault();
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Loads the schedule types and, in edit mode, selects the saved one by LoaiLichID.
        /// </summary>
        private async void getDanhSachLichCua(Detail_LichCongTac data = null) {
            try {
                var dataLC = await lichCongTacDb.Get_ListLichLamViecCua();
                if (dataLC?.Count > 0) {
                    foreach (var item in dataLC) {
                        // A null name becomes an empty string, so the bound label never receives
                        // null.
                        if (string.IsNullOrEmpty(item.TenLoaiLich)) {
                            item.TenLoaiLich = "";
                        }
                    }
                    LstLichCua = new ObservableCollection<LichCua_Model>(dataLC);
                }
                if (data != null) {
                    LstLichCua_item = LstLichCua?.Where(x => x.LoaiLichID == data.LichCongTac?.LoaiLichID)?.FirstOrDefault();
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Attachments in display order; GoSave serializes the whole collection, so entries still
        /// uploading are sent with IsUpload true and no UrlFile.
        /// </summary>
        private ObservableCollection<ListFile_Upload> _listFileUpload;

        public ObservableCollection<ListFile_Upload> ListFileUpLoad {
            get => _listFileUpload;
            set => SetProperty(ref _listFileUpload, value);
        }

        /// <summary>
        /// True until a batch of files is chosen through CM_SelectPhoto; no other code sets it
        /// back.
        /// </summary>
        private bool _isShowTep = true;

        public bool IsShowTep {
            get => _isShowTep;
            set => SetProperty(ref _isShowTep, value);
        }

        /// <summary>
        /// Running counter for the FileID of newly added attachments; it is decremented when an
        /// upload is cancelled or refused.
        /// </summary>
        private int fileid = 0;

        /// <summary>
        /// Lets the user pick several files and starts one upload per file. Unlike the other
        /// attachment commands, it has no IsBusy guard, and exceptions are swallowed.
        /// </summary>
        public Command CM_SelectPhoto {
            get {
                return new Command(async () => {
                    try {

                        var files = await App._common.SelectMultiFile("", 5000);
                        if (files != null && files.Count > 0) {
                            IsShowTep = false;
                            foreach (var file in files) {
                                // The file name is the last segment of the path after '/'.
                                var filename = file.Path.Split('/').LastOrDefault();
                                fileid = fileid + 1;
                                var itemFileUpload = new ListFile_Upload { FileID = fileid, FileName = filename, FilePath = file.Path, IsUpload = true };
                                // The entry is shown right away with IsUpload true; the callback
                                // below completes it or removes it.
                                ListFileUpLoad.Add(itemFileUpload);
                                var header = new Dictionary<string, string>();
                                header.Add("PhanLoai","LCT");
                                // The callback updates the entry by reference, not by position.
                                var upload = CrossFileManager.Current.CreateFileUpload("http://api.example/App.Portal/ServiceAPI/api/UploadFileAlfresco/",filename, file.Path, header: header);
                                // On Finished, DataResult holds a JSON string that becomes
                                // UrlFile, which enables viewing. On Cancelled, the entry is
                                // removed and the counter is stepped back. Other statuses leave
                                // the entry unchanged.
                                upload.FileUploadCallback += (obj, result) => {
                                    var item = obj as IUploadFile;
                                    switch (result.StatusCode) {
                                        case FileStatus.Finished:
                                            itemFileUpload.IsUpload = false;
                                            itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(item.DataResult);
                                            break;
                                        case FileStatus.Cancelled:
                                            ListFileUpLoad.Remove(itemFileUpload);
                                            fileid--;
                                            break;
                                        default:
                                            break;
                                    }
                                };
                                upload.FileUploadProgress += (obj, result) => {
                                };
                                CrossFileManager.Current.StartUploadFile(upload);
                            }
                        }
                    }
                    catch (Exception ex) {

                    }
                });
            }
        }

        /// <summary>
        /// Takes a photo and uploads it in the same way as CM_SelectPhoto. IsBusy is cleared once
        /// the upload has started, not once it finishes.
        /// </summary>
        public Command CM_TakeImage {
            get {
                return new Command(async () => {
                    if (IsBusy) {
                        return;
                    }
                    IsBusy = true;
                    var file = await App._common.TakePhoto();

                    if (file != null) {
                        fileid = fileid + 1;
                        // A null path yields a null file name instead of an exception.
                        var filename = file.Path?.Split('/').Last();
                        var itemFileUpload = new ListFile_Upload { FileID = fileid, FileName = filename, FilePath = file.Path, IsUpload = true };
                        ListFileUpLoad.Add(itemFileUpload);
                        var header = new Dictionary<string, string>();
                        header.Add("PhanLoai", "LCT");

                        var upload = CrossFileManager.Current.CreateFileUpload("http://api.example/App.Portal/ServiceAPI/api/UploadFileAlfresco/", filename, file.Path, header: header);
                        upload.FileUploadCallback += (obj, result) => {
                            var item = obj as IUploadFile;
                            switch (result.StatusCode) {
                                case FileStatus.Finished:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(item.DataResult);
                                    break;
                                case FileStatus.Cancelled:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid = fileid - 1;
                                    break;
                                default:
                                    break;
                            }
                        };
                        upload.FileUploadProgress += (obj, result) => {
                        };
                        CrossFileManager.Current.StartUploadFile(upload);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Picks one file and uploads it, from its bytes when the picker returns data and from its
        /// path otherwise.
        /// </summary>
        public Command CM_ChooseFile {
            get {
                return new Command(async () => {
                    if (!IsBusy) {
                        IsBusy = true;
                        var file = await CrossFilePicker.Current.PickFile();
                        if (file != null) {
                            var header = new Dictionary<string, string>();
                            header.Add("PhanLoai", "LCT");
                             // The entry is added before the size check, and it is removed again
                             // and the counter stepped back if the check fails.
                             fileid = fileid + 1;

                            var itemFileUpload = new ListFile_Upload { FileID = fileid, FileName = file.FileName, FilePath = file.FilePath, IsUpload = true };

                            ListFileUpLoad.Add(itemFileUpload);
                            IUploadFile upload = null;
                            if (file.DataArray != null && file.DataArray.Length > 0) {
                                // Bytes that fail CheckFileSize are not uploaded; upload stays
                                // null, so nothing below runs.
                                if (App._common.CheckFileSize(file.DataArray)) {

                                    upload = CrossFileManager.Current.CreateFileUpload("http://api.example/App.Portal/ServiceAPI/api/UploadFileAlfresco/", file.FileName, file.DataArray, header: header);
                                }
                                else {
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid = fileid - 1;
                                    App._common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");

                                }
                            }
                            else { upload = CrossFileManager.Current.CreateFileUpload("http://api.example/App.Portal/ServiceAPI/api/UploadFileAlfresco/", file.FileName, file.FilePath, header: header); }

                            if (upload != null) {

                                upload.FileUploadCallback += (obj, result) => {
                                    var item = obj as IUploadFile;
                                    switch (result.StatusCode) {
                                        case FileStatus.Finished:
                                            itemFileUpload.IsUpload = false;
                                            itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(item.DataResult);
                                            break;
                                        // In this command a cancelled upload also tells the user
                                        // that it failed.
                                        case FileStatus.Cancelled:
                                            ListFileUpLoad.Remove(itemFileUpload);
                                            fileid = fileid - 1;
                                            App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại", 4000, 3, "style", "background");
                                            break;
                                        default:
                                            break;
                                    }
                                };
                                upload.FileUploadProgress += (obj, result) => {
                                };
                                CrossFileManager.Current.StartUploadFile(upload);
                            }
                        }

                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Opens an attachment only once it has a UrlFile, meaning its upload has finished or it
        /// came from the loaded entry; entries still uploading do nothing.
        /// </summary>
        public Command XemFile {
            get {
                return new Command<ListFile_Upload>(async (obj) => {
                    if (IsBusy) {
                        return;
                    }
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.UrlFile)) {

                        App._common.OpenFileDocument(obj.FileName, obj.UrlFile, loai: "NhiemVu");
                    }
                    IsBusy = false;
                });

            }
        }

        /// <summary>
        /// Removes the entry only from the local list; the change reaches the server through the
        /// JSON that GoSave sends. An upload still in progress keeps running, and its callback then
        /// updates the detached entry.
        /// </summary>
        public Command DeleteFile {
            get {
                return new Command<ListFile_Upload>((obj) => {
                    if (IsBusy) {
                        return;
                    }
                    IsBusy = true;
                    ListFileUpLoad.Remove(obj);
                    IsBusy = false;
                });
            }
        }
    }
}
