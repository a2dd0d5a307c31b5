using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.XuLyViPham.PhanAnh;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.BaoCaoViPham
{
    /// <summary>
    /// Lists the reports sent from this device, filtered by ward, street, category, violation type
    /// and status, loaded page by page as the list scrolls.
    /// </summary>
    public class ViPhamDaGuiViewModel : ViewModelBase
    {
        private string _hanhvi;
        private string _loaiXuLy;
        private string _loaiPAID;
        private ListDuong _duongItem;
        private ObservableCollection<ListPhuong> _dmPhuongs;
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        private ObservableCollection<ListDuong> _dmDuongs;
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        private ObservableCollection<ListTraCuuViPham> _dsDaGui;
        private ListLoaiViPham _itemHanhVi;
        private ListPhuong _phuongItem;
        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }
        /// <summary>
        /// Choosing a street reloads the list. Setting the street to null updates the property but
        /// leaves the list as it is.
        /// </summary>
        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                SetProperty(ref _duongItem, value);
                if (value is null)
                {
                    return;
                }

                InitData();
            }
        }
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }
        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get => _dmLoaiViPham;
            set => SetProperty(ref _dmLoaiViPham, value);
        }
        public ListLoaiViPham ItemHanhVi
        {
            get => _itemHanhVi;
            set => SetProperty(ref _itemHanhVi, value);
        }
        public ObservableCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }
        /// <summary>
        /// Choosing a ward loads that ward's streets and reloads the list. The previously selected
        /// street is cleared and no longer filters.
        /// </summary>
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value is null)
                {
                    return;
                }

                DuongItem = null;
                ChonPhuong();
            }
        }
        public Command GoChatCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async obj =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        IsBusy = true;
                        App._common.ShowLoading("Đang xử lý");
                        // Throws if ViPhamID has no value. The catch then hides the loading mask
                        // and releases IsBusy.
                        long _viPhamID = obj.ViPhamID.Value;
                        // Looks up the chat group for this report. Only a non-null result opens
                        // the chat.
                        resultDanhSachNhom item = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);

                        if (item != null)
                        {
                            NavigationParameters parameters = new NavigationParameters();
                            LichSuModel vlue = new LichSuModel
                            {
                                groupCode = item.groupCode,
                                groupId = item.groupId,
                                FullName = "Trao đổi vi phạm",
                                groupName = item.groupName,
                                FlagIDGroup = _viPhamID
                            };

                            parameters.Add("infoGroup", vlue);
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(parameters);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }

                    catch (Exception)
                    {
                        App._common.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }
        public Command TinhTrangCommnand
        {
            get
            {
                return new Command<string>(tinhtrang =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    // Tapping the status that is already active clears the filter to an empty
                    // string. Tapping another status replaces it.
                    LoaiXuLy = LoaiXuLy != tinhtrang ? tinhtrang : string.Empty;
                    InitData();
                    IsBusy = false;
                });
            }
        }
        public Command SelectPhuong
        {
            get
            {
                return new Command<ListPhuong>(item =>
                {
                    if (item is null)
                    {
                        return;
                    }

                    PhuongItem = item;
                });
            }
        }
        public Command Go_TrangChu
        {
            get
            {
                return new Command(async () =>
                {
                    await NavigationService.NavigateBackToMainPageAsync();
                });
            }
        }
        public Command LoaiViPhamSelected
        {
            get
            {
                return new Command<ListLoaiViPham>(item =>
                {
                    if (item is null)
                    {
                        return;
                    }

                    ItemHanhVi = item;
                    SelectItemHanhVi();
                });
            }
        }
        public Command ChonLoaiPA
        {
            get
            {
                return new Command<DMLoaiPA>(loai =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        IsBusy = true;
                        string maLoai = null;
                        // Acts as a toggle. Tapping the active category finds its ID equal to
                        // _loaiPAID, so every item is reset and maLoai stays null, which clears
                        // the category filter.
                        foreach (DMLoaiPA item in Dm_LoaiPA)
                        {
                            if (item.MaLoai == loai.MaLoai && _loaiPAID != loai.ID.ToString())
                            {
                                item.IsActive = true;
                                item.BackColor = Color.FromHex("#EF9C0D");
                                maLoai = loai.ID.ToString();
                            }
                            else
                            {
                                item.IsActive = false;
                                item.BackColor = Color.FromHex("#AAD6FF");
                            }
                        }
                        _loaiPAID = maLoai;
                        // A category change drops the selected violation types, since they belong
                        // to the previous category.
                        _hanhvi = null;

                        if (_loaiPAID == null)
                        {
                            DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                        }
                        else
                        {
                            // Runs without being awaited, so InitData below can start before the
                            // new violation types arrive.
                            GetLoaiViPham(_loaiPAID);
                        }

                        InitData();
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
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async value =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    NavigationParameters parameters = new NavigationParameters { { "ViPhamID", value.ViPhamID.ToString() } };
                    await NavigationService.NavigateToAsync<ChiTietPhanAnhViewModel>(parameters);
                    IsBusy = false;
                });
            }
        }

        public ViPhamDaGuiViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }
        /// <summary>
        /// The catalogues and first page load only on a fresh navigation, not when returning to
        /// this page.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                GetPhuong();
                Get_DM_LoaiPA();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async void GetPhuong()
        {
            try
            {
                ObservableCollection<ListPhuong> rs = await PhanAnhVPTTDb.GetPhuong();

                if (rs is not null)
                {
                    DmPhuongs = rs;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        private void ChonPhuong()
        {
            try
            {
                if (PhuongItem is not null)
                {
                    // The street load is not awaited, so the list reloads before the street list
                    // has changed.
                    PhuongDaChon(PhuongItem.PhuongID);
                    InitData();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                ObservableCollection<ListDuong> rs = await PhanAnhVPTTDb.GetDuong(phuongId.ToString());

                if (rs is not null)
                {
                    DmDuongs = rs;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        private void SelectItemHanhVi()
        {
            try
            {
                // Rebuilds the comma-separated list of selected type IDs from every item, not only
                // the tapped one. For selected IDs 1 and 3 this gives "1,3".
                string hanhViIDs = string.Empty;

                foreach (ListLoaiViPham loaiViPham in DmLoaiViPham)
                {
                    if (loaiViPham.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        loaiViPham.IsSelected = !loaiViPham.IsSelected;

                        if (loaiViPham.IsSelected)
                        {
                            loaiViPham.Color = "#FF5722";
                            loaiViPham.ColorTextHanhVi = Color.White;
                            loaiViPham.Icon = CheckIcon(loaiViPham.Icon, true);
                        }
                        else
                        {
                            loaiViPham.Color = "Transparent";
                            loaiViPham.ColorTextHanhVi = Color.Gray;
                            // Both branches pass true, so CheckIcon always swaps between the plain
                            // and white variants of the current icon.
                            loaiViPham.Icon = CheckIcon(loaiViPham.Icon, true);
                        }
                    }
                }

                foreach (ListLoaiViPham item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        hanhViIDs += item.LoaiViPhamID.ToString() + ",";
                    }
                }
                // An empty string, not null, is sent when nothing is selected.
                _hanhvi = !string.IsNullOrEmpty(hanhViIDs) ? hanhViIDs.Trim(',') : string.Empty;
                InitData();
            }
            catch (Exception)
            {
            }
        }
        private async void Get_DM_LoaiPA()
        {
            try
            {
                List<DMLoaiPA> Result = await PhanAnhVPTTDb.GetDMLoaiPA("1,2,4");

                if (Result?.Count > 0)
                {
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(Result);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                ObservableCollection<ListLoaiViPham> rs = await PhanAnhVPTTDb.GetLoaiViPham(loai);
                if (rs is not null)
                {
                    var rss = new ObservableCollection<ListLoaiViPham>();
                    // Keeps at most the first three types returned (indices 0 to 2), each given an
                    // icon based on its ID.
                    for (int i = 0; i <= 2 && i < rs.Count; i++)
                    {
                        rs[i].Icon = CheckIcon(rs[i].LoaiViPhamID.ToString());
                        rss.Add(rs[i]);
                    }
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>(rss);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private int _itemThreshold = 1;

        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }

        public ICommand ItemThresholdReachedCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ItemsTresholdReached();
                });
            }
        }
        private int _loadVersion;

        /// <summary>
        /// Restarts paging from page 1 with an empty list. async void, so callers return before the
        /// load finishes. Only the most recent load may fill the list; older ones are discarded.
        /// </summary>
        private async void InitData()
        {
            int version = ++_loadVersion;
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu", Acr.UserDialogs.MaskType.Gradient);

            try
            {
                DSDaGui = new ObservableCollection<ListTraCuuViPham>();
                ItemThreshold = 1;
                bool haveData = await GetData();
                if (version == _loadVersion)
                {
                    IsHaveData = haveData;
                }
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "ViPhamDaGuiViewModel", "InitData");
            }

            finally
            {
                if (version == _loadVersion)
                {
                    IsLoadingInit = false;
                    App._common.HideLoading();
                }
            }
        }
        /// <summary>
        /// IsLoading is separate from IsBusy, so scrolling can fetch the next page while a filter
        /// command holds IsBusy.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading || IsLoadingInit)
            {
                return;
            }

            IsLoading = true;
            _ = await GetData();
            IsLoading = false;
        }
        private async Task<bool> GetData()
        {
            // The page number is read once before any await, so the request asks for the page that
            // was current when this load began.
            var itemThreshold = ItemThreshold;
            int version = _loadVersion;
            try
            {
                string imei = await App._common.GetImei();
                string Ma_Dia_Chinh = PhuongItem?.PhuongID.ToString();
                string Ma_Quan = DuongItem?.DuongID.ToString();

                // Null or empty filters are passed through unchanged. The list is keyed to this
                // device's IMEI, not to the user ID.
                var rs = await PhanAnhVPTTDb.DanhSachDaGui(_loaiPAID, _hanhvi, imei, Ma_Dia_Chinh, Ma_Quan, LoaiXuLy, itemThreshold.ToString());

                if (version != _loadVersion)
                {
                    return false;
                }

                if (rs?.Count > 0)
                {
                    foreach (ListTraCuuViPham item in rs)
                    {
                        // Only a non-null URL gets the site prefix, so a null URL stays null and
                        // the view can hide that slot.
                        if (item.URL1 != null)
                        {
                            item.URL1 = "http://reports.example/app/website/" + item.URL1;
                        }

                        if (item.URL2 != null)
                        {
                            item.URL2 = "http://reports.example/app/website/" + item.URL2;
                        }

                        if (item.URL3 != null)
                        {
                            item.URL3 = "http://reports.example/app/website/" + item.URL3;
                        }

                        // A non-null record number (SoBB) or decision number (SoQD) sets the
                        // matching flag that the view binds to.
                        if (item.SoBB != null)
                        {
                            item.CheckSoBB = true;
                        }

                        if (item.SoQD != null)
                        {
                            item.CheckSoQD = true;
                        }

                        DSDaGui.Add(item);
                    }
                    // Only a non-empty page advances the counter. After pages 1 and 2 load, the
                    // next scroll requests page 3.
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "ViPhamDaGuiViewModel", "GetData");
            }

            // An empty page or a failure sets the threshold to -1, which stops further
            // scroll-triggered loads until InitData sets it back to 1.
            ItemThreshold = -1;
            return false;
        }
        /// <summary>
        /// With isCheck set, swaps a file name between its plain and white variants, falling back
        /// to the white trash icon. Otherwise maps type ID "1", "2" or "3" to a plain icon, falling
        /// back to the plain trash icon.
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string pathImg = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            pathImg = "Road_White.png";
                            break;
                        case "Trash.png":
                            pathImg = "Trash_White.png";
                            break;
                        case "Build.png":
                            pathImg = "Build_White.png";
                            break;
                        case "Road_White.png":
                            pathImg = "Road.png";
                            break;
                        case "Trash_White.png":
                            pathImg = "Trash.png";
                            break;
                        case "Build_White.png":
                            pathImg = "Build.png";
                            break;
                        default:
                            pathImg = "Trash_White.png";
                            break;
                    }
                    return pathImg;
                }
                else
                {
                    switch (param)
                    {
                        case "1":
                            pathImg = "Trash.png";
                            break;
                        case "2":
                            pathImg = "Road.png";
                            break;
                        case "3":
                            pathImg = "Build.png";
                            break;
                        default:
                            pathImg = "Trash.png";
                            break;
                    }
                    return pathImg;
                }
            }
            catch (Exception )
            {
                return null;
            }
        }
    }
}
