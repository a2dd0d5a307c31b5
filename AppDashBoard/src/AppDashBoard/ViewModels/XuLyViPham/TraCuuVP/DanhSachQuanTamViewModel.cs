/*
 * Shows a paged list of followed violation records, filtered by report type, violation types, ward
 * and street. Forward navigation loads the report types, the first page and the wards. Each filter
 * change calls InitData, which swaps in a new DSDaGui collection and fetches page 1 through
 * GetData. Scrolling fetches later pages, with ItemThreshold as the next page number and -1 once a
 * page comes back empty. A load whose collection was replaced while it awaited discards its
 * results. Other commands open a record's detail page, its media files or its chat group.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.Media;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.TraCuuVP
{
    public class DanhSachQuanTamViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced on every reload, never cleared, so the collection's reference doubles as the
        /// token that tells a load whether its results are still wanted.
        /// </summary>
        ObservableCollection<ListTraCuuViPham> _dsDaGui;
        /// <summary>
        /// Page number sent with the next request; starts at 1, goes up by one after each non-empty
        /// page, and is set to -1 when a page is empty or fails.
        /// </summary>
        int _itemThreshold = 1;

        /// <summary>
        /// Each get builds a new Command that receives the tapped record and opens its detail page
        /// with its ViPhamID and an empty fromPage.
        /// </summary>
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (itemvp) =>
                {
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("ViPhamID", itemvp.ViPhamID);
                    navigationParams.Add("fromPage", "");
                    await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), navigationParams);
                });
            }
        }

        public DanhSachQuanTamViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // The message carries a record id as a string and is compared with
            // ViPhamID.ToString(). When no record matches, FirstOrDefault gives null and
            // Remove(null) removes nothing.
            MessagingCenter.Subscribe<string>(this, "_itemViPham", (id) =>
            {
                DSDaGui.Remove(DSDaGui.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());
                // IsHaveData only turns false when the removal empties the list. It is never set
                // true here.
                if (DSDaGui?.Count == 0)
                {
                    IsHaveData = false;
                }
            });
        }

        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var navigationParams = new NavigationParameters();
            var media = new List<string>();
            if (!string.IsNullOrEmpty(tep))
            {
                foreach (var item in tep.Split('@'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        media.Add($"http://portal.example/App/website/{item}");
                    }
                }
            }
            navigationParams.Add("ImgURL", media);
            navigationParams.Add("Loai", "Link");
            // The viewer opens at the first file.
            navigationParams.Add("Pos", 0);
            await NavigationService.NavigateToAsync(typeof(MediaViewModel), navigationParams);
            IsBusy = false;
        });

        /// <summary>
        /// Looks up or checks the work chat group for the record's position and id, the user and
        /// the unit. The chat page opens only when a group comes back.
        /// </summary>
        public Command GoChat => new Command<ListTraCuuViPham>(async (obj) =>
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                App._common.ShowLoading("Đang xử lý", MaskType.Black);
                // This throws if ViPhamID is null. The catch below hides the loading dialog and
                // clears IsBusy.
                var vipham_id = obj.ViPhamID.Value;

                // The constant "5" is passed as given to the group lookup.
                var dataGroup = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", vipham_id, App._appSetting.UserID, App._appSetting.DonViID);
                if (dataGroup != null)
                {
                    var navigationParams = new NavigationParameters();

                    var modelGroup = new Models.Chats.Lichsu.LichSuModel();
                    modelGroup.groupCode = dataGroup.groupCode;
                    modelGroup.groupId = dataGroup.groupId;
                    modelGroup.FullName = $"Trao đổi vi phạm";
                    modelGroup.groupName = dataGroup.groupName;
                    modelGroup.FlagIDGroup = vipham_id;
                    navigationParams.Add("infoGroup", modelGroup);
                    // The loading dialog is hidden before navigating so it does not stay over the
                    // chat page.
                    App._common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navigationParams);
                }
                else
                {
                    App._common.HideLoading();
                }
                // IsBusy is released only after navigation has finished, so taps made during the
                // transition are ignored.
                IsBusy = false;
            }
            catch (Exception)
            {
                App._common.HideLoading();
                IsBusy = false;
            }
        });

        /// <summary>
        /// A null selection is ignored, so clearing the picker keeps the current ward filter.
        /// </summary>
        public Command SelectPhuong => new Command<ListPhuong>((item) =>
        {
            if (item == null)
            {
                return;
            }
            PhuongItem = item;
        });

        /// <summary>
        /// Only forward navigation loads data. Coming back keeps the current list and filters. The
        /// three loaders are async void and run at the same time without being awaited.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                Get_DM_LoaiPA();
                InitData();
                GetPhuong();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ObservableCollection<ListTraCuuViPham> DSDaGui
        {
            get { return _dsDaGui; }
            set { SetProperty(ref _dsDaGui, value); }
        }

        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }


        /// <summary>
        /// Delegates to ItemsTresholdReached, which appends the next page.
        /// </summary>
        public ICommand ItemThresholdReachedCommand => new Command(async () =>
        {
            await ItemsTresholdReached();
        });

        /// <summary>
        /// This is async void, so callers continue before loading finishes. Of several overlapping
        /// loads, only the latest fills the list.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu", MaskType.None);
            try
            {
                // The new collection is both shown at once and kept as the token. Resetting
                // ItemThreshold to 1 restarts paging. For example, with filter A and then filter B
                // chosen quickly, A's collection is replaced by B's, so A's GetData returns false
                // without adding and A's run leaves IsHaveData alone.
                var list = DSDaGui = new ObservableCollection<ListTraCuuViPham>();
                ItemThreshold = 1;
                var coDuLieu = await GetData();
                if (list == DSDaGui)
                    IsHaveData = coDuLieu;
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
            // IsLoading keeps repeated threshold events from fetching the same page twice while
            // one request is pending.
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        /// <summary>
        /// Returns true only when a page with items was appended. The request passes the report
        /// type id, user id, ward and street ids (null when not chosen), the comma list of
        /// violation type ids and the page number.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {
                var list = DSDaGui;
                var ds = await PhanAnhVPTTDb.DanhSachQuanTam(_loaiPAID,
                    App._appSetting.UserID.ToString(),
                    PhuongItem?.PhuongID.ToString(), DuongItem?.DuongID.ToString(),
                    _loaivp, ItemThreshold.ToString());
                // The filters changed while awaiting, so these rows belong to an older query and
                // are dropped without touching ItemThreshold.
                if (list != DSDaGui)
                    return false;
                if (ds?.Count > 0)
                {
                    foreach (var item in ds)
                    {
                        // Each stored file name is turned into a full URL on the portal's website
                        // path, and the SoBB/SoQD flags record whether those values are present.
                        if (item.URL1 != null)
                            item.URL1 = $"http://portal.example/App/website/{item.URL1}";
                        if (item.URL2 != null)
                            item.URL2 = $"http://portal.example/App/website/{item.URL2}";
                        if (item.URL3 != null)
                            item.URL3 = $"http://portal.example/App/website/{item.URL3}";
                        if (item.SoBB != null)
                            item.CheckSoBB = true;
                        if (item.SoQD != null)
                            item.CheckSoQD = true;
                        DSDaGui.Add(item);
                    }
                    // Moves on to the next page. For example, after pages 1 and 2 load, the next
                    // request asks for page 3.
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachQuanTamViewModel", "GetData");
            }
            // Reached on a null or empty page or on an exception. -1 marks that no further pages
            // should be requested, and false lets InitData set IsHaveData to false.
            ItemThreshold = -1;
            return false;
        }

        string hanxuly;
        public Command TinhTrangCommnand => new Command<string>((hxl) =>
        {
            // Tapping the same value twice clears it. For example, "x" sets hanxuly to "x", and a
            // second "x" sets it to empty. Each tap reloads the list.
            hanxuly = hanxuly == hxl ? hanxuly = string.Empty : hanxuly = hxl;
            InitData();
        });

        ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set { SetProperty(ref _dmLoaiViPham, value); }
        }

        ListLoaiViPham _itemHanhVi;
        public ListLoaiViPham ItemHanhVi
        {
            get { return _itemHanhVi; }
            set { SetProperty(ref _itemHanhVi, value); }
        }

        /// <summary>
        /// Comma-separated ids of the selected violation types. Null or empty means no violation
        /// type filter.
        /// </summary>
        string _loaivp;

        public Command LoaiViPhamSelected => new Command<ListLoaiViPham>(item =>
        {
            if (item == null)
            {
                return;
            }
            ItemHanhVi = item;
            SelectItemHanhVi();
        });

        /// <summary>
        /// Flips the selection of the entry whose id matches ItemHanhVi, restyles it, then rebuilds
        /// _loaivp from every selected entry and reloads. For example, with ids 2 and 5 selected,
        /// str becomes "2,5," and then "2,5". Any exception is swallowed and no reload happens.
        /// </summary>
        void SelectItemHanhVi()
        {
            try
            {
                var str = string.Empty;
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            // With isCheck true, CheckIcon swaps between the plain and _White file
                            // names, so both branches flip the icon.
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
                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        str = $"{str}{item.LoaiViPhamID.ToString()},";
                    }
                }
                _loaivp = !string.IsNullOrEmpty(str) ? str.Trim(',') : string.Empty;
                InitData();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Loads the violation types for a report type and gives each one its starting icon from
        /// its id through CheckIcon with isCheck false. On a null result the previous list stays.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var ds = await PhanAnhVPTTDb.GetLoaiViPham(loai, null);
                if (ds != null)
                {
                    var collection = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in ds)
                    {
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString(), false);
                        collection.Add(item);
                    }
                    DmLoaiViPham = collection;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get { return _dm_LoaiPA; }
            set { SetProperty(ref _dm_LoaiPA, value); }
        }

        string _loaiPAID;
        /// <summary>
        /// Only one report type can be active. Tapping the active type again fails the id check,
        /// leaves _loaipaid null and so removes the filter. Switching types also clears _loaivp,
        /// because the old violation type ids belong to the previous type.
        /// </summary>
        public Command ChonLoaiPA => new Command<DMLoaiPA>((loai) =>
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                string _loaipaid = null;
                foreach (var item in Dm_LoaiPA)
                {
                    if (item.MaLoai == loai.MaLoai && _loaiPAID != loai.ID.ToString())
                    {
                        item.IsActive = true;
                        item.BackColor = Color.FromHex("#EF9C0D");
                        _loaipaid = loai.ID.ToString();
                        continue;
                    }
                    else
                    {
                        item.IsActive = false;
                        item.BackColor = Color.FromHex("#AAD6FF");
                    }
                }
                _loaiPAID = _loaipaid;
                _loaivp = null;
                if (_loaiPAID == null)
                {
                    // With no report type chosen, the violation type choices are emptied.
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                }
                else
                {
                    // GetLoaiViPham is async void, so the InitData below starts before the new
                    // violation types arrive.
                    GetLoaiViPham(_loaiPAID);
                }
                InitData();
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                // Debugger.Break only stops when a debugger is attached.
                Debugger.Break();
            }
        });
        private async void Get_DM_LoaiPA()
        {
            try
            {
                // Requests the report types for the fixed code list "1,2,4".
                var ds = await PhanAnhVPTTDb.GetDMLoaiPA("1,2,4");
                if (ds?.Count > 0)
                {
                    // Replaced only when at least one type comes back. Otherwise Dm_LoaiPA keeps
                    // its previous value, which is null on first load.
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(ds);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }

        ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                // The property is set before the street list loads. The previously chosen street
                // is cleared, so it no longer filters.
                SetProperty(ref _phuongItem, value);
                // Storing null ends the setter here, so clearing the ward neither reloads the list
                // nor touches the street.
                if (value == null)
                    return;
                DuongItem = null;
                PhuongDaChon(value.PhuongID);
            }
        }

        ListDuong _duongItem;
        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set
            {
                SetProperty(ref _duongItem, value);
                // A null street, as set when the ward changes, does not reload. The reload for
                // that case comes from PhuongDaChon.
                if (value == null)
                    return;
                InitData();
            }
        }

        ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set { SetProperty(ref _dmDuongs, value); }
        }

        /// <summary>
        /// Replaces the ward list only when the service returns one. Errors are written to the
        /// console.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var ds = await PhanAnhVPTTDb.GetPhuong();
                if (ds != null)
                {
                    DmPhuongs = ds;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// A null phuongId becomes an empty string through Nullable.ToString(). When GetDuong
        /// returns null, neither the street list nor the record list is refreshed for the new ward.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var ds = await PhanAnhVPTTDb.GetDuong(phuongId.ToString());
                if (ds != null)
                {
                    // The reload starts before DmDuongs is replaced; the old street was cleared
                    // when the ward changed.
                    InitData();
                    DmDuongs = ds;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Removes the message subscriptions so a destroyed instance no longer edits its list when
        /// a record is removed elsewhere.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string, string>(this, "TepTin");
            MessagingCenter.Unsubscribe<string>(this, "_itemViPham");
        }

        /// <summary>
        /// Works in two modes. With isCheck false it maps a violation type id to an icon: "1" gives
        /// trash, "2" road, "3" build, and anything else trash. With isCheck true it toggles
        /// between plain and _White names, with unknown names giving "Trash_White.png". For
        /// example, "2" gives "Road.png", the first toggle gives "Road_White.png" and the next
        /// gives "Road.png" again.
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string res = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            res = "Road_White.png";
                            break;
                        case "Trash.png":
                            res = "Trash_White.png";
                            break;
                        case "Build.png":
                            res = "Build_White.png";
                            break;
                        case "Road_White.png":
                            res = "Road.png";
                            break;
                        case "Trash_White.png":
                            res = "Trash.png";
                            break;
                        case "Build_White.png":
                            res = "Build.png";
                            break;
                        default:
                            res = "Trash_White.png";
                            break;
                    }
                    return res;
                }
                switch (param)
                {
                    case "1":
                        res = "Trash.png";
                        break;
                    case "2":
                        res = "Road.png";
                        break;
                    case "3":
                        res = "Build.png";
                        break;
                    default:
                        res = "Trash.png";
                        break;
                }
                return res;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
