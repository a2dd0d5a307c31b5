using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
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
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.XuLy
{
    public class BaoCaoSauXuLyViewModel : ViewModelBase
    {
        private DateTime? _tuNgay;
        private DateTime? _denNgay;

        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        private ListLoaiViPham _itemHanhVi;
        private string _loaivp;

        private ObservableCollection<Models.DMLoaiPA> _dm_LoaiPA;

        private ObservableCollection<ListPhuong> _dmPhuongs;
        private ListPhuong _phuongItem;

        private ListDuong _duongItem;
        private ObservableCollection<ListDuong> _dmDuongs;

        private ObservableCollection<ListTraCuuViPham> _dsDaGui;

        private string _loaiPAID;
        private int _itemThreshold;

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

        public Command SelectPhuong => new Command<ListPhuong>(item =>
        {
            if (item == null)
            {
                return;
            }

            PhuongItem = item;
        });

        public Command ItemTappedCommand => new Command<ListTraCuuViPham>(
            async (itemvp) =>
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("ViPhamID", itemvp.ViPhamID);
                await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), param);
            }
        );

        public Command BaoCaoCommand => new Command<ListTraCuuViPham>(
            async (obj) =>
            {
                // IsBusy blocks a second tap until the report page navigation completes.
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                NavigationParameters param = new NavigationParameters();
                param.Add("ViPhamID", obj.ViPhamID);
                await NavigationService.NavigateToAsync(typeof(NoiDungBaoCaoViewModel), param);
                IsBusy = false;
            }
        );

        public ICommand XemTapTin => new Command<string>(
            async (tep) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                NavigationParameters param = new NavigationParameters();
                var listString = new List<string>();
                if (!string.IsNullOrEmpty(tep))
                {
                    foreach (var item in tep.Split('@'))
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            listString.Add("http://portal.example/website/" + item);
                        }
                    }
                }

                param.Add("ImgURL", listString);
                param.Add("Loai", "Link");
                param.Add("Pos", 0);

                await NavigationService.NavigateToAsync(typeof(MediaViewModel), param);
                IsBusy = false;
            }
        );

        /// <summary>
        /// "TN" resets the start date to 90 days before today. Any other value resets the end date
        /// to today. Neither reloads the list.
        /// </summary>
        public Command XoaNgay => new Command<string>(loai =>
        {
            if (loai == "TN")
            {
                var day = DateTime.Now.Date;
                TuNgay = day.AddDays(-90);
                return;
            }

            DateTime now = DateTime.Now;
            DenNgay = now.Date;
        });

        public BaoCaoSauXuLyViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The default window is the last 90 days, ending today.
            var day = DateTime.Now.Date;

            _tuNgay = day.AddDays(-90);
            _denNgay = day.Date;
            _itemThreshold = 1;
            // The sender passes the violation id as a string, matched against ViPhamID.ToString().
            // When the last row is removed, the empty state is shown.
            MessagingCenter.Subscribe<string>(this, "_itemBaoCao", (id) =>
            {
                this.DSDaGui.Remove(this.DSDaGui.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());

                if (DSDaGui?.Count == 0)
                {
                    IsHaveData = false;
                }
            }, null);
            
            // The payload is ignored; any date change reloads from page 1 with the current TuNgay
            // and DenNgay.
            MessagingCenter.Subscribe<string>(this, "DateChange", (date) =>
            {
                InitData();
            }, null);
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The three loads start together on the UI thread. Each is async void, so none waits
            // for another.
            Device.BeginInvokeOnMainThread(() =>
            {
                InitData();
                Get_DM_LoaiPA();
                GetPhuong();
            });
            return base.OnNavigationAsync(parameters, navigationType);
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

        public Command LoaiViPhamSelected => new Command<ListLoaiViPham>((item) =>
        {
            if (item == null)
            {
                return;
            }

            ItemHanhVi = item;

            SelectItemHanhVi();
        });

        public Command GoChatCommand => new Command<ListTraCuuViPham>(
            async (obj) =>
            {
                try
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    App._common.ShowLoading("Đang xử lý", MaskType.Black);
                    
                    // Requires a violation with an id.
                    long _viPhamID = obj.ViPhamID.Value;
                    resultDanhSachNhom group =
                        await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", _viPhamID,
                            App._appSetting.UserID, App._appSetting.DonViID);

                    if (group != null)
                    {
                        NavigationParameters param = new NavigationParameters();
                        LichSuModel item = new LichSuModel()
                        {
                            groupCode = group.groupCode,
                            groupId = group.groupId,
                            FullName = "Trao đổi vi phạm",
                            groupName = group.groupName,
                            FlagIDGroup = _viPhamID
                        };

                        param.Add("infoGroup", item);
                        // The overlay is hidden before navigating so it does not stay over the
                        // chat page. When no group is returned, nothing opens.
                        App._common.HideLoading();
                        await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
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
            }
        );

        /// <summary>
        /// Toggles the tapped violation type and rebuilds _loaivp as a comma list of every selected
        /// id. For example, ids 1 and 3 selected give "1,3", and none selected gives an empty
        /// string.
        /// </summary>
        private void SelectItemHanhVi()
        {
            try
            {
                string id = string.Empty;
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;

                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            // CheckIcon with isCheck true swaps between the plain and the white
                            // variant, so both branches flip the icon.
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
                        id += item.LoaiViPhamID.ToString() + ",";
                    }
                }

                _loaivp = !string.IsNullOrEmpty(id) ? id.Trim(new char[] { ',' }) : string.Empty;
                InitData();
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var dmViPham =
                    await PhanAnhVPTTDb.GetLoaiViPham(loai);

                if (dmViPham != null)
                {
                    var list = new ObservableCollection<ListLoaiViPham>();
                    // Only the first three types are shown, each with an icon picked by its id.
                    for (int i = 0; i <= 2 && i < dmViPham.Count; i++)
                    {
                        dmViPham[i].Icon = CheckIcon(dmViPham[i].LoaiViPhamID.ToString());
                        list.Add(dmViPham[i]);
                    }

                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>(list);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public ObservableCollection<Models.DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }

        /// <summary>
        /// Only one report type is active at a time. Tapping the active one again leaves id null,
        /// which deselects it and empties the violation-type list. Any change clears the chosen
        /// violation types, because they belong to the previous report type.
        /// </summary>
        public Command ChonLoaiPA => new Command<Models.DMLoaiPA>((loai) =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }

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

                _loaiPAID = id;
                _loaivp = null;
                if (_loaiPAID == null)
                {
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                }
                else
                {
                    // This is not awaited, so the reload below runs before the new types arrive.
                    // That is consistent only because _loaivp was just cleared.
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

        private async void Get_DM_LoaiPA()
        {
            try
            {
                // An empty or null result keeps the previous list.
                var list = await PhanAnhVPTTDb.GetDMLoaiPA("1,2,4");
                if (list?.Count > 0)
                {
                    Dm_LoaiPA = new ObservableCollection<Models.DMLoaiPA>(list);
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }

        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            // Choosing a ward clears the street first. The null assignment returns before
            // reloading, so the list loads once, and the streets of the new ward are fetched
            // without being awaited.
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                {
                    return;
                }

                DuongItem = null;
                PhuongDaChon(value.PhuongID);
                InitData();
            }
        }

        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                SetProperty(ref _duongItem, value);
                // Clearing the street does not reload the list.
                if (value == null)
                {
                    return;
                }

                InitData();
            }
        }

        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;

            set => SetProperty(ref _dmDuongs, value);
        }

        private async void GetPhuong()
        {
            try
            {
                var dm = await PhanAnhVPTTDb.GetPhuong();
                if (dm != null)
                {
                    DmPhuongs = dm;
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
                ObservableCollection<ListDuong> dmDuongs =
                    await PhanAnhVPTTDb.GetDuong(phuongId.ToString());

                if (dmDuongs != null)
                {
                    DmDuongs = dmDuongs;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public ObservableCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }

        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        public ICommand ItemThresholdReachedCommand => new Command(async () => { await ItemsTresholdReached(); });

        /// <summary>
        /// Each call starts a fresh list and restarts paging at page 1. The result is applied only
        /// if no later call has replaced DSDaGui during the await. This keeps an older, slower
        /// request from setting IsHaveData for a newer filter.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu", MaskType.None);
            try
            {
                var ds = new ObservableCollection<ListTraCuuViPham>();
                DSDaGui = ds;

                ItemThreshold = 1;
                var coDuLieu =
                    await GetData();
                if (ds == DSDaGui)
                {
                    IsHaveData = coDuLieu;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachQuanTamViewModel), nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                App._common.HideLoading();
            }
        }

        /// <summary>
        /// The IsLoading guard stops overlapping scroll requests. Without it, two calls could send
        /// the same ItemThreshold and append the same page twice.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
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
                var ds = DSDaGui;
                // The list is captured before the request. If InitData swaps in a new list while
                // the request runs, the rows are dropped and ItemThreshold is left untouched, so a
                // stale page never lands in, or ends paging for, the current list.
                var dsDaGui = await PhanAnhVPTTDb.DanhSachSauXuLy(_loaiPAID, TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"),
                    _loaivp, PhuongItem?.PhuongID.ToString(), DuongItem?.DuongID.ToString(), ItemThreshold.ToString());
                if (ds != DSDaGui)
                {
                    return false;
                }

                if (dsDaGui?.Count > 0)
                {
                    foreach (var item in dsDaGui)
                    {
                        #region

                        // The prefix is applied once per row, since each page arrives as new
                        // objects from the service.
                        if (item.URL1 != null)
                        {
                            item.URL1 = "http://portal.example/website/" + item.URL1;
                        }

                        if (item.URL2 != null)
                        {
                            item.URL2 = "http://portal.example/website/" + item.URL2;
                        }

                        if (item.URL3 != null)
                        {
                            item.URL3 = "http://portal.example/website/" + item.URL3;
                        }

                        // These flags mark rows that already have a record number or a decision
                        // number.
                        if (item.SoBB != null)
                        {
                            item.CheckSoBB = true;
                        }

                        if (item.SoQD != null)
                        {
                            item.CheckSoQD = true;
                        }

                        #endregion

                        DSDaGui.Add(item);
                    }

                    // After a non-empty page the threshold moves on by one, so the next scroll
                    // request asks for the following page, for example 1 to 2.
                    this.ItemThreshold += 1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachQuanTamViewModel), nameof(GetData));
            }

            // An empty page or a failure sets the threshold to -1. Only InitData sets it back to
            // 1.
            this.ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "_itemBaoCao");
            MessagingCenter.Unsubscribe<string>(this, "DateChange");
            MessagingCenter.Unsubscribe<string, string>(this, "TepTin");
        }

        #region -- Phương thức Khác --

        /// <summary>
        /// With isCheck true this maps an icon name to its other colour variant, and unknown names
        /// fall back to Trash_White.png. Otherwise it maps a violation type id "1", "2" or "3" to
        /// an icon, defaulting to Trash.png.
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
                            icon = $"Road_White.png";
                            break;
                        case "Trash.png":
                            icon = $"Trash_White.png";
                            break;
                        case "Build.png":
                            icon = $"Build_White.png";
                            break;
                        case "Road_White.png":
                            icon = $"Road.png";
                            break;
                        case "Trash_White.png":
                            icon = $"Trash.png";
                            break;
                        case "Build_White.png":
                            icon = $"Build.png";
                            break;
                        default:
                            icon = $"Trash_White.png";
                            break;
                    }

                    return icon;
                }

                switch (param)
                {
                    case "1":
                        icon = $"Trash.png";
                        break;
                    case "2":
                        icon = $"Road.png";
                        break;
                    case "3":
                        icon = $"Build.png";
                        break;
                    default:
                        icon = $"Trash.png";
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
    }
}
