/*
 * Loads one land record's detail by the "fileId" navigation parameter and turns its process tree
 * into a flat list by following each node's first child. The view switches between detail tabs
 * through LoaiChiTiet. A copy modal keeps the text the user picked, so the copy, share and forward
 * actions can use it. ClickOpenModalCopy must run before those actions, because each of them reads
 * TextCopy.
 */
using System;
using System.Threading.Tasks;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.DatDai;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using Plugin.Clipboard;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.DatDai
{
    class DatDaiDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared helper taken from App. Here it is only used to show the toast after a copy.
        /// </summary>
        private ICommon _common = App._common;
        private Chilrden_Detail _chitiet_DatDai;

        public Chilrden_Detail ChiTiet_DatDai
        {
            get { return _chitiet_DatDai; }
            set { SetProperty(ref _chitiet_DatDai, value); }
        }

        /// <summary>
        /// InItData and AddFirstChildChain add to this field directly, so items are appended to the
        /// collection the view is already bound to instead of replacing it.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<QuaTrinh> _chitiet_QuaTrinh
                        = new System.Collections.ObjectModel.ObservableCollection<QuaTrinh>();
        public System.Collections.ObjectModel.ObservableCollection<QuaTrinh> ChiTiet_QuaTrinh
        {
            get { return _chitiet_QuaTrinh; }
            set { SetProperty(ref _chitiet_QuaTrinh, value); }
        }

        /// <summary>
        /// Starts at "1" so the first tab is selected when the page opens.
        /// </summary>
        private string _loaiChiTiet = "1";

        /// <summary>
        /// Loại chi tiết đất đai: 1: thông tin thửa đất 2: quá trình xử lý đối với đất đai, 3: người sử dụng đất, 4: file văn bản
        /// </summary>
        public string LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
        }

        public DatDaiDetailViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Data loads only on New navigation, so returning to this page keeps what is already
            // loaded.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("fileId"))
                {
                    long fileId = Convert.ToInt64(parameters["fileId"].ToString());
                    InItData(fileId);
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// This is async void, so OnNavigationAsync does not wait for it and every exception must
        /// be caught here. IsHaveData is set to true up front so the empty state does not flash
        /// while loading. It then ends up true only if the service returned a non-null record.
        /// </summary>
        private async void InItData(long fieldId)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                var result = await DashBoardMainDb.ThongKeDatDaiDetail(fieldId);
                // The root goes in first, then its first-child chain, which keeps the list in
                // order from top to bottom.
                if (result != null && result.treeJobCycle != null)
                {
                    QuaTrinh root = result.treeJobCycle;
                    _chitiet_QuaTrinh.Add(root);
                    AddFirstChildChain(root);
                }
                ChiTiet_DatDai = result;

                IsHaveData = ChiTiet_DatDai == null ? false : true;
                IsLoadingInit = false;
            } catch(Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
            }  
        }

        /// <summary>
        /// The recursion stops at a node whose children is null. Example: A has children [B, C] and
        /// B has children [D]. The list becomes A, B, D, and C is never added.
        /// </summary>
        private void AddFirstChildChain(QuaTrinh node)
        {
            if (node.children != null)
            {
                _chitiet_QuaTrinh.Add(node.children[0]);
                AddFirstChildChain(node.children[0]);
            }
        }

        public Command GoHomeCommand => new Command(async () =>
        {
            // The IsBusy guard stops a quick double tap from navigating twice.
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });

        /// <summary>
        /// jchọn loại chi tiết
        /// </summary>
        public Command ChonLoaiChiTiet => new Command<string>( (id) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // The command parameter from the view becomes the selected tab. For example, "3"
            // selects the land-user section described on LoaiChiTiet.
            LoaiChiTiet = id;
            IsBusy = false;
        });

        private bool _isModalCopy;

        /// <summary>
        /// isModal
        /// </summary>
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }

        private string _textCopy;

        /// <summary>
        /// Text for copy
        /// </summary>
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }

        private bool _isOption;

        /// <summary>
        /// isOption
        /// </summary>
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }

        /// <summary>
        /// close Modal
        /// </summary>
        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
        });

        /// <summary>
        /// Mở Modal
        /// </summary>
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            // Stores the text that ClickCopyText, ShareApp and ClickChuyenTiep read later.
            TextCopy = item;
            IsModalCopy = true;
        });

        /// <summary>
        /// Sao chép
        /// </summary>
        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            // The modal closes first, then the clipboard is filled and a 3000 ms toast confirms
            // the copy.
            CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 3000, 3);
        });

        /// <summary>
        /// share
        /// </summary>
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            // Opens the platform share sheet with the text stored by ClickOpenModalCopy.
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn",
            });
        });

        /// <summary>
        /// Click Chuyển tiếp
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;

                NavigationParameters param = new NavigationParameters();
                // The stored text is passed as "myUrl", with "img" set to "0", to the chat sharing
                // page. The modal closes only after navigation returns.
                param.Add("myUrl", TextCopy);
                param.Add("img", "0");
                await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(param);
                IsModalCopy = false;

                IsBusy = false;
            }
        });
    }
}
