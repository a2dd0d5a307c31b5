/*
 * Shows a paged, searchable list of records filtered by values passed in on navigation. A tap on a
 * row can open its detail page, its work chat group, a media viewer or a copy-to-clipboard modal.
 * OnNavigationAsync stores the filters and calls InitData, which builds a new
 * InfiniteScrollCollection and loads page 1 into it. Its OnLoadMore fetches later pages with the
 * same filters and search term. Each page comes from DashBoardMainDb.ThongKeViPhamTratTu_DS, and
 * every returned item has its non-null URL1 to URL3 given the same site prefix. The IsBusy check
 * keeps the guarded commands from overlapping, and IsPhanTrang decides whether the collection asks
 * for more.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.Modal;
using NugetNavigation;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Plugin.Clipboard;

namespace AppDashBoard.ViewModels.Dashboard.ViPhamTratTu
{
    /// <summary>
    /// Opened by the drill-down commands of VPTT_MainViewModel, which supply the six keys read in
    /// OnNavigationAsync.
    /// </summary>
    class VPTT_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Read from the LoaiPAID key and passed as the first filter of every page request.
        /// </summary>
        string _loaipaid;
        private readonly ICommon _common = App._common;
        public VPTT_ListViewModel(INavigationService navigationService)
            : base(navigationService)
        {

        }

        /// <summary>
        /// Filter values from the navigation parameters, sent unchanged with every page request.
        /// The drill-down commands pass an empty userName or loaiViPhamID when that filter does not
        /// apply.
        /// </summary>
        string _donViID = "";
        string _userName = "";
        string _trangThai = "";
        string _tinhTrang = "";
        string _loaiViPhamID = "";
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a new navigation reads the filters and reloads. Coming back to this page, for
            // instance from the detail page, keeps the list already loaded.
            if (navigationType == NavigationType.New)
            {
                _userName = (string)parameters["userName"];
                _trangThai = (string)parameters["trangThai"];
                _tinhTrang = (string)parameters["tinhTrang"];
                _loaiViPhamID = (string)parameters["loaiViPhamID"];
                _loaipaid = (string)parameters["LoaiPAID"];
                _donViID = (string)parameters["donViID"];
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private InfiniteScrollCollection<ListTraCuuViPham> _danhSachVPTT;
        public InfiniteScrollCollection<ListTraCuuViPham> DanhSachVPTT
        {
            get { return _danhSachVPTT; }
            set { SetProperty(ref _danhSachVPTT, value); }
        }

        private string _keyWord;
        /// <summary>
        /// Number of the last page requested. InitData resets it to 1, and OnLoadMore increments it
        /// before each request.
        /// </summary>
        private int PageIndex = 1;
        /// <summary>
        /// Page requests do not read this property; the term they send is KeyWork, which only
        /// TimKiemCommand sets.
        /// </summary>
        public string KeyWord
        {
            get { return _keyWord; }
            set { SetProperty(ref _keyWord, value); }
        }

        public ICommand GoChiTiet => new Command<ListTraCuuViPham>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            NavigationParameters parameters = new NavigationParameters();
            // The detail page receives the record id as text.
            parameters.Add("ViPhamID", obj.ViPhamID.ToString());
            await NavigationService.NavigateToAsync(typeof(VPTT_DetailViewModel), parameters);

            IsBusy = false;
        });
        public ICommand GoChat => new Command<ListTraCuuViPham>(async (obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                _common.ShowLoading("Đang xử lý");

                // The explicit cast throws if ViPhamID cannot be converted; the catch below
                // hides the loading indicator and clears IsBusy.
                long _viPhamID = (long)obj.ViPhamID;

                // Looks up the work chat group for this record id and position, for the signed-in
                // user and unit. A null result means there is no group to open, and the page stays
                // where it is.
                resultDanhSachNhom group = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                if (group != null)
                {
                    NavigationParameters parameters = new NavigationParameters();

                    LichSuModel lichSuModel = new LichSuModel();

                    lichSuModel.groupCode = group.groupCode;
                    lichSuModel.groupId = group.groupId;
                    lichSuModel.FullName = App._common.GetNameGroupCongViec(group.groupCode);
                    lichSuModel.groupName = group.groupName;
                    // FlagIDGroup carries the record id into the chat page along with the group's
                    // code, id and names.
                    lichSuModel.FlagIDGroup = _viPhamID;

                    parameters.Add("infoGroup", lichSuModel);

                    // Loading is hidden before navigating, so the indicator is not left over the
                    // chat page.
                    _common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
                }
                else
                {
                    _common.HideLoading();
                }

                // Reached only when no exception is thrown; after a failure the catch below
                // clears IsBusy.
                IsBusy = false;
            }
            catch (Exception)
            {
                _common.HideLoading();
                IsBusy = false;
            }


        });
        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy) return; IsBusy = true;

            NavigationParameters parameters = new NavigationParameters();
            List<string> list = new List<string>();

            if (!string.IsNullOrEmpty(tep))
            {
                // The parameter holds relative paths joined by '@'. Empty pieces from leading,
                // trailing or doubled separators are skipped, so "a.jpg@@b.png" gives two full
                // addresses.
                string[] listDuongDan = tep.Split('@');
                foreach (var url in listDuongDan)
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        list.Add("http://vptt.example/App.Portal/website/" + url);
                    }
                }
            }

            // The viewer opens even when the input was null or empty and the list has no entries.
            // Pos 0 starts it at the first file.
            parameters.Add("ImgURL", list);
            parameters.Add("Loai", "Link");
            parameters.Add("Pos", 0);
            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), parameters);
            IsBusy = false;
        });
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            await NavigationService.NavigateBackToMainPageAsync();

            IsBusy = false;
        });

        /// <summary>
        /// ClickOpenModalCopy opens the copy modal with its text, and ClickCopyText and
        /// ClickCloseModalCopy close it.
        /// </summary>
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        string _textCopy;
        public string TextCopy { 
            get { return _textCopy;} 
            set { SetProperty(ref _textCopy, value); } 
        }

        public ICommand ClickCopyText => new Command(() => { 
            // The modal closes before the copy. TextCopy keeps its value until the modal is closed
            // with ClickCloseModalCopy or reopened with new text.
            IsModalCopy = false;
            
            
            CrossClipboard.Current.SetText(TextCopy);

            _common.Toast("Đã sao chép",2000);
        });

        public ICommand ClickOpenModalCopy => new Command<string>((str) => { 
            // Null or empty text leaves the modal closed and TextCopy unchanged.
            if(!string.IsNullOrEmpty(str))
            {
                TextCopy = str;
                IsModalCopy = true;
            }
        });

        public ICommand ClickCloseModalCopy => new Command(() => { 
            TextCopy = "";
            IsModalCopy = false;
        });



        public ICommand TimKiemCommand => new Command<string>((value) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // Sets the term and reloads from page 1. InitData is async void, so IsBusy is cleared
            // as soon as it reaches its first await, not when the results arrive.
            this.KeyWork = value;
            InitData();
            IsBusy = false;
        });

        /// <summary>
        /// Search term sent with every page request; null until the first search.
        /// </summary>
        private string KeyWork { get; set; }

        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                PageIndex = 1;

                // A new collection replaces the old one instead of being cleared. Later pages come
                // from OnLoadMore whenever the view scrolls and OnCanLoadMore returns true.
                DanhSachVPTT = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Because PageIndex is advanced before the request, the first load-more
                        // asks for page 2, the next for page 3, and so on.
                        this.PageIndex++;

                        List<ListTraCuuViPham> items = await DashBoardMainDb.ThongKeViPhamTratTu_DS(_loaipaid, _userName, _trangThai, _tinhTrang, _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWork);

                        if (items != null)
                        {
                            foreach (ListTraCuuViPham item in items)
                            {
                                // Each non-null relative path gets the same prefix that XemTapTin
                                // uses; null paths stay null.
                                if (item.URL1 != null)
                                {
                                    item.URL1 = "http://vptt.example/App.Portal/website/" + item.URL1;
                                }
                                if (item.URL2 != null)
                                {
                                    item.URL2 = "http://vptt.example/App.Portal/website/" + item.URL2;
                                }
                                if (item.URL3 != null)
                                {
                                    item.URL3 = "http://vptt.example/App.Portal/website/" + item.URL3;
                                }
                            }
                        }

                        // A page of 10 or more items means more may follow. A page of 7, or a null
                        // result (null >= 10 is false), stops further loading.
                        IsPhanTrang = items?.Count >= 10 ? true : false;

                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () => IsPhanTrang
                };

                // The collection is captured before the await. If a search during the await builds
                // a newer collection, this older page-1 result is dropped at the check below.
                var list = DanhSachVPTT;
                List<ListTraCuuViPham> itemsInit = await DashBoardMainDb.ThongKeViPhamTratTu_DS(_loaipaid, _userName, _trangThai, _tinhTrang, _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWork);
                if (list != DanhSachVPTT) return;

                if (itemsInit != null)
                {
                    foreach (ListTraCuuViPham item in itemsInit)
                    {
                        if (item.URL1 != null)
                        {
                            item.URL1 = "http://vptt.example/App.Portal/website/" + item.URL1;
                        }
                        if (item.URL2 != null)
                        {
                            item.URL2 = "http://vptt.example/App.Portal/website/" + item.URL2;
                        }
                        if (item.URL3 != null)
                        {
                            item.URL3 = "http://vptt.example/App.Portal/website/" + item.URL3;
                        }
                    }
                    // Page 1 is appended to the new, still empty collection.
                    DanhSachVPTT.AddRange(itemsInit);
                }
                IsPhanTrang = itemsInit?.Count >= 10 ? true : false;
                // An empty list and a null result both make IsHaveData false, which shows the
                // empty state.
                IsHaveData = itemsInit?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure the loading indicator is hidden and the empty state is shown.
                IsLoadingInit = false;
                IsHaveData = false;
                IsBusy = false;
            }
        }


    }
}
