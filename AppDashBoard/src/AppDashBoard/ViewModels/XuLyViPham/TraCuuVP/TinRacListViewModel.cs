/*
 * Drives a paged, filterable list of violation records. A date range, a ward and street, one
 * category (LoaiPA) and a set of violation types all feed the request that GetData sends to
 * PhanAnhVPTTDb.DanhSachTinRac. Any filter change calls InitData, which swaps in a new DSDaGui
 * collection and loads page 1; ItemThresholdReachedCommand then appends further pages, with
 * ItemThreshold carrying the next page number. A response that arrives after a newer InitData has
 * replaced DSDaGui is dropped by comparing collection references. Messaging-center subscriptions
 * reload the list on "DateChange" and remove one record on "_itemTinRac", and the category and
 * ward lists plus the first page are fetched on first navigation.
 */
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
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.TraCuuVP
{
    public class TinRacListViewModel : ViewModelBase
    {
        /// <summary>
        /// Date filter bounds; GetData sends them formatted as yyyy-MM-dd, and a null bound is sent
        /// as null.
        /// </summary>
        DateTime? _tuNgay;
        DateTime? _denNgay;
        /// <summary>
        /// Comma-separated IDs of the selected violation types, built by SelectItemHanhVi;
        /// ChonLoaiPA resets it to null whenever the category changes.
        /// </summary>
        string loaivp;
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

        /// <summary>
        /// Opens the detail page for the tapped record, passing its ViPhamID and an empty fromPage
        /// value. Like the other commands here it is an expression-bodied property, so every read
        /// creates a new Command.
        /// </summary>
        public Command ItemTappedCommand => new Command<ListTraCuuViPham>(async (itemvp) =>
        {
            NavigationParameters param = new NavigationParameters();
            param.Add("ViPhamID", itemvp.ViPhamID);
            param.Add("fromPage", "");
            await NavigationService.NavigateToAsync<ChiTietViPhamViewModel>(param);
        });

        public TinRacListViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Default range is the last 90 days up to today, both at midnight; XoaNgay restores
            // these same values.
            TuNgay = DateTime.Now.Date.AddDays(-90); //set tu ngay default 90 ngay
            DenNgay = DateTime.Now.Date;
            // Page counter starts at 1; InitData resets it to 1 on every reload.
            ItemThreshold = 1;
            // The message payload is ignored; any DateChange message reloads from page 1 using the
            // current TuNgay and DenNgay.
            MessagingCenter.Subscribe<string>(this, "DateChange", (date) =>
            {
                InitData();
            });


            MessagingCenter.Subscribe<string>(this, "_itemTinRac", (id) =>
            {
                // Removes the record whose ViPhamID, as a string, equals the message payload; if
                // none matches, Remove receives null and the collection is left unchanged.
                this.DSDaGui.Remove(this.DSDaGui.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());
                // Emptying the list by removal turns IsHaveData off, the same flag InitData sets
                // from the first page's result.
                if(DSDaGui?.Count == 0)
                {
                    IsHaveData = false;
                }

            });

        }
        ObservableCollection<ListTraCuuViPham> _dsDaGui;
        ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        ListLoaiViPham _itemHanhVi;
        string _loaivp;
        /// <summary>
        /// ID of the active category chosen in ChonLoaiPA, or null when none is active; passed as
        /// the first filter to DanhSachTinRac.
        /// </summary>
        string _loaiPAID;

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a new navigation loads data, so returning to this page keeps the current list
            // and filters. The three loaders are async void and not awaited, so they run
            // concurrently and finish in no fixed order.
            if(navigationType == NavigationType.New)
            {
                Get_DM_LoaiPA();
                InitData();
                GetPhuong();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            // IsBusy blocks a second tap while the media page is opening; it is cleared only after
            // navigation returns.
            if (IsBusy) return;
            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            var newtep = new List<string>();
            if (!String.IsNullOrEmpty(tep))
            {
                foreach (var item in tep.Split('@'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        newtep.Add("http://media.example/App.Portal/website/" + item);
                    }
                }
            }
            param.Add("ImgURL", newtep);
            param.Add("Loai", "Link");
            param.Add("Pos", 0);

            await NavigationService.NavigateToAsync<Media.MediaViewModel>(param);

            IsBusy = false;
        });
        /// <summary>
        /// The argument "TN" resets the start date to its 90-day default; any other value resets
        /// the end date to today. The list is not reloaded here.
        /// </summary>
        public Command XoaNgay => new Command<string>((loai) =>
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

        #region Đơn Vị
        ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }
        ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                SetProperty(ref _phuongItem, value);
                // A null selection only stores the value, so clearing the ward leaves the street
                // list and loaded data untouched.
                if (value == null)
                    return;
                // Picking a ward clears the old ward's street and loads the new ward's streets, and
                // that call also reloads the list.
                DuongItem = null;
                PhuongDaChon(value.PhuongID);
            }
        }
        /// <summary>
        /// Null taps are ignored; a real ward goes through the PhuongItem setter, which loads its
        /// streets and reloads.
        /// </summary>
        public Command SelectPhuong => new Command<ListPhuong>((item) =>
        {
            if (item == null)
                return;
            PhuongItem = item;
        });
        ListDuong _duongItem;
        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                SetProperty(ref _duongItem, value);
                // Setting DuongItem to null, as the PhuongItem setter does, skips the reload; only
                // a real street selection reloads from page 1.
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
        /// Loads the ward list; a null result keeps the previous list, and exceptions are only
        /// written to the console.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var listPhuong = await PhanAnhVPTTDb.GetPhuong();
                if (listPhuong != null)
                {
                    DmPhuongs = listPhuong;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Fetches the streets of the given ward and reloads the records only when a non-null
        /// street list comes back; on a null result the shown records still reflect the previous
        /// filters.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var ds_duong = await PhanAnhVPTTDb.GetDuong(phuongId.ToString());
                if (ds_duong != null)
                {
                    DmDuongs = ds_duong;
                    InitData();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        #endregion

        /// <summary>
        /// The collection bound to the list. InitData replaces it with a new instance on every
        /// reload, and that reference identity is what GetData and InitData use to detect responses
        /// that belong to an older load.
        /// </summary>
        public ObservableCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }
        /// <summary>
        /// Doubles as the next page number for GetData: InitData sets 1, each non-empty page adds
        /// 1, and an empty or failed page sets -1.
        /// </summary>
        int _itemThreshold;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        public ICommand ItemThresholdReachedCommand => new Command(async () =>
        {
            await ItemsTresholdReached();
        });

        /// <summary>
        /// Resets the list and loads page 1. The new collection is kept in list so that IsHaveData
        /// is written only if no later InitData replaced DSDaGui while GetData was awaiting.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu", Acr.UserDialogs.MaskType.None);
            try
            {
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
        /// <summary>
        /// Loads the next page when the list nears its end; IsLoading keeps a second trigger from
        /// requesting the same page while one is in flight.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading) return;

            IsLoading = true;

            await GetData();

            IsLoading = false;
        }
        /// <summary>
        /// Requests page ItemThreshold with all current filters and appends the results, returning
        /// true only when a non-empty page was appended. Trace: after InitData, page 1 returns 20
        /// rows, they are added and ItemThreshold becomes 2; the next trigger requests page 2; if
        /// that returns nothing, ItemThreshold becomes -1 and false is returned.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {
                var page = ItemThreshold;
                var list = DSDaGui;
                var listthuadat = await PhanAnhVPTTDb.DanhSachTinRac(_loaiPAID, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd")
                    , PhuongItem?.PhuongID.ToString(), DuongItem?.DuongID.ToString(), loaivp
                    , App._appSetting.UserName, page.ToString());
                // A newer InitData swapped in a different collection during the await, so this
                // response belongs to older filters; it is dropped without touching ItemThreshold,
                // which now belongs to the newer load.
                if (list != DSDaGui)
                    return false;
                if (listthuadat?.Count > 0)
                {
                    foreach (var item in listthuadat)
                    {
                        // Non-null attachment paths get the media base path prepended so the view
                        // can load them as full addresses.
                        if (item.URL1 != null)
                        {
                            item.URL1 = "http://media.example/App.Portal/website/" + item.URL1;
                        }
                        if (item.URL2 != null)
                        {
                            item.URL2 = "http://media.example/App.Portal/website/" + item.URL2;
                        }
                        if (item.URL3 != null)
                        {
                            item.URL3 = "http://media.example/App.Portal/website/" + item.URL3;
                        }

                        // CheckSoBB and CheckSoQD are set when the record carries a SoBB or SoQD
                        // value; they are never set back to false here.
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
                    ItemThreshold = ItemThreshold + 1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachQuanTamViewModel", "GetData");
            }
            // Reached on an empty page or after an exception; -1 marks that no further page is
            // expected.
            ItemThreshold = -1;
            return false;
        }









        #region loaivipham
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get => _dmLoaiViPham;
            set => SetProperty(ref _dmLoaiViPham, value);
        }
        /// <summary>
        /// Last tapped violation type; the selection state itself lives in each item's IsSelected.
        /// </summary>
        public ListLoaiViPham ItemHanhVi
        {
            get => _itemHanhVi;
            set
            {
                SetProperty(ref _itemHanhVi, value);
            }

        }
        public Command LoaiViPhamSelected => new Command<ListLoaiViPham>((item) =>
        {
            if (item == null)
                return;
            ItemHanhVi = item;
            SelectItemHanhVi();
        });
        /// <summary>
        /// Toggles the tapped type on or off, restyles it, then rebuilds loaivp from every selected
        /// type and reloads. Example: with types 3 and 7 selected the loop builds "3,7," and Trim
        /// gives "3,7"; with none selected loaivp becomes an empty string. Exceptions are swallowed
        /// and no reload happens.
        /// </summary>
        private void SelectItemHanhVi()
        {
            try
            {
                var list = "";

                foreach (var vipham in DmLoaiViPham)
                {
                    if (vipham.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        vipham.IsSelected = !vipham.IsSelected;

                        if (vipham.IsSelected == true)
                        {
                            vipham.Color = "#FF5722";
                            vipham.ColorTextHanhVi = Color.White;
                            // Both branches call CheckIcon with isCheck true, which swaps an icon
                            // between its plain and white variants, so each toggle flips the icon.
                            vipham.Icon = CheckIcon(vipham.Icon, true);
                        }
                        else
                        {
                            vipham.Color = "White";
                            vipham.ColorTextHanhVi = Color.Gray;
                            vipham.Icon = CheckIcon(vipham.Icon, true);
                        }
                    }
                }
                foreach (var vipham in DmLoaiViPham)
                {
                    if (vipham.IsSelected)
                    {
                        list += vipham.LoaiViPhamID.ToString() + ",";
                    }
                }
                loaivp = !String.IsNullOrEmpty(list) ? list.Trim(',').ToString() : "";
                InitData();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Loads the violation types of the given category, gives each an icon chosen from its ID,
        /// and replaces DmLoaiViPham with a new collection, so earlier selections are not carried
        /// over.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var listLoaiPA = await PhanAnhVPTTDb.GetLoaiViPham(loai);
                if (listLoaiPA != null)
                {
                    ObservableCollection<ListLoaiViPham> newlist = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in listLoaiPA)
                    {
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                        newlist.Add(item);
                    }
                    DmLoaiViPham = newlist;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }

        //check load icon
        string CheckIcon(string param, bool isCheck = false)
        {
            // With isCheck true, maps an icon name to its counterpart, plain to white and back,
            // with any unknown name giving "Trash_White.png"; otherwise maps a type ID "1", "2" or
            // "3" to its plain icon, with any other ID giving "Trash.png". An exception yields
            // null.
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
            catch (Exception)
            {

                return null;
            }



        }
        #endregion


        #region LoaiPA
        ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }
        /// <summary>
        /// Selects one category, or deselects it when the active one is tapped again. Items are
        /// matched on MaLoai, and every non-matching item is reset to the inactive colour. Example:
        /// with nothing active, tapping the item with ID 5 sets _loaiPAID to "5"; tapping it again
        /// leaves newLoai null, clearing the category.
        /// </summary>
        public Command ChonLoaiPA => new Command<DMLoaiPA>((loai) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                string newLoai = null;
                foreach (var item in Dm_LoaiPA)
                {
                    //check Chuyen
                    if (item.MaLoai == loai.MaLoai)
                    {
                        // check huy
                        if (_loaiPAID == loai.ID.ToString())
                        {
                            item.IsActive = false;
                            item.BackColor = Color.FromHex("#AAD6FF");
                            continue;
                        }

                        item.IsActive = true;
                        item.BackColor = Color.FromHex("#EF9C0D");
                        newLoai = loai.ID.ToString();
                    }
                    else
                    {
                        item.IsActive = false;
                        item.BackColor = Color.FromHex("#AAD6FF");
                    }
                }

                _loaiPAID = newLoai;

                // A category change discards the type filter. GetLoaiViPham is not awaited, so
                // InitData below runs before the new type list arrives, which still matches
                // because loaivp is already null.
                loaivp = null;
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
            catch (Exception)
            {
                IsBusy = false;
                Debugger.Break();
            }

        });
        /// <summary>
        /// Loads the category list for a fixed code list; an empty or null result keeps the
        /// previous list.
        /// </summary>
        private async void Get_DM_LoaiPA()
        {
            try
            {
                var list = await PhanAnhVPTTDb.GetDMLoaiPA("1,2,4");
                if (list?.Count > 0)
                {
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(list);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        #endregion

        /// <summary>
        /// Looks up the work chat group for the record through ChatsDb.CheckGroupCongViec and, if
        /// one is returned, opens it with a LichSuModel built from the group and the record's ID.
        /// The loading overlay is hidden before navigating, or on its own when no group comes back.
        /// Any exception, including a null ViPhamID in the long cast, is logged and clears IsBusy.
        /// </summary>
        public Command GoChat => new Command<ListTraCuuViPham>(async (obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                App._common.ShowLoading("Đang xử lý");
                long _viPhamID = (long)obj.ViPhamID;
                resultDanhSachNhom resultEtty = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                if (resultEtty != null)
                {
                    var param = new NavigationParameters();
                    LichSuModel ls = new LichSuModel();
                    ls.groupCode = resultEtty.groupCode;
                    ls.groupId = resultEtty.groupId;
                    ls.FullName = "Trao đổi vi phạm";
                    ls.groupName = resultEtty.groupName;
                    ls.FlagIDGroup = _viPhamID;
                    param.Add("infoGroup", ls);
                    App._common.HideLoading();
                    await NavigationService.NavigateToAsync<ChatCongViecViewModel>(param);

                }
                else
                {
                    App._common.HideLoading();
                }

                IsBusy = false;

            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "TinRacListViewModel", "GoChat");
                App._common.HideLoading();
                IsBusy = false;
            }

        });

        #region quan trọng
        /// <summary>
        /// Drops the DateChange subscription so later messages no longer reload this instance.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            MessagingCenter.Unsubscribe<string>(this, "DateChange");
        }


        #endregion
    }
}
