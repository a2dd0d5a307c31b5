/*
 * Drives a list screen of violation records, filtered by report category, violation type,
 * processing group, ward and street, and paged through a single data service. Every filter change
 * funnels into InitData, which replaces DSXuLy with a fresh collection and loads the first page
 * through GetData; later pages come from ItemThresholdReachedCommand calling GetData again.
 * ItemThreshold is both the page number sent to the service and the paging switch: it grows after
 * each non-empty page and becomes -1 on an empty page or error. A modal lets the user pick an
 * action for one record, and removals are broadcast through MessagingCenter under "_itemBienBan"
 * so the list drops that row.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.XuLyViPham.TraCuuVP;
using NugetNavigation;
using NugetNavigation.Mvvm;
using PanCardView.Effects;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;

namespace AppDashBoard.ViewModels.XuLyViPham.XuLy
{
    public class DanhSachXuLyViewModel : ViewModelBase
    {

        /// <summary>
        /// These filter fields are passed straight to PhanAnhVPTTDb.DanhSachXuLy in GetData; each
        /// is reset to null when its selection is cleared.
        /// </summary>
        private string _hxl;
        private string _tinhtrang;
        private string _loaivp;
        /// <summary>
        /// Set by XuLyCommand when the action modal opens and read by every branch of
        /// GoXuLyCommnand, so it always refers to the last record whose modal was opened.
        /// </summary>
        private long? _viPhamID;
        private string _loaiPAID;

        private bool _isXuLyLai;
        public bool IsXuLyLai
        {
            get => _isXuLyLai;
            set => SetProperty(ref _isXuLyLai, value);
        }
        private ObservableCollection<ListTraCuuViPham> _dsXuLy;
        public ObservableCollection<ListTraCuuViPham> DSXuLy
        {
            get { return _dsXuLy; }
            set => SetProperty(ref _dsXuLy, value);
        }
        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }

        private ListPhuong _phuongItem;

        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            // Selecting a ward clears the street and reloads; assigning null only stores the value
            // and reloads nothing.
            set
            {
                SetProperty(ref _phuongItem, value);
                if(value == null)
                {
                    return;
                }
                // The old street belongs to the previous ward; because the DuongItem setter
                // returns early on null, this clears it without starting an extra reload.
                DuongItem = null;
                // ChonPhuong starts the street lookup without awaiting it, so the list reload and
                // the street list load run side by side.
                ChonPhuong();
            }
        }

        private ListDuong _duongItem;

        public ListDuong DuongItem
        {
            get { return _duongItem; }
            // A non-null street triggers a reload through ChonDuong with both ward and street as
            // filters.
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null)
                {
                    return;
                }
                ChonDuong();
            }
        }

        private ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }

        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get=> _dmLoaiViPham;
            set => SetProperty(ref _dmLoaiViPham, value);
        }

        private ListLoaiViPham _itemHanhVi;
        public ListLoaiViPham ItemHanhVi
        {
            get { return _itemHanhVi; }
            set
            {
                SetProperty(ref _itemHanhVi, value);                
            }
        }

        private bool _isModalXuLy;
        public bool IsModalXuLy
        {
            get { return _isModalXuLy; }
            set { SetProperty(ref _isModalXuLy, value); }
        }

        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get { return _dm_LoaiPA; }
            set
            {
                SetProperty(ref _dm_LoaiPA, value);
            }
        }

        public DanhSachXuLyViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Any sender of "_itemBienBan" with a record ID removes that row here, including the
            // trash and delete branches of GoXuLyCommnand; the subscription is dropped in Destroy.
            MessagingCenter.Subscribe<string>(this, "_itemBienBan", (id) =>
            {
                // The ID is compared as a string, so the sender must pass ViPhamID.ToString().
                DSXuLy.Remove(DSXuLy.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());
                if (DSXuLy?.Count == 0)
                {
                    IsHaveData = false;
                }
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Data is loaded only on forward navigation, so returning from a detail or action
            // screen keeps the current list and filters. The four loads are async void and are not
            // awaited, so they finish in any order.
            if (navigationType == NavigationType.Forward)
            {
                GetPhuong();
                GetHanXuLy();
                Get_DM_LoaiPA();
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        private HanXuLyObject _hanXuLy;
        public HanXuLyObject Hanxuly
        {
            get { return _hanXuLy; }
            set { SetProperty(ref _hanXuLy, value); }
        }

        private string _loaiXuLy;
        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }

        /// <summary>
        /// Chọn loại phản ánh
        /// </summary>
        public Command ChonLoaiPA
        {
            get
            {
                // Tapping a category that is already selected deselects it: _loaiPAID matches,
                // idloai stays null, and every chip is set inactive. Tapping another category
                // selects it and deactivates the rest.
                return new Command<DMLoaiPA>(loai =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;

                        string idloai = null;

                        foreach (var item in Dm_LoaiPA)
                        {
                            if (item.MaLoai == loai.MaLoai)
                            {
                                if (_loaiPAID != loai.ID.ToString())
                                {
                                    item.IsActive = true;
                                    item.BackColor = Color.FromHex("#EF9C0D");
                                    idloai = loai.ID.ToString();
                                }
                                else
                                {
                                    item.IsActive = false;
                                    item.BackColor = Color.FromHex("#AAD6FF");

                                }
                            }
                            else
                            {
                                item.IsActive = false;
                                item.BackColor = Color.FromHex("#AAD6FF");
                            }
                        }

                        // Example: with _loaiPAID "2", tapping the category whose ID is 2 leaves
                        // idloai null, so the category filter and the violation type list are both
                        // cleared.
                        _loaiPAID = idloai;

                        // Violation type selections belong to the previous category, so they are
                        // dropped before the types are reloaded.
                        _loaivp = null;

                        if (_loaiPAID == null)
                        {
                            DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                        }
                        else
                        {
                            GetLoaiViPham(_loaiPAID);
                        }

                        // Runs before GetLoaiViPham has finished, since that load is not awaited;
                        // the list reloads with the new category and no violation type filter.
                        InitData();

                        IsBusy = false;
                    }
                    catch (Exception e)
                    {
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }

        #region [LAYOUT EVENT]

        // modal xử lý
        public Command XuLyCommand
        {
            get
            {
                // Only opens the modal and remembers the record; the chosen action runs in
                // GoXuLyCommnand.
                return new Command<ListTraCuuViPham>(((obj) =>
                {
                    IsModalXuLy = true;
                    _viPhamID = obj.ViPhamID;
                }));
            }
        }

        public Command ClickCloseModalXuLy
        {
            get
            {
                return new Command<ListTraCuuViPham>(((obj) =>
                {
                    IsModalXuLy = false;
                }));
            }
        }

        public Command SelectPhuong
        {
            get
            {
                return new Command<ListPhuong>(item =>
                {
                    if (item == null)
                    {
                        return;
                    }

                    PhuongItem = item;
                });
            }
        }

        /// <summary>
        /// Đi tới màn tác dụng trong modal chọn
        /// </summary>
        public Command GoXuLyCommnand
        {
            get
            {
                // The parameter picks the action: "1" to "4" open a screen with the remembered
                // ViPhamID, "5" moves the record to trash and "7" deletes it. Any other value only
                // closes the modal.
                return new Command<string>(async(xlparam) => {
                    NavigationParameters paramxl = new NavigationParameters();
                    paramxl.Add("ViPhamID", _viPhamID);

                    if (xlparam == "1")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapBienBanViewModel), paramxl);
                    }
                    else if (xlparam == "2")
                    {
                        await NavigationService.NavigateToAsync(typeof(XuLyTaiChoViewModel), paramxl);

                    }
                    else if (xlparam == "3")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapBienBanPhanHoiViewModel), paramxl);

                    }
                    else if (xlparam == "4")
                    {
                        paramxl.Add("ChuyenVP", "false");
                        paramxl.Add("ViPhamID", _viPhamID);
                        await NavigationService.NavigateToAsync(typeof(LapBienBanChuyenViewModel), paramxl);

                    }
                    else if (xlparam == "5")
                    {
                        // After confirmation the record goes to trash with the current unit and
                        // user. On success the row is removed through the message and the page
                        // navigates back; on failure only the loading overlay is hidden.
                        var result = await Application.Current.MainPage.DisplayAlert("Thông Báo", "Bạn có muốn đưa tin này vào mục Tin Rác ?", "Có", "Không");
                        if (result)
                        {
                            App._common.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);

                            var res = await PhanAnhVPTTDb.SendTinRac(_viPhamID.ToString(),
                            App._appSetting.DonViID.ToString(), App._appSetting.UserName, App._appSetting.FullName, false);

                            if (res)
                            {
                                App._common.Alert("Thông báo", "Gửi thành công", "cancel");

                                MessagingCenter.Send(_viPhamID.ToString(), "_itemBienBan");

                                App._common.HideLoading();

                                await NavigationService.NavigateBackAsync();
                            }
                            else
                            {
                                App._common.HideLoading();
                            }
                        }
                    }
                    else if (xlparam == "7")
                    {
                        // The && short-circuits, so XoaViPham runs only after the user confirms,
                        // and the row is removed only when the call reports more than zero
                        // affected rows.
                        if (await Application.Current.MainPage.DisplayAlert("Thông Báo", "Bạn có muốn xóa tin này không ?", "Có", "Không")
                            && await PhanAnhVPTTDb.XoaViPham(_viPhamID.ToString()) > 0)
                            MessagingCenter.Send(_viPhamID.ToString(), "_itemBienBan");
                    }
                    // Reached after every branch, including cancelled dialogs and completed
                    // navigation, so the modal never stays open.
                    IsModalXuLy = false;
                });
            }
        }

        public Command LoaiViPhamSelected
        {
            get
            {
                return new Command<ListLoaiViPham>(item =>
                {
                    if (item == null)
                    {
                        return;
                    }
                    ItemHanhVi = item;
                    SelectItemHanhVi();                   
                });
            }
        }

        public Command ItemTappedCommand
        {
            get
            {
                // The IsBusy guard ignores taps while a navigation is already in progress, which
                // stops a quick double tap from opening the detail screen twice.
                return new Command<ListTraCuuViPham>(async (value) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;

                    NavigationParameters param = new NavigationParameters();

                    param.Add("ViPhamID", value.ViPhamID.ToString());

                    await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), param);

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Phân loại theo hạng mục xử lý
        /// </summary>
        public Command ChonHXLCommnand
        {
            get
            {
                // "DXL" filters by status alone with no group; any other value sets status "CXL"
                // and uses the value as the group. Tapping the current value again clears all
                // three, for example tapping "DXL" twice leaves _hxl, _tinhtrang and LoaiXuLy
                // null.
                return new Command<string>(((loai) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;

                    if (LoaiXuLy != loai)
                    {
                        if (loai != "DXL")
                        {
                            _tinhtrang = "CXL";
                            _hxl = loai;
                        }
                        else
                        {
                            _hxl = null;
                            _tinhtrang = "DXL";
                        }
                        LoaiXuLy = loai;
                    }
                    else
                    {
                        _hxl = null;
                        LoaiXuLy = null;
                        _tinhtrang = null;
                    }

                    // Reload Data

                    InitData();

                    IsBusy = false;
                }));
            }
        }

        #endregion

        #region [DATA METHOD]

        private async void Get_DM_LoaiPA()
        {
            try
            {
                // The category filter string is fixed; an empty or null result keeps the previous
                // collection.
                var result = await PhanAnhVPTTDb.GetDMLoaiPA("1,2,4");

                if (result?.Count > 0)
                {
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(result);
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        } 

        private async void GetHanXuLy()
        {
            try
            {
                // Loads the processing deadline object for the logged-in user; a null result or an
                // exception leaves Hanxuly unchanged.
                var res = await PhanAnhVPTTDb.GetHanXuLy(App._appSetting.UserName);
                if (res != null)
                {
                    Hanxuly = res;
                }
            }
            catch (Exception e)
            {
            }
        }

        private void SelectItemHanhVi()
        {
            try
            {
                string temp = string.Empty;

                // Flips only the tapped type, so several types can be selected together.
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                        else
                        {
                            item.Color = "White";
                            item.ColorTextHanhVi = Color.Gray;
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                    }
                }

                // Cleared so that tapping the same type again goes through LoaiViPhamSelected and
                // toggles it back.
                ItemHanhVi = null;

                // Builds the ID list from every selected type. Example: types 1 and 3 selected
                // give "1,3," and then "1,3" after the trim; with none selected _loaivp becomes an
                // empty string rather than null.
                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        temp = temp + item.LoaiViPhamID + ",";
                    }
                }

                _loaivp = !string.IsNullOrEmpty(temp) ? temp.Trim(',') : string.Empty;

                InitData();

            }
            catch (Exception ex)
            {
            }
        }

        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var dmloaivp = await PhanAnhVPTTDb.GetLoaiViPham(loai, null);

                if (dmloaivp != null)
                {
                    ObservableCollection<ListLoaiViPham> temp = new ObservableCollection<ListLoaiViPham>();

                    // Keeps only the first three types, indices 0 to 2, and sets each icon from
                    // its ID through CheckIcon.
                    for (int i = 0; i <= 2 && i < dmloaivp.Count; i++)
                    {
                        dmloaivp[i].Icon = CheckIcon(dmloaivp[i].LoaiViPhamID.ToString());

                        temp.Add(dmloaivp[i]);
                    }

                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>(temp);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Starts at 1 for the first page, is reset to 1 by InitData, increments after each
        /// non-empty page and becomes -1 once a page is empty or fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        public ICommand ItemThresholdReachedCommand => new Command(async () => await ItemsTresholdReached());

        private async void InitData()
        {
            // The loading overlay is hidden in finally, so an exception in GetData cannot leave it
            // on screen.
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu");

            try
            {
                // The new collection's reference is kept so that results from an older, slower
                // load can be recognised and thrown away.
                var list = DSXuLy = new ObservableCollection<ListTraCuuViPham>();

                ItemThreshold = 1;

                var coDuLieu = await GetData();
                // If another InitData replaced DSXuLy while this one waited, IsHaveData is left to
                // the newer load. Example: a ward tap followed at once by a street tap starts two
                // loads, and only the second sets IsHaveData.
                if (list == DSXuLy)
                    IsHaveData = coDuLieu;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachXuLyViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                App._common.HideLoading();
            }
        }

        private async Task ItemsTresholdReached()
        {
            // IsLoading stops a second page request while one is still running; otherwise the same
            // page number could be fetched twice.
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        private async Task<bool> GetData()
        {
            try
            {
                // Captured before the await; if InitData swaps DSXuLy during the call, the result
                // is discarded and false is returned without touching ItemThreshold.
                var list = DSXuLy;
                var res = await PhanAnhVPTTDb.DanhSachXuLy(_loaiPAID, _loaivp, _hxl, App._appSetting.UserName,
                                    PhuongItem?.PhuongID.ToString(), DuongItem?.DuongID.ToString(), _tinhtrang, ItemThreshold.ToString());
                if (list != DSXuLy)
                    return false;

                if (res?.Count > 0)
                {
                    foreach (var item in res)
                    {
                        if (item.URL1 != null)
                        {
                            // Relative image paths from the service are prefixed with the site
                            // base address so they can be shown directly; null paths stay null.
                            item.URL1 = "http://portal.example/App/website/" + item.URL1;
                        }

                        if (item.URL2 != null)
                        {
                            item.URL2 = "http://portal.example/App/website/" + item.URL2;
                        }

                        if (item.URL3 != null)
                        {
                            item.URL3 = "http://portal.example/App/website/" + item.URL3;
                        }

                        // CheckSoBB and CheckSoQD are set only when a number exists and are never
                        // reset to false here.
                        if (item.SoBB != null)
                        {
                            item.CheckSoBB = true;
                        }

                        if (item.SoQD != null)
                        {
                            item.CheckSoQD = true;
                        }

                        DSXuLy.Add(item);
                    }
                    // The flag is taken from the first row of each page, so the most recent
                    // non-empty page decides its value.
                    IsXuLyLai = res.First().IsXuLyLai;
                    ItemThreshold = ItemThreshold + 1;
                    return true;
                }
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "DanhSachXuLyViewModel", "GetData");
            }

            // Reached on an empty page, a null result or an exception, setting -1 and returning
            // false so InitData reports no data for a first page.
            ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removes the subscription made in the constructor so a destroyed view model no longer
            // reacts to removals.
            MessagingCenter.Unsubscribe<string>(this, "_itemBienBan");
        }

        private string CheckIcon(string param, bool isCheck = false)
        {
            string temp = string.Empty;
            try
            {
                // With isCheck true the name flips between the plain and "_White" variant of the
                // same icon, and an unknown name gives "Trash_White.png".
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            temp = "Road_White.png";
                            break;
                        case "Trash.png":
                            temp = "Trash_White.png";
                            break;
                        case "Build.png":
                            temp = "Build_White.png";
                            break;
                        case "Road_White.png":
                            temp = "Road.png";
                            break;
                        case "Trash_White.png":
                            temp = "Trash.png";
                            break;
                        case "Build_White.png":
                            temp = "Build.png";
                            break;
                        default:
                            temp = "Trash_White.png";
                            break;
                    }


                }
                else
                {
                    // With isCheck false the parameter is a type ID: "1", "2" and "3" pick an icon
                    // and any other value falls back to "Trash.png".
                    switch (param)
                    {
                        case "1":
                            temp = "Trash.png";
                            break;
                        case "2":
                            temp = "Road.png";
                            break;
                        case "3":
                            temp = "Build.png";
                            break;
                        default:
                            temp = "Trash.png";
                            break;
                    }
                }

                return temp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Danh sách phường
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                // A null result or an exception leaves the previous ward list in place.
                var dmPhuong = await PhanAnhVPTTDb.GetPhuong();

                if (dmPhuong != null)
                {
                    DmPhuongs = dmPhuong;


                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Chọn phường
        /// </summary>
        private void ChonPhuong()
        {
            try
            {
                if (PhuongItem != null)
                {
                    // PhuongDaChon is async void, so InitData starts before the street list
                    // arrives.
                    PhuongDaChon(PhuongItem.PhuongID);
                    InitData();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Chọn đường
        /// </summary>
        private void ChonDuong()
        {
            try
            {
                // Reached only with a non-null street because the setter returns earlier on null.
                if (DuongItem != null)
                {
                    InitData();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Danh sách đường
        /// </summary>
        /// <param name="phuongId">Mã Phường</param>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                // A null ward ID becomes an empty string through ToString before it reaches the
                // service.
                var dmDuongs = await PhanAnhVPTTDb.GetDuong(phuongId.ToString());
                if (dmDuongs != null)
                {
                    DmDuongs = dmDuongs;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        #endregion
    }
}
