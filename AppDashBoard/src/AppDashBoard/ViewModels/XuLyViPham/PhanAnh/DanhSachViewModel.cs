/*
 * Loads a paged list of ListTraCuuViPham records from PhanAnhVPTTDb.DanhSachPhanAnh and lets the
 * user narrow it by date range, a DMLoaiPA category and its ListLoaiViPham subtypes,
 * PhuongItem/DuongItem and LoaiXuLy. Every filter change ends in InitData, which swaps in a fresh
 * DSDaGui collection, resets ItemThreshold to 1 and fetches the first page.
 * ItemThresholdReachedCommand then appends later pages through GetData, which uses ItemThreshold
 * as the page number. On first navigation the list, the category directory and the Phuong
 * directory are loaded, and choosing a Phuong loads its Duong list. Other commands open the media
 * viewer, the detail page or a work chat group for a record.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.Media;
using AppDashBoard.ViewModels.XuLyViPham.TraCuuVP;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.PhanAnh
{
    public class DanhSachViewModel : ViewModelBase
    {
        /// <summary>
        /// The default window is the last 90 days up to today; XoaNgay restores exactly these two
        /// values.
        /// </summary>
        private DateTime? _tuNgay = DateTime.Now.Date.AddDays(-90);
        private DateTime? _denNgay = DateTime.Now.Date;
        /// <summary>
        /// Comma-joined LoaiViPhamID values of the selected subtypes, or null when none is
        /// selected; it is cleared whenever the category changes.
        /// </summary>
        private string loaivp;
        private string _loaiXuLy;
        /// <summary>
        /// Sent to the service as "yyyy-MM-dd", and a null date is passed as null; setting it does
        /// not reload the list by itself.
        /// </summary>
        public DateTime? TuNgay
        {
            get => _tuNgay;
            set => SetProperty(ref _tuNgay, value);
        }

        public DateTime? DenNgay
        {
            get => _denNgay;
            set => SetProperty(ref _denNgay, value);
        }

        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }
        public Command TinhTrangCommnand
        {
            get
            {
                // Tapping the same value twice clears the filter: tapping "A" sets LoaiXuLy to
                // "A", tapping "A" again sets it to an empty string, and tapping "B" sets "B".
                // InitData is async void and is not awaited, so IsBusy is cleared as soon as the
                // reload starts, not when it finishes.
                return new Command<string>((hxl) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (LoaiXuLy != hxl)
                    {
                        LoaiXuLy = hxl;
                    }
                    else
                    {
                        LoaiXuLy = string.Empty;
                    }
                    InitData();
                    IsBusy = false;
                });

            }
        }
        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters();
                    List<string> pathFiles = new List<string>();
                    // A null or empty tep still navigates, with an empty URL list.
                    if (!string.IsNullOrEmpty(tep))
                    {

                        var files = tep.Split('@');
                        foreach (var item in files)
                        {
                            if (!string.IsNullOrEmpty(item))
                                pathFiles.Add("http://reports.example/App.Portal/website/" + item);
                        }
                    }
                    parameters.Add("ImgURL", pathFiles);
                    parameters.Add("Loai", "Link");
                    // Pos 0 makes the viewer open on the first file.
                    parameters.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(MediaViewModel), parameters);

                    IsBusy = false;
                });
            }
        }
        public Command SelectPhuong
  => new Command<ListPhuong>((item) =>
  {
      // Setting PhuongItem clears the street and starts loading that Phuong's streets through the
      // property setter.
      if (item == null)
          return;
      PhuongItem = item;
  });
        /// <summary>
        /// Passes the tapped record's ViPhamID and TinhTrangID to ChiTietPhanAnhViewModel; unlike
        /// the other commands it does not check IsBusy.
        /// </summary>
        public Command ItemTappedCommand => new Command<ListTraCuuViPham>(async (itemvp) =>
        {
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("ViPhamID", itemvp.ViPhamID);
            navigationParameters.Add("TinhTrangID", itemvp.TinhTrangID);
            await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhViewModel), navigationParameters);
        });

        public Command GoChat
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang xử lý", MaskType.Black);
                        // Value throws if ViPhamID is null; the catch below then hides the loading
                        // mask and clears IsBusy, so the command can be used again.
                        long _viPhamID = obj.ViPhamID.Value;
                        // A null result means no group was found; the page then stays put and only
                        // the loading mask is hidden.
                        var CheckGrouc = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (CheckGrouc != null)
                        {
                            var navigationParameters = new NavigationParameters();
                            LichSuModel model = new LichSuModel();
                            model.groupCode = CheckGrouc.groupCode;
                            model.groupId = CheckGrouc.groupId;
                            model.FullName = "Trao đổi vi phạm";
                            model.groupName = CheckGrouc.groupName;
                            model.FlagIDGroup = _viPhamID;
                            navigationParameters.Add("infoGroup", model);
                            // The mask is hidden before navigating so it does not stay over the
                            // chat page.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navigationParameters);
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

        public Command XoaNgay
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    // "TN" resets the start date; any other argument resets the end date. The list
                    // reloads only when a "DateChange" message arrives.
                    if (loai == "TN")
                        TuNgay = DateTime.Now.Date.AddDays(-90);
                    else
                        DenNgay = DateTime.Now.Date;
                });
            }
        }

        public DanhSachViewModel(INavigationService navigationService)
                : base(navigationService)
        {
            // ItemThreshold doubles as the page number for DanhSachPhanAnh, starting at 1.
            ItemThreshold = 1;
            // Any "DateChange" message reloads the list whatever its payload; Destroy removes this
            // subscription.
            MessagingCenter.Subscribe<string>(this, "DateChange", (date) =>
            {
                InitData();
            });

        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a New navigation loads data, so coming back to this page keeps the current list
            // and filters.
            if (navigationType == NavigationType.New)
            {
                InitData();
                Get_DM_LoaiPA();
                GetPhuong();

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Subtypes of the active category, at most three; empty when no category is active.
        /// </summary>
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        private ListLoaiViPham _itemHanhVi;

        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get => _dmLoaiViPham;
            set => SetProperty(ref _dmLoaiViPham, value);
        }

        public ListLoaiViPham ItemHanhVi
        {
            get
            {
                return _itemHanhVi;
            }
            set
            {
                SetProperty(ref _itemHanhVi, value);
            }
        }
        public Command LoaiViPhamSelected
     => new Command<ListLoaiViPham>((item) =>
     {
         // A null selection is ignored, so the subtype list keeps its current state.
         if (item == null)
             return;
         ItemHanhVi = item;
         SelectItemHanhVi();

     });
        /// <summary>
        /// Toggles the tapped subtype, restyles it, rebuilds loaivp from every selected item and
        /// reloads. Selecting IDs 3 and 7 gives "3,7"; deselecting both gives null. Exceptions are
        /// swallowed, leaving the list unreloaded.
        /// </summary>
        private void SelectItemHanhVi()
        {
            try
            {
                string _LVPID = string.Empty;
                foreach (var item in DmLoaiViPham)
                {
                    // Matching is by LoaiViPhamID, so every entry sharing that ID is toggled
                    // together.
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {

                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            // With isCheck true, CheckIcon swaps a plain icon name for its white
                            // variant and back.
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
                    if (item.IsSelected == true)
                    {
                        // Each selected ID is followed by a comma; Trim(',') below strips the
                        // trailing one.
                        _LVPID = _LVPID + item.LoaiViPhamID.ToString() + ",";
                    }
                }
                if (!string.IsNullOrEmpty(_LVPID))
                {
                    loaivp = _LVPID.Trim(',');
                }
                else
                {
                    loaivp = null;
                }


                InitData();

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Replaces DmLoaiViPham with the first results for the given category, discarding earlier
        /// subtype selections. A null result leaves the old list, and errors are only written to
        /// the console. As async void, its caller continues without waiting.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var result = await PhanAnhVPTTDb.GetLoaiViPham(loai, null);
                if (result != null)
                {
                    ObservableCollection<ListLoaiViPham> listLoaiVP = new ObservableCollection<ListLoaiViPham>();
                    // Keeps at most three entries and handles shorter lists: 5 results give
                    // indices 0 to 2, and 2 results give 0 and 1.
                    for (int i = 0; i <= 2 && i < result.Count; i++)
                    {
                        // Without the flag, CheckIcon maps the ID text to a plain icon: "1" gives
                        // Trash, "2" gives Road, "3" gives Build, and anything else gives Trash.
                        result[i].Icon = CheckIcon(result[i].LoaiViPhamID.ToString());
                        listLoaiVP.Add(result[i]);
                    }
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>(listLoaiVP);

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }
        public Command ChonLoaiPA
        {
            get
            {
                // Works like a single-choice toggle. Tapping a category whose ID equals _loaiPAID
                // deactivates all of them; tapping another activates only that one. For example,
                // with _loaiPAID "4", tapping ID 4 leaves none active and _loaiPAID null, while
                // tapping ID 2 activates it and sets "2".
                return new Command<DMLoaiPA>((loai) =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        string loaiPAID = null;
                        foreach (var item in Dm_LoaiPA)
                        {
                            // Items are matched by MaLoai, but whether this is a second tap is
                            // decided by comparing the ID with _loaiPAID.
                            if (item.MaLoai == loai.MaLoai)
                            {
                                if (_loaiPAID != loai.ID.ToString())
                                {
                                    item.IsActive = true;
                                    item.BackColor = Color.FromHex("#EF9C0D");
                                    loaiPAID = loai.ID.ToString();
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
                        _loaiPAID = loaiPAID;
                        // Subtype selections belong to the previous category, so they are dropped
                        // before reloading.
                        loaivp = null;
                        if (_loaiPAID == null)
                        {
                            DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                        }
                        else
                        {
                            // Not awaited, so InitData below runs at once with loaivp null while
                            // the subtypes are still loading.
                            GetLoaiViPham(_loaiPAID);
                        }
                        InitData();
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        // Breaks into an attached debugger if the loop or the reload start throws.
                        Debugger.Break();
                    }

                });

            }
        }


        private async void Get_DM_LoaiPA()
        {
            try
            {
                // Only a non-empty result replaces Dm_LoaiPA; null, empty or failing calls leave
                // it as it was.
                var result = await PhanAnhVPTTDb.GetDMLoaiPA("1,2,4");
                if (result?.Count > 0)
                {
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(result);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }

        }
        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }

        private ListPhuong _phuongItem;
        /// <summary>
        /// A non-null Phuong clears DuongItem and loads that Phuong's streets, and PhuongDaChon
        /// reloads the list once they arrive. Clearing DuongItem does not reload, because the
        /// DuongItem setter returns early on null. Setting null only stores the value.
        /// </summary>
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                    return;
                DuongItem = null;
                PhuongDaChon(value.PhuongID);
            }
        }
        private ListDuong _duongItem;
        /// <summary>
        /// A non-null street reloads the list with the street filter; null only stores the value.
        /// </summary>
        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null)
                    return;
                InitData();
            }
        }
        private ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }
        private async void GetPhuong()
        {
            try
            {

                var result = await PhanAnhVPTTDb.GetPhuong();
                if (result != null)
                {

                    // A null result keeps the previous Phuong list.
                    DmPhuongs = result;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// ID of the active category as text, or null when none is active. It is the first filter
        /// sent to DanhSachPhanAnh, and ChonLoaiPA compares against it to detect a second tap.
        /// </summary>
        private string _loaiPAID;
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {

                // A null phuongId becomes an empty string, because Nullable<int>.ToString returns
                // "" when there is no value.
                var result = await PhanAnhVPTTDb.GetDuong(phuongId.ToString());
                if (result != null)
                {

                    DmDuongs = result;
                    // The list reloads only when streets came back non-null; a null result or an
                    // exception leaves the list unchanged.
                    InitData();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        private ObservableCollection<ListTraCuuViPham> _dsDaGui;

        public ObservableCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }

        private int _itemThreshold;
        /// <summary>
        /// Page counter: 1 before the first fetch, incremented after each non-empty page, and set
        /// to -1 once a fetch returns nothing or fails.
        /// </summary>
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }
        // Đổ data khu vực Đã gửi
        public ICommand ItemThresholdReachedCommand
            => (new Command(async () => await ItemsTresholdReached()));

        /// <summary>
        /// Assigning the new empty collection before fetching makes later GetData calls append into
        /// it. IsHaveData is set only if no newer InitData replaced DSDaGui meanwhile. With two
        /// quick filter taps, the first call's GetData sees its list replaced, adds nothing and
        /// returns false, and the first InitData then leaves IsHaveData alone.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu", MaskType.None);
            try
            {
                var list = new ObservableCollection<ListTraCuuViPham>();
                DSDaGui = list;
                ItemThreshold = 1;
                var coDuLieu = await GetData();
                if (list == DSDaGui)
                    IsHaveData = coDuLieu;

            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                App._common.HideLoading();
            }
        }

        private async Task ItemsTresholdReached()
        {
            // IsLoading keeps scroll-triggered page fetches from overlapping; it is separate from
            // IsLoadingInit, which InitData uses.
            if (IsLoading) return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        /// <summary>
        /// Captures DSDaGui before awaiting the service. If a newer InitData swapped the collection
        /// during the call, the results are dropped and false is returned, so stale pages never mix
        /// into the new list. Filters left null are sent as null, and ItemThreshold is sent as the
        /// page number.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {
                var list = DSDaGui;
                var freshItems = await PhanAnhVPTTDb.DanhSachPhanAnh(_loaiPAID, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), PhuongItem?.PhuongID.ToString(), DuongItem?.DuongID.ToString(), null, LoaiXuLy, loaivp, ItemThreshold.ToString());
                if (list != DSDaGui)
                    return false;
                if (freshItems?.Count > 0)
                {
                    // Each record gets its three URL fields prefixed with the web base address
                    // when present, and CheckSoBB/CheckSoQD set when SoBB/SoQD exist, before being
                    // appended.
                    foreach (var item in freshItems)
                    {
                        if (item.URL1 != null)
                        {
                            item.URL1 = "http://reports.example/App.Portal/website/" + item.URL1;
                        }
                        if (item.URL2 != null)
                        {
                            item.URL2 = "http://reports.example/App.Portal/website/" + item.URL2;
                        }
                        if (item.URL3 != null)
                        {
                            item.URL3 = "http://reports.example/App.Portal/website/" + item.URL3;
                        }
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
                    // The next scroll-triggered call asks for the following page.
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachViewModel", "GetData");
            }
            // Reached on a null or empty page or on an exception: the counter becomes -1 and false
            // tells InitData there is no data.
            ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            // Removing the "DateChange" subscription stops a destroyed instance from reloading on
            // later date messages.
            MessagingCenter.Unsubscribe<string>(this, "DateChange");
            MessagingCenter.Unsubscribe<string>(this, "TepTin");
            base.Destroy();
        }


        /// <summary>
        /// Two lookup modes. With isCheck true, it flips an icon name between its plain and _White
        /// forms, and unknown names give "Trash_White.png". Otherwise it maps an ID string to a
        /// plain icon, defaulting to "Trash.png".
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string icon = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            icon = "Road_White.png";
                            break;
                        case "Trash.png":
                            icon = "Trash_White.png";
                            break;
                        case "Build.png":
                            icon = "Build_White.png";
                            break;
                        case "Road_White.png":
                            icon = "Road.png";
                            break;
                        case "Trash_White.png":
                            icon = "Trash.png";
                            break;
                        case "Build_White.png":
                            icon = "Build.png";
                            break;
                        default:
                            icon = "Trash_White.png";
                            break;
                    }
                    return icon;
                }
                else
                {
                    switch (param)
                    {
                        case "1":
                            icon = "Trash.png";
                            break;
                        case "2":
                            icon = "Road.png";
                            break;
                        case "3":
                            icon = "Build.png";
                            break;
                        default:
                            icon = "Trash.png";
                            break;
                    }
                    return icon;
                }

            }
            catch (Exception ex)
            {
                // Callers receive null as the icon name if anything throws.
                return null;
            }

        }
    }



}
