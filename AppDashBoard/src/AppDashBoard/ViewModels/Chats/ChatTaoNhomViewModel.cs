/*
 * Builds a personal chat group: it loads the user's cached contacts, lets the user filter them by
 * name or by unit and position, collects ticked contacts into a selection strip, and sends the
 * group name and member ids to the server. On a New navigation, the contacts come from the
 * Akavache local cache into both Items (the shown list) and dataAll (the unfiltered source), while
 * unit and position lists are fetched in the background for the filter page. The filter page
 * writes chosen ids into the shared App.listSearches and App.listSearches_CV. Any later navigation
 * back here runs the non-New branch of OnNavigationAsync, which rebuilds Items from dataAll using
 * those lists. Selection is mirrored in ListItemSelected as short copies, and GoSavedGroup turns
 * their ids into a comma-separated string.
 */
using Akavache;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats.Modal;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Chats
{
    public class ChatTaoNhomViewModel : ViewModelBase
    {
        string _txtTenNhom;
        /// <summary>
        /// Setting the group name also sets the page Title, so the header follows what the user
        /// types.
        /// </summary>
        public string txtTenNhom { get { return _txtTenNhom; } set { _txtTenNhom = value; OnPropertyChanged(); Title = _txtTenNhom; } }


        bool _isListUser;
        bool _isShowAll;
        bool _isSelectedAll;


        private ObservableCollection<DanhBaObject> _item;
        public ObservableCollection<DanhBaObject> Items { get => _item; set { _item = value; OnPropertyChanged(); } }
        /// <summary>
        /// Unfiltered source for every filter. The name search and the unit or position filter read
        /// from here and replace Items with a new collection. Until getDanhBa fills it, it is
        /// empty, so filters find nothing.
        /// </summary>
        private ObservableCollection<DanhBaObject> dataAll = new ObservableCollection<DanhBaObject>();

        ObservableCollection<DanhBaObject> _itemSelected;
        /// <summary>
        /// Chips for chosen members. They are separate copies, not the list rows, so code matches
        /// chips to rows by UserId, never by reference.
        /// </summary>
        public ObservableCollection<DanhBaObject> ListItemSelected { get => _itemSelected; set => SetProperty(ref _itemSelected, value); }

        public bool IsSelected_All { get => _isSelectedAll; set { _isSelectedAll = value; OnPropertyChanged(); } }

        public bool IsListUser { get => _isListUser; set { _isListUser = value; OnPropertyChanged(); } }

        public bool IsShowAll { get => _isShowAll; set { _isShowAll = value; OnPropertyChanged(); } }

        ObservableCollection<ListDonVi> _listDV;
        ObservableCollection<ListChucVu> _listCV;

        /// <summary>
        /// Read once when the view model is built. Neither select path adds a chip for this id, so
        /// the creator never appears in the member string.
        /// </summary>
        long IDCurrent = App._appSetting.UserID;

        public ChatTaoNhomViewModel(INavigationService navigationService) : base(navigationService)
        {
            ListItemSelected = new ObservableCollection<DanhBaObject>();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {

            // A New navigation loads data. Any other navigation type, such as the return from the
            // filter page, rebuilds Items from dataAll and the shared filter lists.
            if (navigationType == NavigationType.New)
            {
                // The call is async void and not awaited, so it returns at its first await and the
                // cache read finishes later.
                getDanhBa();
                // The filter lists are reset here, so each new visit starts with no unit or
                // position filter.
                Task.Run(() =>
                {
                    GetChucVu();
                    GetDonVi();
                    App.listSearches = new List<string>();
                    App.listSearches_CV = new List<string>();
                });
            }
            else
            {
                Items = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> dataserchDV = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> dataserchDV_CV = new ObservableCollection<DanhBaObject>();
                // Step one keeps contacts whose DonViId, as a string, equals one of the chosen
                // unit ids.
                if (App.listSearches?.Count != 0)
                {
                    foreach (var item in App.listSearches)
                    {
                        foreach (var item2 in dataAll)
                        {
                            if (item2.DonViId?.ToString() == item)
                            {
                                dataserchDV.Add(item2);
                            }
                        }
                    }
                }

                // Step two filters by position. If step one found contacts, only those are
                // checked; otherwise all contacts are checked. For example, units {"5"} and
                // positions {"2"} give contacts in unit 5 with position 2, while no units and
                // positions {"2"} give every contact with position 2.
                if (App.listSearches_CV?.Count != 0)
                {
                    if (dataserchDV?.Count > 0)
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var item2 in dataserchDV)
                            {
                                if (item2.ChucVuID?.ToString() == item)
                                {
                                    dataserchDV_CV.Add(item2);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var item2 in dataAll)
                            {
                                if (item2.ChucVuID?.ToString() == item)
                                {
                                    dataserchDV_CV.Add(item2);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no position chosen, the unit result is used as it is.
                    dataserchDV_CV = dataserchDV;
                }

                // Both lists empty means no filter is active, so the whole contact list is shown
                // and IsShowAll is cleared.
                if (App.listSearches?.Count == 0 && App.listSearches_CV?.Count == 0)
                {
                    dataAll?.OrderBy(x => x.FullName).ToList();
                    Items = new ObservableCollection<DanhBaObject>(dataAll);
                    IsShowAll = false;
                }
                else
                {
                    // IsShowAll is set only when a filter matched at least one contact; matches
                    // are ordered by FullName.
                    if (dataserchDV_CV?.Count > 0)
                    {
                        var myNewList = dataserchDV_CV?.OrderBy(x => x.FullName).ToList();
                        Items = new ObservableCollection<DanhBaObject>(myNewList);
                        IsShowAll = true;
                    }
                    else
                    {
                        Items = new ObservableCollection<DanhBaObject>();
                        IsShowAll = false;
                    }
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Reads the contact list cached under the user name plus "_DanhBa". A null or empty result
        /// leaves Items and dataAll unchanged, and a failed read goes to the catch, which still
        /// clears IsLoading.
        /// </summary>
        async void getDanhBa()
        {
            try
            {
                IsLoading = true;
                var OB2 = await BlobCache.LocalMachine.GetObject<ObservableCollection<DanhBaObject>>(App._appSetting.UserName + "_DanhBa");
                if (OB2?.Count>0)
                {
                    Items = OB2;
                    // Items and dataAll share one collection here; later filters assign new
                    // collections to Items, so dataAll keeps the full list.
                    dataAll = OB2;
                }
                IsLoading = false;
            }
            catch (Exception)
            {
                Debugger.Break();
                IsLoading = false;
            }


        }


        /// <summary>
        /// Fetches units for the filter page. If the result is null or empty, _listDV keeps its old
        /// value, which is null on a first visit, and GoFilter passes that on.
        /// </summary>
        async void GetDonVi()
        {
            var danhsach = await ChatsDb.GetListdonVi();
            if (danhsach != null && danhsach.Count > 0)
            {
                _listDV = new ObservableCollection<ListDonVi>(danhsach);
            }
        }

        /// <summary>
        /// Same as GetDonVi, for positions into _listCV.
        /// </summary>
        async void GetChucVu()
        {
            var danhsach = await ChatsDb.GetListChucVu();
            if (danhsach != null && danhsach.Count > 0)
            {
                _listCV = new ObservableCollection<ListChucVu>(danhsach);
            }
        }

        public Command GoCheckAll
        {
            get
            {

                return new Command(async () =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        // IsBusy blocks a second tap while the loop runs; an exception resets it
                        // and closes the loading mask.
                        IsBusy = true;
                        App._common.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);
                        // Each tap flips the state: the first tap ticks every row in Items and the
                        // next tap unticks them. Only the currently filtered Items are affected,
                        // not dataAll.
                        IsSelected_All = !IsSelected_All;
                        if (IsSelected_All)
                        {
                            //Check

                            if (ListItemSelected == null)
                            {
                                ListItemSelected = new ObservableCollection<DanhBaObject>();
                            }

                            foreach (DanhBaObject item in Items)
                            {
                                // The current user's row is still ticked, but the id check below
                                // gives it no chip.
                                item.IsSelected = true;
                                if (item.UserId != IDCurrent && !ListItemSelected.Any(x => x.UserId == item.UserId))
                                {
                                    // Only the last word of the full name is kept as the chip
                                    // label, e.g. "Nguyen Van An" gives "An". Members already
                                    // selected are skipped, so each UserId is held once.
                                    ListItemSelected.Add(new DanhBaObject()
                                    {
                                        UrlImage = item.UrlImage,
                                        FullName = item.FullName.Split().Last(),
                                        UserId = item.UserId,
                                    });
                                }
                            }

                            if (ListItemSelected.Count > 0)
                            {
                                IsListUser = true;
                            }
                        }
                        else
                        {
                            // Unticks each shown row and removes its chip. When FirstOrDefault
                            // finds no chip, it passes null and Remove simply returns false.
                            foreach (DanhBaObject item in Items)
                            {
                                item.IsSelected = false;

                                var removeItem = ListItemSelected.Where(x => x.UserId == item.UserId).FirstOrDefault();
                                ListItemSelected.Remove(removeItem);
                            }
                            IsListUser = false;
                        }
                        App._common.HideLoading();
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        App._common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }

        public Command CheckedItem
        {
            get
            {
                // Toggles one row and keeps the chips in step. On iOS the keyboard is hidden
                // first.
                return new Command<DanhBaObject>((item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    if (Device.RuntimePlatform == "iOS")
                    {
                        DependencyService.Get<IHideKeyboard>().OnHide(true);
                    }

                    // The flag is flipped before HandleSelectedPerson, which reads the new value
                    // to decide whether to add or remove a chip.
                    item.IsSelected = !item.IsSelected;
                    HandleSelectedPerson(item);
                    IsBusy = false;
                });
            }
        }

        public Command TimKiemCommand
        {
            get
            {

                // Searches names without regard to case. The keyword and each FullName both go
                // through App._common.RemoveUnicode and ToLower before Contains. Empty text
                // restores all of dataAll. Afterwards the unit filter list is reset, but the
                // position list is left as it was.
                return new Command<string>((text) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsLoading = true;
                    IsShowAll = false;
                    // trigger filter
                    if (!string.IsNullOrEmpty(text))
                    {
                        var keyword = App._common.RemoveUnicode(text.ToLower());
                        List<DanhBaObject> danhBaObjects = dataAll.Where(x => App._common.RemoveUnicode(x.FullName).ToLower().Contains(keyword)).ToList();
                        Items = new ObservableCollection<DanhBaObject>(danhBaObjects);
                    }
                    else
                    {
                        Items = new ObservableCollection<DanhBaObject>(dataAll);
                    }
                    IsLoading = false;
                    IsBusy = false;

                    App.listSearches = new List<string>();
                });
            }
        }

        /// <summary>
        /// Called with a chip: unticks every row in Items with the same UserId, removes the chip
        /// and clears select-all.
        /// </summary>
        public Command RemoveItem
        {
            get
            {
                return new Command<DanhBaObject>((item) =>
                {
                    foreach (var item2 in Items)
                    {
                        if (item2.UserId == item.UserId)
                        {
                            item2.IsSelected = false;
                        }
                    }
                    // The argument is the chip instance itself, so Remove matches it by reference.
                    ListItemSelected.Remove(item);
                    if (ListItemSelected.Count == 0)
                    {
                        IsListUser = false;
                    }
                    IsSelected_All = false;

                    // Assigning a new collection gives SetProperty a new reference, so the bound
                    // strip is told to redraw.
                    ListItemSelected = new ObservableCollection<DanhBaObject>(ListItemSelected);

                });
            }
        }

        /// <summary>
        /// Adds or removes the chip for one toggled row. A new chip is inserted at index 0, so the
        /// newest choice shows first; for example, "Tran Thi Binh" becomes a chip labelled "Binh".
        /// Unticking removes the first chip with that UserId and clears select-all. IsListUser is
        /// set first and then cleared if no chips remain.
        /// </summary>
        void HandleSelectedPerson(DanhBaObject item)
        {
            IsListUser = true;
            if (item.UserId != IDCurrent)
            {
                if (item.IsSelected == true)
                {
                    var listName = item.FullName;
                    var givenName = listName.Split().Last();
                    ListItemSelected.Insert(0, new DanhBaObject { FullName = givenName, UserId = item.UserId, UrlImage = item.UrlImage });
                }
                else
                {
                    // The break matters: removing an item and then continuing the foreach would
                    // make the enumerator throw.
                    foreach (var item2 in ListItemSelected)
                    {
                        if (item2.UserId == item.UserId)
                        {
                            ListItemSelected.Remove(item2);
                            break;
                        }
                    }
                    IsSelected_All = false;
                }
            }

            if (ListItemSelected.Count == 0)
            {
                IsListUser = false;
            }

            ListItemSelected = new ObservableCollection<DanhBaObject>(ListItemSelected);
        }

        /// <summary>
        /// Opens the filter page with the unit and position lists. The choices made there come back
        /// only through App.listSearches and App.listSearches_CV, applied when OnNavigationAsync
        /// runs here again.
        /// </summary>
        public Command GoFilter
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("ListDV", _listDV);
                    parameters.Add("ListCV", _listCV);
                    await NavigationService.NavigateToAsync(typeof(Chat_SearchDonVi_ChucVuViewModel), parameters);
                    IsBusy = false;
                });
            }
        }

        public Command GoSavedGroup
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // When offline, the command returns before any check or server call.
                        if (App.CheckIsNotConnect())
                        {
                            IsBusy = false;
                            return;
                        }
                        if (!IsBusy)
                        {
                            IsBusy = true;
                            // The checks run in order: the name first, then at least one chip.
                            int Count = ListItemSelected.Count();
                            if (string.IsNullOrEmpty(txtTenNhom))
                            {
                                App._common.Alert("Thông báo", "Vui lòng nhập tên nhóm.", "Đồng ý");
                                IsBusy = false;
                                return;
                            }
                            if (Count == 0)
                            {
                                App._common.Alert("Thông báo", "Vui lòng chọn ít nhất 1 thành viên.", "Đồng ý");
                                IsBusy = false;
                                return;
                            }
                            else
                            {
                                // Ids are joined with a trailing comma; for example, chips 12 and
                                // 40 give "12,40,".
                                var listuser = "";
                                foreach (var item in ListItemSelected)
                                {
                                    listuser += item.UserId + ",";
                                }
                                // Count, the number of chips, is sent along with the id string.
                                resultDanhSachNhom danhSachNhoms = await ChatsDb.InsertGroupCaNhan(IDCurrent, 0, 0, txtTenNhom, "App", "2", 0, Count, listuser);
                                // A non-empty ThongBao is a server message shown to the user, and
                                // the page stays open. Otherwise, the returned group opens in
                                // ChatNhomCaNhanViewModel. A null result does neither and only
                                // resets IsBusy.
                                if (danhSachNhoms != null && !string.IsNullOrEmpty(danhSachNhoms.ThongBao))
                                {
                                    await App._common.ConfirmYes("Thông báo", danhSachNhoms.ThongBao, "Đóng");
                                }
                                else if (danhSachNhoms != null)
                                {
                                    NavigationParameters parameters = new NavigationParameters();
                                    LichSuModel lichSuModel = new LichSuModel
                                    {
                                        groupId = danhSachNhoms.groupId,
                                        groupName = danhSachNhoms.groupName,
                                        FullName = danhSachNhoms.groupName,
                                        groupCode = danhSachNhoms.groupCode,
                                    };
                                    parameters.Add("infoGroup", lichSuModel);
                                    await NavigationService.NavigateToAsyncWithPage(typeof(ChatNhomCaNhanViewModel), parameters, 1);
                                }

                                IsBusy = false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        // IsBusy is reset before leaving, so the button still works after a
                        // failure.
                        Debugger.Break();
                    }
                });
            }


        }


    }

}
