using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.DatDai;
using AppDashBoard.Models.Chats.Lichsu;
using Acr.UserDialogs;
using NugetNavigation;
using Sharpnado.MaterialFrame;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.Commons;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;

namespace AppDashBoard.ViewModels.Dashboard.DatDai
{
    class DatDaiListViewModel : ViewModelBase
    {
        private string fieldCode;
        private string staticCode;


        private InfiniteScrollCollection<Chilrden_List> _danhsachDatDai;
        public InfiniteScrollCollection<Chilrden_List> DanhSachDatDai
        {
            get { return _danhsachDatDai; }
            set { SetProperty(ref _danhsachDatDai, value); }
        }

        private ICommon _common = App._common;

        private int pageIndex = 1;

        public DatDaiListViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                fieldCode = (string)parameters["fieldCode"];
                staticCode = (string)parameters["staticCode"];
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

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

        private bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }

        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
        });

        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            TextCopy = item;
            IsModalCopy = true;
        });

        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 3000, 3, "", "");
        });

        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });

        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                NavigationParameters param = new NavigationParameters();
                param.Add("myUrl", TextCopy);
                param.Add("img", "0");
                await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), param);
                IsModalCopy = false;
                IsBusy = false;
            }
        });

        public Command GoHomeCommand => new Command(async () =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });

        public Command GoChiTiet => new Command<Chilrden_List>(async (item) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            var param = new NavigationParameters();
            param.Add("fileId", item.fileId);
            await NavigationService.NavigateToAsync(typeof(DatDaiDetailViewModel), param);
            IsBusy = false;
        });

        public Command GoChat => new Command<Chilrden_List>(async (obj) =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                _common.ShowLoading("Đang vào nhóm...", MaskType.Black);
                long FileID = obj.fileId;
                var resChats = await ChatsDb.CheckGroupCongViec("Hồ sơ đất đai - SBN: " + obj.receiptNumber, "14", FileID, App._appSetting.UserID, App._appSetting.DonViID);
                if (resChats != null)
                {
                    NavigationParameters param = new NavigationParameters();
                    LichSuModel item = new LichSuModel();
                    item.groupCode = resChats.groupCode;
                    item.groupId = resChats.groupId;
                    item.FullName = App._common.GetNameGroupCongViec(resChats.groupCode);
                    item.groupName = resChats.groupName;
                    item.FlagIDGroup = FileID;
                    param.Add("infoGroup", item);
                    _common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                    
                }
                else
                {
                    _common.HideLoading();
                }

                IsBusy = false;
            }
            catch (Exception e)
            {
                _common.HideLoading();
                IsBusy = false;
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        });

        #region PHẦN KHỞI TẠO DANH SÁCH TRỰC TUYẾN LÊN
        async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                DanhSachDatDai = new InfiniteScrollCollection<Chilrden_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        pageIndex++;
                        var datas = await DashBoardMainDb.ThongKeDatDaiDS(fieldCode, "", staticCode, pageIndex, 20);
                        IsPhanTrang = datas?.Count >= 10;
                        IsLoading = false;
                        return datas;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                var values = await DashBoardMainDb.ThongKeDatDaiDS(fieldCode, "", staticCode, pageIndex, 20);
                if (values != null)
                {
                    DanhSachDatDai.AddRange(values);
                }
                IsPhanTrang = values?.Count >= 10;
                IsHaveData = values?.Count > 0;
                IsLoadingInit = false;

            }
            catch (Exception e)
            {
                IsHaveData = false;
                IsLoadingInit = false;
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        }
        #endregion
    }
}
