using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.TraCuuVP
{
    public class TraCuuViPhamViewModel : ViewModelBase
    {
        public TraCuuViPhamViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The default window is the last 90 days up to today. XoaNgay resets each end to these
            // same values.
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            _itemThreshold = 1;

            // Any "DateChange" message reloads the list; the payload is not used. Destroy
            // unsubscribes so a disposed page stops reloading.
            MessagingCenter.Subscribe<string>(this, "DateChange", delegate (string date)
            {
                InitData();
            });
        }

        private DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            set
            {
                // The setter always reloads, even when the value is unchanged.
                SetProperty(ref _tuNgay, value);
                InitData();
            }
        }

        private DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set
            {
                SetProperty(ref _denNgay, value);
                InitData();
            }
        }

        public Command ItemTappedCommand
        {
            get => new Command<ListTraCuuViPham>(async (itemvp) =>
            {
                App._common.ShowLoading("Đang xử lý");
                NavigationParameters param = new NavigationParameters();
                param.Add("ViPhamID", itemvp.ViPhamID);
                param.Add("fromPage", "");
                await NavigationService.NavigateToAsync<ChiTietViPhamViewModel>(param);
                App._common.HideLoading();
            });
        }

        public Command SelectPhuong
        {
            get => new Command<ListPhuong>((item) =>
            {
                if (item == null)
                {
                    return;
                }

                PhuongItem = item;
            });
        }

        public Command GoChat
        {
            get => new Command<ListTraCuuViPham>(async (obj) =>
            {
                try
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    App._common.ShowLoading("Đang xử lý");
                    // Throws when ViPhamID has no value; the catch below hides the loading dialog
                    // and clears IsBusy.
                    long _viPhamID = obj.ViPhamID.Value;

                    // "5" is passed as is to the group check. A null result means no group is
                    // available, and the user stays on this screen.
                    var rsCheckGroup = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                    if (rsCheckGroup != null)
                    {
                        NavigationParameters param = new NavigationParameters();
                        var infoGroup = new LichSuModel();
                        infoGroup.groupCode = rsCheckGroup.groupCode;
                        infoGroup.groupId = rsCheckGroup.groupId;
                        infoGroup.FullName = "Trao đổi vi phạm";
                        infoGroup.groupName = rsCheckGroup.groupName;
                        infoGroup.FlagIDGroup = _viPhamID;

                        param.Add("infoGroup", infoGroup);
                        // The loading dialog is hidden before navigation so it does not stay over
                        // the chat screen.
                        App._common.HideLoading();
                        await NavigationService.NavigateToAsync<ChatCongViecViewModel>(param);
                    }
                    else
                    {
                        App._common.HideLoading();
                    }
                    IsBusy = false;
                }
                catch (Exception e)
                {
                    App._common.HideLoading();
                    IsBusy = false;
                }
            });
        }


        public Command XoaNgay
        {
            get => new Command<string>((loai) =>
            {                
                if (loai == "TN")
                {
                    TuNgay = DateTime.Now.Date.AddDays(-90);
                }
                else
                {
                    DenNgay = DateTime.Now.Date;
                }
            });
        }

        public async override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Data and filter lists load only on first entry, so returning from details or chat
            // keeps the current filters and the pages already loaded.
            if(navigationType == NavigationType.New)
            {
                InitData();
                GetPhuong();
                Get_DM_LoaiPA();
            }
            await base.OnNavigationAsync(parameters, navigationType);
        }
        public ICommand XemTapTin
        {
            get => new Command<string>(async (tep) =>
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                NavigationParameters param = new NavigationParameters();

                List<string> _images = new List<string>();

                if (!string.IsNullOrEmpty(tep))
                {
                    // Attachment names arrive joined by '@'. Empty pieces from leading, trailing
                    // or doubled separators are skipped, so "a.jpg@@b.jpg" gives two URLs.
                    string[] pic = tep.Split('@');
                    foreach (var item in pic)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            _images.Add("http://files.example/app/website/" + item);
                        }
                    }
                }
                // The media page is opened even when the list is empty. Pos 0 starts on the first
                // image.
                param.Add("ImgURL", _images);
                param.Add("Loai", "Link");
                param.Add("Pos", 0);
                await NavigationService.NavigateToAsync<ViewModels.Media.MediaViewModel>(param);
                IsBusy = false;
            });
        }

        private ObservableCollection<ListTraCuuViPham> _dsDaGui;
        public ObservableCollection<ListTraCuuViPham> DSDaGui
        {
            get { return _dsDaGui; }
            set
            {
                SetProperty(ref _dsDaGui, value);
            }
        }

        private int _itemThreshold;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set
            {
                SetProperty(ref _itemThreshold, value);
            }
        }

        public ICommand ItemThresholdReachedCommand
        {
            get => new Command(async () =>
            {
                await ItemsTresholdReached();
            });
        }

        /// <summary>
        /// Async void, so callers cannot await it. Several setters can call it back to back; each
        /// call replaces DSDaGui, and an earlier request that answers after that drops its rows.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu", Acr.UserDialogs.MaskType.Black);
            try
            {
                // A new collection and threshold 1 restart paging from the first page. Any filter
                // change funnels through here, so results never mix pages from two different
                // filter sets.
                var ds = new ObservableCollection<ListTraCuuViPham>();
                DSDaGui = ds;
                ItemThreshold = 1;
                var haveData = await GetData();
                if (ds == DSDaGui)
                {
                    IsHaveData = haveData;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachQuanTamViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                App._common.HideLoading();
            }
        }

        private async Task ItemsTresholdReached()
        {
            // IsLoading keeps a second threshold event from fetching the same page twice while the
            // first request is still running.
            if (IsLoading) return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        private async Task<bool> GetData()
        {
            var ds = DSDaGui;
            try
            {
                // The last argument is the page number, taken from ItemThreshold: 1 on a fresh
                // load, 2 after one page arrived, and so on. Dates go as yyyy-MM-dd, so TuNgay and
                // DenNgay must both be set before this runs.
                var rs = await PhanAnhVPTTDb.DanhSachTraCuu(TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"),_loaiPAID, _loaivp ,LoaiXuLy, PhuongItem?.PhuongID.ToString(), DuongItem?.DuongID.ToString(), $"{ItemThreshold}");
                if (ds != DSDaGui)
                {
                    return false;
                }
                if (rs?.Count > 0)
                {
                    foreach (var item in rs)
                    {
                        // Only non-null image names get the host prefix, so a missing image stays
                        // null and is not turned into a bare host URL.
                        if (item.URL1 != null)
                            item.URL1 = "http://files.example/app/website/" + item.URL1;
                        if (item.URL2 != null)
                            item.URL2 = "http://files.example/app/website/" + item.URL2;
                        if (item.URL3 != null)
                            item.URL3 = "http://files.example/app/website/" + item.URL3;

                        // These flags let the row show only the record and decision numbers that
                        // exist.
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

                    // Advancing the threshold is what makes the next ItemThresholdReached call ask
                    // for the following page; it moves only when a page actually returned rows.
                    ItemThreshold += 1;
                    return true;
                }

                // -1 tells the list control to stop raising the threshold event, so an empty page
                // or a failed request ends paging until InitData resets it to 1.
                ItemThreshold = -1;
                return false;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachQuanTamViewModel", "GetData");
                if (ds == DSDaGui)
                {
                    ItemThreshold = -1;
                }
                return false;
            }
        }

        private string _loaiXuLy;
        public string LoaiXuLy
        {
            get { return _loaiXuLy; }
            set
            {
                SetProperty(ref _loaiXuLy, value);
            }
        }

        public Command TinhTrangCommnand
        {
            get => new Command<string>((hxl) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                // huy tat ca chon
                LoaiXuLy = LoaiXuLy != hxl ? hxl : string.Empty;
                InitData();
                IsBusy = false;
            });
        }

        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;

        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set
            {
                SetProperty(ref _dmLoaiViPham, value);
            }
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

        public Command LoaiViPhamSelected
        {
            get => new Command<ListLoaiViPham>((item) =>
            {
                if (item == null)
                {
                    return;
                }

                ItemHanhVi = item;
                SelectItemHanhVi();
            });
        }

        private void SelectItemHanhVi()
        {
            try
            {
                string isValues = string.Empty;

                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        // Tapping a type toggles it, so several types can be selected together,
                        // unlike the single category.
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
                            // CheckIcon with true swaps between the plain and white variants, so
                            // calling it in both branches flips the icon on every toggle.
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                    }
                }

                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        // Builds a comma list of selected type IDs. For IDs 3 and 7 selected it
                        // gives "3,7," and the trim below makes it "3,7". With nothing selected
                        // the filter is empty.
                        isValues = $"{isValues}{item.LoaiViPhamID},";
                    }
                }

                _loaivp = !string.IsNullOrEmpty(isValues) ? isValues.Trim(',') : string.Empty;
                InitData();
            }
            catch (Exception)
            {
            }
        }

        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var rs = await PhanAnhVPTTDb.GetLoaiViPham(loai);
                if (rs != null)
                {
                    ObservableCollection<ListLoaiViPham> result = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in rs)
                    {
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                        result.Add(item);
                    }

                    DmLoaiViPham = result;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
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
        private string _loaivp;
        private string _loaiPAID;

        public Command ChonLoaiPA
        {
            get => new Command<DMLoaiPA>((loai) =>
            {
                try
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    string isValue = null;
                    foreach (var item in Dm_LoaiPA)
                    {
                        // A category is turned on only if it is not already the active one, so
                        // tapping the active category clears it and leaves _loaiPAID null. Every
                        // other item is reset, so at most one category is active.
                        if (item.MaLoai == loai.MaLoai
                            && _loaiPAID != loai.ID.ToString())
                        {
                            item.IsActive = true;
                            item.BackColor = Color.FromHex("#EF9C0D");
                            isValue = loai.ID.ToString();
                        }
                        else
                        {
                            item.IsActive = false;
                            item.BackColor = Color.FromHex("#AAD6FF");
                        }
                    }

                    _loaiPAID = isValue;
                    // Violation types belong to a category, so any earlier type selection is
                    // dropped whenever the category changes.
                    _loaivp = null;
                    // With no category, the type list is emptied. Otherwise the types for the
                    // chosen category are loaded; that load is not awaited, so InitData below runs
                    // without waiting for the list.
                    if (_loaiPAID == null)
                    {
                        DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    }
                    else
                    {
                        GetLoaiViPham(_loaiPAID);
                    }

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

        private async void Get_DM_LoaiPA()
        {
            try
            {
                // Only categories "1,2,4" are requested. If none come back, Dm_LoaiPA is left as
                // it was.
                var rs = await PhanAnhVPTTDb.GetDMLoaiPA("1,2,4");
                if (rs?.Count > 0)
                {
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(rs);
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set
            {
                SetProperty(ref _dmPhuongs, value);
            }
        }

        private ListPhuong _phuongItem;

        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                {
                    return;
                }

                // Choosing a ward loads its streets, and that method reloads the results. A null
                // ward leaves the street list as it is.
                DuongItem = null;
                PhuongDaChon(value.PhuongID);
            }
        }

        private ListDuong _duongItem;

        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null)
                {
                    return;
                }
                // Clearing the street to null does not reload, so results stay filtered by the
                // previous street until another filter changes.
                InitData();
            }
        }

        private ObservableCollection<ListDuong> _dmDuongs;

        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set
            {
                SetProperty(ref _dmDuongs, value);
            }
        }

        private async void GetPhuong()
        {
            try
            {
                var rs = await PhanAnhVPTTDb.GetPhuong();
                if (rs != null)
                {
                    DmPhuongs = rs;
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
                var rs = await PhanAnhVPTTDb.GetDuong(phuongId.ToString());
                if (rs != null)
                {
                    // The reload happens only when the street request returns a list, so a failed
                    // street lookup leaves the old results on screen.
                    InitData();
                    DmDuongs = rs;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "DateChange");
            MessagingCenter.Unsubscribe<string, string>(this, "TepTin");
        }

        /// <summary>
        /// With isCheck false it maps a violation type ID to its default icon. With isCheck true it
        /// maps an icon to its opposite variant, and unknown names fall back to "Trash_White.png".
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string result = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            result = "Road_White.png";
                            break;
                        case "Trash.png":
                            result = "Trash_White.png";
                            break;
                        case "Build.png":
                            result = "Build_White.png";
                            break;
                        case "Road_White.png":
                            result = "Road.png";
                            break;
                        case "Trash_White.png":
                            result = "Trash.png";
                            break;
                        case "Build_White.png":
                            result = "Build.png";
                            break;
                        default:
                            result = "Trash_White.png";
                            break;
                    }
                }
                else
                {
                    switch (param)
                    {
                        case "1":
                            result = "Trash.png";
                            break;
                        case "2":
                            result = "Road.png";
                            break;
                        case "3":
                            result = "Build.png";
                            break;
                        default:
                            result = "Trash.png";
                            break;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
