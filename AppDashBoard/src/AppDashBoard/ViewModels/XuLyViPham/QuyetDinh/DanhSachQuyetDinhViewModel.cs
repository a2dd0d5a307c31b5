/*
 * Shows a paged, filterable list of violation records fetched through
 * PhanAnhVPTTDb.DanhSachQuyetDinh, filtered by category, selected violation kinds, handling
 * status, ward, street and the current user name. Commands and property setters change one filter
 * and then call InitData, which swaps in a fresh collection and loads page one.
 * ItemThresholdReachedCommand appends later pages through GetData, and ItemThreshold holds both
 * the next page number and the end marker. A messaging subscription removes records by ID while
 * the view model lives. A modal keeps the tapped record's ID and passes it to one of two follow-up
 * screens.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.XuLyViPham.TraCuuVP;
using AppDashBoard.ViewModels.XuLyViPham.XuLy;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.QuyetDinh
{
    public class DanhSachQuyetDinhViewModel : ViewModelBase
    {
        /// <summary>
        /// Comma-separated LoaiViPhamID values of the selected kinds, for example "1,3", or empty
        /// when none are selected; it is sent as a query filter.
        /// </summary>
        private string loaivp;
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        private ListLoaiViPham _itemHanhVi;
        private ListPhuong _phuongItem;
        private ListDuong _duongItem;
        private ObservableCollection<ListDuong> _dmDuongs;
        private ObservableCollection<ListPhuong> _dmPhuongs;
        private ObservableCollection<ListTraCuuViPham> _dsDaGui;
        /// <summary>
        /// ID of the active category as a string, or null when no category is active; null sends no
        /// category filter.
        /// </summary>
        private string _loaiPAID;
        private string _loaiXuLy;
        private bool _isModalXuLy;
        /// <summary>
        /// Written by XuLyCommand and read later by GoXuLyCommnand, so it always refers to the
        /// record whose modal was opened last.
        /// </summary>
        private string _viPhamID;
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
       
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
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            // Choosing a ward loads that ward's streets and reloads the list. The previously
            // chosen street is cleared here, so its ID does not filter the new query.
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                    return;
                DuongItem = null;
                PhuongDaChon(value.PhuongID);
                InitData();
            }
        }
        
        public ListDuong DuongItem
        {
            get => _duongItem;
            // Clearing the street from the ward setter hits the early return, so it does not start
            // a second reload of its own.
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null)
                    return;
                InitData();
            }
        }
        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }
       
        public ObservableCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }
        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }
        public bool IsModalXuLy
        {
            get => _isModalXuLy;
            set => SetProperty(ref _isModalXuLy, value);
        }
        /// <summary>
        /// Tapping a category makes it the only active one, and tapping the active category again
        /// deactivates all of them. For example, with _loaiPAID "2", tapping ID 2 fails the inner
        /// check, so the item falls through to the inactive colour, id stays null and the kind list
        /// is emptied. Each read of this property builds a new Command.
        /// </summary>
        public Command ChonLoaiPA
        {
            get
            {
                return new Command<DMLoaiPA>(loai =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        string id = null;
                        foreach (var item in Dm_LoaiPA)
                        {
                            if (item.MaLoai == loai.MaLoai)
                            {
                                if (_loaiPAID != loai.ID.ToString())
                                {
                                    item.IsActive = true;
                                    item.BackColor = Color.FromHex("#EF9C0D");
                                    id = loai.ID.ToString();
                                    continue;
                                }

                            }

                            item.IsActive = false;
                            item.BackColor = Color.FromHex("#AAD6FF");
                        }

                        _loaiPAID = id;
                        // Selected kinds belong to the previous category, so they are cleared
                        // before the reload and cannot filter the new query.
                        loaivp = string.Empty;

                        if (_loaiPAID == null)
                        {
                            DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                        }
                        else
                        {
                            // This load is not awaited, so InitData below starts before the new
                            // kind list arrives; the empty loaivp keeps that query consistent.
                            GetLoaiViPham(_loaiPAID);
                        }

                        InitData();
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
        public Command XuLyCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(obj =>
                {
                    IsModalXuLy = true;
                    _viPhamID = obj.ViPhamID.ToString();
                });
            }
        }
        public Command ClickCloseModalXuLy
        {
            get
            {
                return new Command<ListTraCuuViPham>(obj =>
                {
                    IsModalXuLy = false;
                });
            }
        }
        public Command TinhTrangCommnand
        {
            get
            {
                // Toggle: passing the value that is already set clears the status filter. For
                // example, "2" then "2" again leaves LoaiXuLy empty and lists every status.
                return new Command<string>(hxl =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    LoaiXuLy = LoaiXuLy == hxl ? string.Empty : hxl;
                    InitData();
                    IsBusy = false;
                });
            }
        }
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async value =>
                {
                    // IsBusy blocks a second tap from starting a parallel navigation while the
                    // first is awaited.
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var parameter = new NavigationParameters();
                    parameter.Add("ViPhamID", value.ViPhamID.ToString());
                    await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), parameter);
                    IsBusy = false;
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
                        return;
                    ItemHanhVi = item;
                    SelectItemHanhVi();
                });
            }
        }
        public Command GoXuLyCommnand
        {
            get
            {
                // "6" and "8" each open a different follow-up screen with the stored record ID,
                // and "8" also sends ChuyenVP as "true". Any other value only closes the modal.
                return new Command<string>(async (xlparam) =>
                {
                    var parameter = new NavigationParameters();
                    parameter.Add("ViPhamID", _viPhamID);
                    if (xlparam == "6")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapQuyetDinhViewModel), parameter);
                    }
                    else if (xlparam == "8")
                    {
                        parameter.Add("ChuyenVP", "true");
                        parameter.Add("ViPhamID", _viPhamID);
                        await NavigationService.NavigateToAsync(typeof(LapBienBanChuyenViewModel), parameter);
                    }
                    IsModalXuLy = false;

                });
            }
        }
        public Command SelectPhuong
        {
            get
            {
                // Routes the choice through the PhuongItem setter, which loads streets and reloads
                // the list. A null item is ignored, so the current ward stays.
                return new Command<ListPhuong>(item =>
                {
                    if (item == null)
                        return;
                    PhuongItem = item;
                });
            }
        }

        #region "Tìm kiếm"

        
        public DanhSachQuyetDinhViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsModalXuLy = false;
            // When a message with a record ID arrives, the matching record is dropped from the
            // list. If none matches, FirstOrDefault gives null and Remove returns false without
            // changing anything. An emptied list sets IsHaveData to false.
            MessagingCenter.Subscribe<string>(this, "_itemQuyetDinh", id =>
            {
                DSDaGui.Remove(DSDaGui.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());
                if (DSDaGui?.Count == 0)
                {
                    IsHaveData = false;
                }
            });
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loads run only on first navigation. All three are async void and not awaited, so
            // they may finish in any order.
            if (navigationType == NavigationType.Initialize)
            {
                Get_DM_LoaiPA();
                InitData();
                GetPhuong();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
       
        public override void Destroy()
        {
            base.Destroy();
            // Ends the subscription made in the constructor, so a destroyed instance no longer
            // edits its list.
            MessagingCenter.Unsubscribe<string>(this, "_itemQuyetDinh");
        }

        #region "GetLoai hinh vi phạm"

        /// <summary>
        /// Builds a new kind list with an icon for each LoaiViPhamID and replaces DmLoaiViPham in a
        /// single assignment. A null result keeps the old list, and errors are only written to the
        /// console.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var item = await PhanAnhVPTTDb.GetLoaiViPham(loai);
                if (item != null)
                {
                    var loaiViPhams = new ObservableCollection<ListLoaiViPham>();
                    foreach (var loai1 in item)
                    {
                        loai1.Icon = CheckIcon(loai1.LoaiViPhamID.ToString());
                        loaiViPhams.Add(loai1);
                    }
                    DmLoaiViPham = loaiViPhams;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private async void GetPhuong()
        {
            try
            {
                var itemPhuongs = await PhanAnhVPTTDb.GetPhuong();
                if (itemPhuongs != null)
                {
                    DmPhuongs = itemPhuongs;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Replaces the street list with the streets of the given ward. A null phuongId becomes an
        /// empty string through ToString.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var itemPhuongs = await PhanAnhVPTTDb.GetDuong(phuongId.ToString());
                if (itemPhuongs != null)
                {
                    DmDuongs = itemPhuongs;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Flips IsSelected on the kind whose LoaiViPhamID matches ItemHanhVi, restyles it and
        /// swaps its icon between plain and white, then rebuilds loaivp from every selected kind.
        /// For example, with kinds 1 and 3 selected, id becomes "1,3," and Trim gives "1,3". Any
        /// exception is swallowed, and the list is then not reloaded.
        /// </summary>
        private void SelectItemHanhVi()
        {
            try
            {
                string id = "";
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            // Both branches pass true: CheckIcon then swaps each icon name for its
                            // counterpart, so every toggle flips the icon back and forth.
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
                        id = id + item.LoaiViPhamID.ToString() + ",";
                    }
                }

                if (!string.IsNullOrEmpty(id))
                {
                    loaivp = id.Trim(',');
                }
                else
                {
                    loaivp = string.Empty;
                }

              InitData();
            }
            catch (Exception e)
            {

            }
        }
        
        #endregion
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }

        /// <summary>
        /// Requests the categories for the fixed argument "1,2,4" and replaces Dm_LoaiPA only when
        /// at least one comes back, so an empty or null result leaves the old buttons.
        /// </summary>
        private async void Get_DM_LoaiPA()
        {
            try
            {
                var item = await PhanAnhVPTTDb.GetDMLoaiPA("1,2,4");
                if (item?.Count>0)
                {
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(item);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        #region "LZ Load more listview"

        /// <summary>
        /// Next page number to request, starting at 1. GetData raises it by one after each
        /// non-empty page and sets it to -1 after an empty or failed page.
        /// </summary>
        private int _itemThreshold = 1;
      

        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }
        public ICommand ItemThresholdReachedCommand => new Command(async () => await ItemsTresholdReached());

        /// <summary>
        /// Each call assigns a new collection and keeps a reference to it. If another InitData
        /// replaces DSDaGui during the await, this older call leaves IsHaveData alone, so a stale
        /// query cannot overwrite the newer result.
        /// </summary>
        private async void InitData()
        {

            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu");
            try
            {
                var list = DSDaGui = new ObservableCollection<ListTraCuuViPham>();
                // Paging restarts from the first page for the new filters.
                ItemThreshold = 1;
                var coDuLieu = await GetData();
                if (list == DSDaGui)
                    IsHaveData = coDuLieu;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex,"DanhSachQuyetDinhViewModel","InitData");
            }
            finally
            {
                IsLoadingInit = false;
                App._common.HideLoading();
            }

        }

        /// <summary>
        /// IsLoading stops overlapping page requests when the threshold is reached again before the
        /// previous page has arrived.
        /// </summary>
        private async Task ItemsTresholdReached()
        {

            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;

        }

        /// <summary>
        /// Queries one page with the current filters and the user name, tags each record and
        /// appends it to DSDaGui. Returns true only when the page had records; in that case
        /// ItemThreshold moves on, for example from 1 to 2 after the first page.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {
             var list = DSDaGui;
             var itemReal =   await PhanAnhVPTTDb.DanhSachQuyetDinh(_loaiPAID,loaivp, LoaiXuLy, App._appSetting.UserName,PhuongItem?.PhuongID.ToString(), DuongItem?.DuongID.ToString(),null, ItemThreshold.ToString());
             // DSDaGui was replaced during the await by a newer InitData, so this page belongs to
             // old filters. It is dropped without touching ItemThreshold.
             if (list != DSDaGui)
                 return false;
             if (itemReal?.Count>0)
             {
                 foreach (var item in itemReal)
                 {

                     // Non-null image paths get the portal base address prepended, so later code
                     // receives full URLs.
                     if (item.URL1 != null)
                     {
                         item.URL1 =
                             "http://portal.example/App/website/" +
                             item.URL1;
                     }

                     if (item.URL2 != null)
                     {
                         item.URL2 =
                             "http://portal.example/App/website/" +
                             item.URL2;
                     }

                     if (item.URL3 != null)
                     {
                         item.URL3 =

                             "http://portal.example/App/website/" +
                             item.URL3;
                     }

                     // Flags are set only when a number exists, so records without one keep their
                     // default flag value.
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

                 ItemThreshold++;
                 return true;
             }

             
            }
            catch (Exception ex)
            {
               WriteLogApp.ExceptionLog(ex,"DanhSachQuyetDinhViewModel","GetData");
            }
            // Reached on a null or empty page and after an exception, so the paging counter
            // becomes -1.
            ItemThreshold = -1;
            return false;
        }

        #endregion
        /// <summary>
        /// Works in two modes. With isCheck it swaps an icon name between its plain and white
        /// variants, mapping any unknown name to Trash_White.png. Without it, it maps a kind ID
        /// "1", "2" or "3" to an icon, with every other value giving Trash.png. Null is returned
        /// only from the catch.
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string type = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            type = "Road_White.png";
                            break;
                        case "Trash.png":
                            type = "Trash_White.png";
                            break;
                        case "Build.png":
                            type = "Build_White.png";
                            break;
                        case "Road_White.png":
                            type = "Road.png";
                            break;
                        case "Trash_White.png":
                            type = "Trash.png";
                            break;
                        case "Build_White.png":
                            type = "Build.png";
                            break;
                        default:
                            type = "Trash_White.png";
                            break;
                    }

                    return type;
                }

                switch (param)
                {
                    case "1":
                        type = "Trash.png";
                        break;
                    case "2":
                        type = "Road.png";
                        break;
                    case "3":
                        type = "Build.png";
                        break;
                    default:
                        type = "Trash.png";
                        break;
                }

                return type;
            }
            catch (Exception e)
            {
                return null;
            }

        }
        #endregion
    }
}
