using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.Dashboard.ViPhamTratTu;
using AppDashBoard.ViewModels.Modal;
using NugetNavigation;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.ViewModels.Dashboard.DuongDayNong
{
	public class TinNong_ListViewModel : ViewModelBase
	{
        private const string UrlPublis = "http://portal.example/App.AlteZa/website/";

        private ICommon _common;
        private IAppSettings _appSetting;

        /// <summary>
        /// trạng thái thời hựn: CH, QH
        /// </summary>
        string trangThai;
        /// <summary>
        /// tình trạng: Biên Bản, Quyết định
        /// </summary>
        string tinhTrang;
        string loaiViPhamID;
        private int pageIndex = 1;

        private InfiniteScrollCollection<ListTraCuuViPham> _items;
        public InfiniteScrollCollection<ListTraCuuViPham> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        private string KeyWork { get; set; }

        public TinNong_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSetting) : base(navigationService)
        {
            _common = common;
            _appSetting = appSetting;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                trangThai = parameters["trangThai"]?.ToString();
                tinhTrang = parameters["tinhTrang"]?.ToString();
                loaiViPhamID = parameters["loaiViPhamID"]?.ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                Items = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        try
                        {
                        pageIndex++;
                        var rs = await DashBoardMainDb.ThongKeTinNongDS(_appSetting.UserName, trangThai, tinhTrang, _appSetting.UserName, _appSetting.DonViID.ToString(), loaiViPhamID, pageIndex.ToString(), "10", KeyWork);
                        if(rs != null)
                        {
                            foreach(var i in rs)
                            {
                                if(i.URL1 != null)
                                    i.URL1 = UrlPublis + i.URL1;
                                if (i.URL2 != null)
                                    i.URL2 = UrlPublis + i.URL2;
                                if (i.URL3 != null)
                                    i.URL3 = UrlPublis + i.URL3;
                            }
                        }

                        IsPhanTrang = rs?.Count >= 10 ? true : false;
                        return rs;
                        }
                        finally
                        {
                            IsLoading = false;
                        }
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                var list = Items;
                var result = await DashBoardMainDb.ThongKeTinNongDS(_appSetting.UserName, trangThai, tinhTrang, _appSetting.UserName, _appSetting.DonViID.ToString(), loaiViPhamID, pageIndex.ToString(), "10", KeyWork);
                if (list != Items) return;
                if (result != null)
                {
                    foreach (var i in result)
                    {
                        if (i.URL1 != null)
                            i.URL1 = UrlPublis + i.URL1;
                        if (i.URL2 != null)
                            i.URL2 = UrlPublis + i.URL2;
                        if (i.URL3 != null)
                            i.URL3 = UrlPublis + i.URL3;
                    }

                    Items.AddRange(result);
                }

                IsPhanTrang = result?.Count >= 10 ? true : false;
                IsHaveData = result?.Count > 0 ? true : false;
                IsLoadingInit = false;
            } 
            catch ( Exception)
            {IsLoadingInit = false;
                _common.Toast("Có lỗi xảy ra", 2000, 3);
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        }

        /// <summary>
        /// tìm kiếm
        /// </summary>
        public Command TimKiemCommand => new Command<string>((value) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            KeyWork = value;
            pageIndex = 1;
            InitData();
            IsBusy = false;
        });

        /// <summary>
        /// Mở chi tiết vi phạm
        /// </summary>
        public ICommand GoChiTiet
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("ViPhamID", obj.ViPhamID.ToString());
                    await NavigationService.NavigateToAsync<VPTT_DetailViewModel>(param);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Chat
        /// </summary>
        public ICommand GoChat
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;

                        _common.ShowLoading("Đang xử lý");

                        long _viPhamID = obj.ViPhamID.Value;
                        var resultCheckGroup = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (resultCheckGroup != null)
                        {
                            NavigationParameters param2 = new NavigationParameters();
                            var data = new LichSuModel
                            {
                                groupCode = resultCheckGroup.groupCode,
                                groupId = resultCheckGroup.groupId,
                                FullName = App._common.GetNameGroupCongViec(resultCheckGroup.groupCode),
                                groupName = resultCheckGroup.groupName,
                                FlagIDGroup = _viPhamID,
                            };
                            param2.Add("infoGroup", data);

                            _common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(param2);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;
                    } catch(Exception)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                        _common.Toast("Có lỗi xảy ra", 2000, 3);
                    }
                });
            }
        }

        /// <summary>
        /// mở chi tiết hình ảnh, media
        /// </summary>
        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    List<string> url = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        var arrPos = tep.Split('@');
                        foreach (var i in arrPos)
                        {
                            if (!string.IsNullOrEmpty(i))
                                url.Add(UrlPublis + i);
                        }
                    }
                    param.Add("ImgURL", url);
                    param.Add("Loai", "Link");
                    param.Add("Pos", 0);
                    await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(param);
                    IsBusy = false;
                });
            }
        }

        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });

        private bool _isModalCopy;

        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }

        private string _textCopy;

        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }

        public ICommand ClickCopyText => new Command(() =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 2000, 3);
        });

        public ICommand ClickOpenModalCopy => new Command<string>((str) =>
        {
            if (!string.IsNullOrEmpty(str))
            {
                TextCopy = str;
                IsModalCopy = true;
            }
        });

        public ICommand ClickCloseModalCopy => new Command(() =>
        {
            TextCopy = "";
            IsModalCopy = false;
        });
    }
}
