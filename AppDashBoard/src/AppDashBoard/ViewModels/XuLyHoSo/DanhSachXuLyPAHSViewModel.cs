/*
 * Shows a paged list of records to be processed, filtered by record type and by a processing
 * status or deadline choice, with counts of records still within or past their deadline. On
 * forward navigation, or on back navigation carrying "loadPage", the list is rebuilt by
 * GetDsTraCuuViPham and the counts are refreshed on a background task. The filters live in
 * _tinhtrang, _hxl and ItemLoaiViPham, and changing any of them rebuilds the list from page one.
 * XuLyCommand opens a modal and remembers the tapped record; XuLyPAHSCommand then opens the
 * processing or forwarding page for it. A "_itemBienBan" message removes a record by id until
 * Destroy unsubscribes.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.Modal;
using System.Windows.Input;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using NugetNavigation;

namespace AppDashBoard.ViewModels.XuLyHoSo
{
    public class DanhSachXuLyPAHSViewModel : ViewModelBase
    {
        /// <summary>
        /// Deadline filter code sent to the list service; null means no deadline filter.
        /// </summary>
        private string _hxl;
        /// <summary>
        /// Status code sent to the list service, set to "CXL" or "DXL" by ChonHXLCommnand; it is
        /// null until the first choice.
        /// </summary>
        private string _tinhtrang;
        private string _loaiXuLy;
        private bool _isModalXuLy;
        /// <summary>
        /// Filled by XuLyCommand and read by XuLyPAHSCommand; they keep the values of the last
        /// record whose modal was opened.
        /// </summary>
        private long? _pahsId = null;
        private int? _tinhTrangID = null;
        private List<LoaiPhanAnhDoThi> _dmLoaiPhanAnhDT;
        private LoaiPhanAnhDoThi _itemLoaiViPham;
        private InfiniteScrollCollection<ThongKePhanAnhHoSo_List> _dsXuLy;
        private HanXuLyObject _hanXuLy;

        public string LoaiXuLy
        {
            get { return _loaiXuLy; }
            set
            {
                _ = SetProperty(ref _loaiXuLy, value);
            }
        }

        public bool IsModalXuLy
        {
            get { return _isModalXuLy; }
            set { SetProperty(ref _isModalXuLy, value); }
        }

        public Command XuLyCommand
        {
            get
            {

                // The tapped item is used without a null check.
                return new Command<ThongKePhanAnhHoSo_List>(obj =>
                {
                    IsModalXuLy = true;
                    _pahsId = obj.PhanAnhHoSoID;
                    _tinhTrangID = obj.TinhTrangID;
                });
            }
        }

        public Command ClickCloseModalXuLy
        {
            get
            {

                return new Command(() =>
                {
                    IsModalXuLy = false;
                });
            }
        }

        public Command XuLyPAHSCommand
        {
            get
            {
                return new Command<string>(async item =>
                {
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("PhanAnhHoSoID", _pahsId);
                    navigationParams.Add("TinhTrangID", _tinhTrangID);
                    IsModalXuLy = false;
                    // "1" opens the processing page; any other value, null included, opens the
                    // forwarding page.
                    if (item == "1")
                    {
                        await NavigationService.NavigateToAsync(typeof(XuLyPAHSViewModel), navigationParams);
                    }
                    else
                    {
                        await NavigationService.NavigateToAsync(typeof(ChuyenPAHSViewModel), navigationParams);
                    }
                });
            }
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async itemvp =>
                {
                    var navigationParams = new NavigationParameters();
                    // The record id is passed under the key "ViPhamID", with "IsXuLy" set to true
                    // for the detail page.
                    navigationParams.Add("ViPhamID", itemvp.PhanAnhHoSoID);
                    navigationParams.Add("IsXuLy", true);
                    await NavigationService.NavigateToAsync(typeof(ChiTietPAHSViewModel), navigationParams);
                });
            }
        }

        public Command ChonHXLCommnand
        {
            get
            {
                // Tapping a new choice sets the filters and tapping the current one clears it.
                // Example: "X", with LoaiXuLy null, gives _tinhtrang "CXL", _hxl "X", LoaiXuLy
                // "X"; tapping "X" again clears _hxl and LoaiXuLy but leaves _tinhtrang "CXL";
                // "DXL" gives _tinhtrang "DXL" with no deadline filter.
                return new Command<string>(loai =>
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
                    }

                    // GetDsTraCuuViPham is async void, so IsBusy clears as soon as the reload
                    // starts, not when it finishes.
                    GetDsTraCuuViPham();

                    IsBusy = false;
                });
            }
        }

        public ICommand GoChat
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async obj =>
                {
                    try
                    {
                        
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        // The work group is looked up by position, the fixed "12", the record id,
                        // the user id and the unit id; a null result only hides the loading
                        // indicator.
                        resultDanhSachNhom rs = await ChatsDb.CheckGroupCongViec(
                            obj.ViTri,
                            "12",
                            obj.PhanAnhHoSoID,
                            App._appSetting.UserID,
                            App._appSetting.DonViID
                        );

                        if (rs != null)
                        {
                            var navigationParams = new NavigationParameters();
                            LichSuModel lichSuModel = new LichSuModel();
                            lichSuModel.groupCode = rs.groupCode;
                            lichSuModel.groupId = rs.groupId;
                            // The display name comes from the group code through _common, not from
                            // the returned group name.
                            lichSuModel.FullName = App._common.GetNameGroupCongViec(rs.groupCode);
                            lichSuModel.groupName = rs.groupName;
                            lichSuModel.FlagIDGroup = obj.PhanAnhHoSoID;
                            navigationParams.Add("infoGroup", lichSuModel);
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navigationParams);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        // IsBusy clears only after the chat page navigation call returns.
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

        public DanhSachXuLyPAHSViewModel(INavigationService navigationService) : base(navigationService)
        {
            GetLoaiViPham();
            // Removes the first loaded row whose id, as a string, equals the message payload.
            MessagingCenter.Subscribe<string>(this, "_itemBienBan", (id) =>
            {
                DSXuLy.Remove(DSXuLy.Where(x => x.PhanAnhHoSoID.ToString() == id).FirstOrDefault());
            });
            // Zero counts so the bindings show 0 until GetHanXuLy returns.
            Hanxuly = new HanXuLyObject { ConHan = 0, QuaHan = 0 };
        }

        public List<LoaiPhanAnhDoThi> DMLoaiPhanAnhDT
        {
            get { return _dmLoaiPhanAnhDT; }
            set
            {
                SetProperty(ref _dmLoaiPhanAnhDT, value);
            }
        }

        public LoaiPhanAnhDoThi ItemLoaiViPham
        {
            get { return _itemLoaiViPham; }
            set
            {
                SetProperty(ref _itemLoaiViPham, value);
                // Every assignment, even of the same value, rebuilds the list with the current
                // filters.
                GetDsTraCuuViPham();
            }
        }

        private async void GetLoaiViPham()
        {
            try
            {
                var rs = await DashBoardMainDb.LoaiPhanAnhDoThi_HoSo();
                if (rs != null)
                {
                    // The result is copied into a new list before it is assigned.
                    DMLoaiPhanAnhDT = new List<LoaiPhanAnhDoThi>(rs);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        public InfiniteScrollCollection<ThongKePhanAnhHoSo_List> DSXuLy
        {
            get { return _dsXuLy; }
            set { SetProperty(ref _dsXuLy, value); }
        }

        /// <summary>
        /// Builds a fresh collection, loads page 1 directly and lets OnLoadMore fetch later pages.
        /// Each call has its own pageIndex captured by the closure, so pages run 1, 2, 3 for that
        /// collection and restart at 1 on the next rebuild.
        /// </summary>
        private async void GetDsTraCuuViPham()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                int pageIndex = 1;
                // Assigning DSXuLy before the request empties the shown list at once; ds keeps
                // this call's collection so a newer rebuild can be detected later.
                var ds = DSXuLy = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // The page number is raised before the request, so a failed or null page
                        // is not retried on the next scroll.
                        pageIndex++;

                        var items = await PhanAnhVPTTDb
                                 .DanhSachXuLyPAHS(
                                        ItemLoaiViPham?.LoaiViPhamID.ToString(),
                                        _tinhtrang,
                                        App._appSetting.UserName,
                                        _hxl,
                                        pageIndex.ToString()
                                     );
                        if(items != null)
                        {
                            foreach (var item in items)
                            {
                                if(item.URL1 !=null)
                                {
                                    // Relative file paths are prefixed with the portal base
                                    // address; null paths stay null.
                                    item.URL1 = "http://portal.example/App/website/"+item.URL1;
                                }
                                if (item.URL2 != null)
                                {
                                    item.URL2 = "http://portal.example/App/website/" + item.URL2;
                                }
                                if (item.URL3 != null)
                                {
                                    item.URL3 = "http://portal.example/App/website/" + item.URL3;
                                }
                            }
                        }

                        // A page of 10 or more rows allows another load and fewer stops it: 10
                        // rows gives true, 7 gives false, null gives false.
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;

                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                var rs = await PhanAnhVPTTDb
                                    .DanhSachXuLyPAHS(
                                         ItemLoaiViPham?.LoaiViPhamID.ToString(),
                                         _tinhtrang,
                                         App._appSetting.UserName,
                                         _hxl,
                                         pageIndex.ToString()
                                    );
                // If another rebuild replaced DSXuLy while this request was waiting, its result is
                // dropped so rows for old filters are not added to the new list.
                if (ds != DSXuLy)
                {
                    return;
                }
                if (rs != null)
                {
                    foreach (var item in rs)
                    {
                        if (item.URL1 != null)
                        {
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
                    }
                    DSXuLy.AddRange(rs);
                    
                }
                IsPhanTrang = rs?.Count >= 10 ? true : false;
                // False for a null or empty result, which marks the list as having no data.
                IsHaveData = rs?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception e)
            {
                // On an exception the initial loading indicator is cleared.
                System.Console.WriteLine(e);
                IsLoadingInit = false;
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            
            // A back navigation without "loadPage" keeps the current list and counts; any other
            // navigation type always reloads both.
            if ((navigationType == NavigationType.Back))
            {
                if(parameters.ContainsKey("loadPage"))
                {
                    GetDsTraCuuViPham();
                    // The counts load on a thread pool task and are not awaited.
                    _ = Task.Run(() =>
                       {
                           GetHanXuLy();
                       });
                }
            }
            else
            {
                GetDsTraCuuViPham();
                _ = Task.Run(() =>
                  {
                      GetHanXuLy();
                  });
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public HanXuLyObject Hanxuly
        {
            get { return _hanXuLy; }
            set
            {
                SetProperty(ref _hanXuLy, value);
            }
        }

        private async void GetHanXuLy()
        {
            try 
            {
                // Counts are fetched by user name; a null result or an exception keeps the
                // previous counts.
                HanXuLyObject rs = await PhanAnhVPTTDb
                                   .TinhHanXuLyPAHS
                                    (
                                       App._appSetting.UserName
                                    );
                if (rs != null)
                {
                    Hanxuly = rs;
                }
            }
            catch (Exception)
            {
             
            }
        }

        public Command XemTapTin
        {
            get
            {
                return new Command<string>(async tep =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    NavigationParameters navigationParams = new NavigationParameters();

                    List<string> lists = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        // The value is an '@'-separated list of relative paths; empty segments are
                        // skipped, so "a.jpg@@b.png@" gives two full addresses.
                        string[] lstTep = tep.Split('@');
                        foreach (string item in lstTep)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                lists.Add("http://portal.example/App/website/" + item);
                            }
                        }
                    }

                    navigationParams.Add("ImgURL", lists);
                    navigationParams.Add("Loai", "Link");
                    // The viewer is told the entries are links and to start at the first one.
                    navigationParams.Add("Pos", 0);

                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navigationParams);
                    // IsBusy clears only after the viewer navigation call returns.
                    IsBusy = false;
                });
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Stops removal messages from reaching this view model after it is destroyed.
            MessagingCenter.Unsubscribe<string>(this, "_itemBienBan");
        }
    }
}
