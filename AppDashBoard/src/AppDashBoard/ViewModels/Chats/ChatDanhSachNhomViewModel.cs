/*
 * Lists the chat groups of the current user and unit, marks the ones this user created, and offers
 * the units as a second tab from which a unit group can be created and opened. On a push
 * navigation it loads the group list and, on a background task, the unit list. Both loads are
 * async void and update the bound properties when they finish. ChonLoaiNhom switches tabs through
 * LoaiCaNhan, IsCN and IsDV, and the selection commands build a LichSuModel that is passed as
 * "infoGroup" to ChatNhomCaNhanViewModel. IsBusy keeps a command from starting again while one is
 * running.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Services.Files;
using NugetNavigation;
using NugetNavigation.Facade;
using NugetNavigation.Mvvm;
using NugetNavigation.Navigation;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Chats
{
    public class ChatDanhSachNhomViewModel : ViewModelBase
    {
        private readonly IFileServices fileServices;
        private readonly ICommon common;
        private bool _isCN = true;
        /// <summary>
        /// User and unit IDs are read once from App._appSetting when the view model is created, and
        /// they are used for every later group query.
        /// </summary>
        long IDCurrent = App._appSetting.UserID;
        long donviID = App._appSetting.DonViID;
        /// <summary>
        /// "1" marks the personal tab, and IsCN starts true to match.
        /// </summary>
        string _loaiCaNhan = "1";
        private bool _isDV;
        public bool IsDV { get => _isDV;
            set { 
                _isDV = value;
                OnPropertyChanged();
            }
        }
        public bool IsCN { get => _isCN; set { _isCN = value; OnPropertyChanged(); } }
        ObservableCollection<resultDanhSachNhom> _item;
        ObservableCollection<ListDonVi> _itemdv;
        public ObservableCollection<resultDanhSachNhom> ListGroup
        {
            get => _item; set
            {
                _item = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<ListDonVi> ListDonVi
        {
            get => _itemdv; set
            {
                _itemdv = value;
                OnPropertyChanged();
            }
        }
        public string LoaiCaNhan
        {
            get => _loaiCaNhan; set
            {
                SetProperty(ref _loaiCaNhan, value);
            }
        }
        public ChatDanhSachNhomViewModel(INavigationService navigationService, IFileServices fileServices, ICommon common)
            : base(navigationService)
        {
            // Stays true until getDanhSachNhom finishes.
            IsLoading = true;
            this.fileServices = fileServices;
            this.common = common;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Lists load only on a push, so a Back navigation keeps what was already loaded.
            if (navigationType == NavigationType.PushAsync)
            {
                getDanhSachNhom();
                Task.Run(() =>
                {
                    // getDanhSachDonVi is async void, so this Task.Run finishes at once. ListDonVi
                    // is then set on the main thread.
                    getDanhSachDonVi();
                });
                
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        async void getDanhSachDonVi()
        {
            try
            {
                // Any exception from the fetch is swallowed, so a failed call leaves ListDonVi as
                // it was.
                var dataresult = await DataGetOnService.ChatsDb.GetListdonVi();
                if (dataresult != null && dataresult.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() => ListDonVi = new ObservableCollection<ListDonVi>(dataresult));
                }
            }
            catch (System.Exception)
            {
            }
        }
        async void getDanhSachNhom()
        {

            var dataresult = await DataGetOnService.ChatsDb.GetListGroup(IDCurrent, donviID);
            if (dataresult != null && dataresult.Count > 0)
            {
                #region Kiểm tra xem có phải người tạo nhóm
                // Sets isCreate on each group whose CreatedUserID equals the current user ID.
                // Other groups keep the value they arrived with.
                foreach (var model in dataresult)
                {
                    if (model.CreatedUserID == IDCurrent)
                    {
                        model.isCreate = true;
                    }
                }
                #endregion
                ListGroup = new ObservableCollection<resultDanhSachNhom>(dataresult);
            }
            // Cleared whether or not any groups came back, so an empty result ends loading with
            // ListGroup unchanged.
            IsLoading = false;
        }
        public Command SelectedGroup
        {
            get
            {
                return new Command<resultDanhSachNhom>(async (item) =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        // The group name fills both FullName and groupName, and groupCode is fixed
                        // at "2" as in SelectedGroupDV.
                        var lich = new LichSuModel()
                        {
                            groupId = item.groupId, //Gán id qua
                            FullName = item.groupName,
                            groupName = item.groupName,
                            groupCode = "2",
                        };
                        var nav = new NavigationParameters();
                        nav.Add("infoGroup", lich);
                        await NavigationService.NavigateToAsync(typeof(ChatNhomCaNhanViewModel), nav);

                        IsBusy = false;
                    }
                    

                });
            }
        }
        public Command SelectedGroupDV
        {
            get
            {
                return new Command<ListDonVi>(async (item) =>
                {
                    if (!IsBusy)
                    {
                        common.ShowLoading("Đang xử lý");
                        IsBusy = true;
                        // The new group is named with the unit name followed by the user's full
                        // name in parentheses: unit "A" and user "B" give "A(B)". The unit's
                        // intPhongBan and DonViID, plus the current user and unit IDs, are sent
                        // with it.
                        var result = await ChatsDb.CreateGroupDonVi(item.TenDonVi + "(" + App._appSetting.FullName + ")", item.intPhongBan, item.DonViID.ToString(), App._appSetting.UserID, App._appSetting.DonViID);
                        if (result != null)
                        {
                            // A non-empty ThongBao is shown and awaited. Loading is then hidden
                            // and the command ends without navigating.
                            if (!string.IsNullOrEmpty(result.ThongBao))
                            {
                                await common.ConfirmYes("Thông báo", result.ThongBao,"Đóng");
                                common.HideLoading();
                                IsBusy = false;
                                return;
                            }   
                        }
                        if (result != null)
                        {
                            // FlagIDGroup carries the ID returned for the created group alongside
                            // its groupId.
                            var lich = new LichSuModel()
                            {
                                groupId = result.groupId, //Gán id qua
                                FullName = result.groupName,
                                groupName = result.groupName,
                                FlagIDGroup = result.ID,
                                groupCode = "2",
                            };
                            var nav = new NavigationParameters();
                            nav.Add("infoGroup", lich);

                            await NavigationService.NavigateToAsync(typeof(ChatNhomCaNhanViewModel), nav);

                        }
                        // A null result also reaches here, so loading is hidden and no chat opens.
                        IsBusy = false;
                        common.HideLoading();
                    }
                });
            }
        }
        public Command ChonLoaiNhom
        {
            get
            {
                return new Command<string>((id) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    LoaiCaNhan = id;
                    // Only "1" selects the personal tab and any other value selects the unit tab,
                    // so IsCN and IsDV are always opposite after this runs.
                    if (id == "1")
                    {
                        IsCN = true;
                        IsDV = false;
                    }
                    else
                    {
                        IsCN = false;
                        IsDV = true;
                    }
                    IsBusy = false;
                });
            }
        }
        
    }

}
