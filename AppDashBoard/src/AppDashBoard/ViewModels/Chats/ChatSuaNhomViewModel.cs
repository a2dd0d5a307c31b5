/*
 * Lets the user edit an existing chat group's member list, and for groups whose groupCode is "2"
 * also its name, then saves the change through ChatsDb. When the page is first opened with an
 * "infoGroup" parameter, it loads the contact directory from the Akavache cache into Items and
 * dataAll. It then fetches the group's current members, marks the matching directory rows as
 * selected and fills ListItemSelected. Unit and position lists are loaded in the background for
 * the filter page. When the user comes back to the page by any other navigation, it rebuilds Items
 * from dataAll using the ids stored in App.listSearches and App.listSearches_CV. CheckedItem,
 * GoCheckAll and RemoveItem keep the IsSelected flags in Items and the entries in ListItemSelected
 * in step, and most commands use IsBusy to block re-entry.
 */
using Acr.UserDialogs;
using Akavache;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.ViewModels.Chats.Modal;
using Newtonsoft.Json;
using NugetNavigation;
using Realms;
using Realms.Sync;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Chats
{
    public class ChatSuaNhomViewModel : ViewModelBase
    {
        /// <summary>
        /// Group being edited, taken from the "infoGroup" navigation parameter. Its groupCode picks
        /// the save path, and its ID decides IsGroupCongViec.
        /// </summary>
        private resultDanhSachNhom _infoGroup;

        public resultDanhSachNhom infoGroup { get { return _infoGroup; } set { _infoGroup = value; OnPropertyChanged(); } }

        private readonly ICommon common;

        private bool _isListUser = false;
        private bool _isShowAll = false;
        private bool _isCongViec = false;
        private bool _isSelectedAll = false;

        /// <summary>
        /// Backing list for Items, the rows currently shown. It is replaced, not edited, by search
        /// and filter.
        /// </summary>
        private ObservableCollection<DanhBaObject> _item;
        /// <summary>
        /// Backing list for ListItemSelected, the chosen members as short-name entries. The current
        /// user is never added to it.
        /// </summary>
        private ObservableCollection<DanhBaObject> _itemSelected;
        /// <summary>
        /// Full directory from the cache, and the source for every search and filter. It starts
        /// empty so those commands have something to read before the cache has loaded.
        /// </summary>
        private ObservableCollection<DanhBaObject> dataAll = new ObservableCollection<DanhBaObject>();
        /// <summary>
        /// Unit and position lists handed to the filter page. They stay null until GetDonVi or
        /// GetChucVu returns a non-empty result.
        /// </summary>
        private ObservableCollection<ListDonVi> _listDV;
        private ObservableCollection<ListChucVu> _listCV;


        public ObservableCollection<DanhBaObject> Items { get { return _item; } set { _item = value; OnPropertyChanged(nameof(Items)); } }
        public ObservableCollection<DanhBaObject> ListItemSelected { get { return _itemSelected; } set { _itemSelected = value; OnPropertyChanged(nameof(ListItemSelected)); } }
        public bool IsGroupCongViec { get { return _isCongViec; } set { _isCongViec = value; OnPropertyChanged(); } }

        /// <summary>
        /// Read once when the view model is built. It is used to keep the current user out of the
        /// member list and is sent as the acting user on save.
        /// </summary>
        private long IDCurrent = App._appSetting.UserID;
        /// <summary>
        /// A new Command is built on each get, so every binding gets its own instance.
        /// </summary>
        public ICommand GoSavedGroup
        {
            get
            {
                return new Command(async () =>
                 {

                     // When offline the command returns before IsBusy or the loading overlay are
                     // touched.
                     if (App.CheckIsNotConnect())
                     {
                         return;
                     }
                     try
                     {
                         if (!IsBusy)
                         {
                             IsBusy = true;
                             common.ShowLoading("Đang xử lý");

                             // Counts the entries in ListItemSelected. The current user is never
                             // among them, so the count sent to the server excludes them.
                             var totalMember = ListItemSelected.Count();
                             // Only groups with groupCode "2" need a non-empty name before saving.
                             if (infoGroup.groupCode == "2")
                             {
                                 if (string.IsNullOrEmpty(infoGroup.groupName))
                                 {
                                     common.Alert("Thông báo", "Vui lòng nhập tên nhóm.", "Đồng ý");
                                     IsBusy = false;
                                     common.HideLoading();
                                     return;
                                 }
                             }
                             // With no members chosen, the user gets an alert and nothing is sent.
                             if (totalMember == 0)
                             {
                                 common.Alert("Thông báo", "Vui lòng chọn ít nhất 1 thành viên.", "Đồng ý");
                                 IsBusy = false;
                                 common.HideLoading();
                             }
                             else
                             {
                                 // Builds a comma-terminated id list. For example, users 5 and 9
                                 // give "5,9,", with a trailing comma.
                                 var members = "";
                                 foreach (var item in ListItemSelected)
                                 {
                                     members += item.UserId.ToString() + ",";
                                 }
                                 resultDanhSachNhom data = new resultDanhSachNhom();
                                 // Groups with groupCode "2" are saved through InsertGroupCaNhan,
                                 // which also sends the name. All other groups go through
                                 // EditGroupCongViec, which sends only the count and the ids.
                                 if (infoGroup.groupCode == "2")
                                 {
                                     data = await ChatsDb.InsertGroupCaNhan(IDCurrent, 0, infoGroup.groupId, infoGroup.groupName, "App", infoGroup.groupCode, 0, totalMember,  members);
                                 }
                                 else
                                 {
                                     data = await ChatsDb.EditGroupCongViec(IDCurrent, 0, infoGroup.groupId, totalMember, members);
                                 }
                                 
                                 // A non-empty ThongBao is treated as a server message. It is
                                 // shown and the user stays on the page.
                                 if (data != null && !string.IsNullOrEmpty(data.ThongBao))
                                 {
                                     await common.ConfirmYes("Thông báo", data.ThongBao, "Đóng");
                                     common.HideLoading();
                                     IsBusy = false;
                                     return;
                                 }
                                 if (data != null)
                                 {
                                     // The saved group goes back to the previous page as a
                                     // LichSuModel under the same "infoGroup" key.
                                     NavigationParameters parameter = new NavigationParameters();
                                     var temp = new LichSuModel();
                                    
                                     temp.FlagIDGroup = data.ID;
                                     temp.groupId = data.groupId;
                                     temp.groupName = data.groupName;
                                     temp.groupCode = data.groupCode;
                                     // For groups with groupCode "2", the new name is also written
                                     // into the local Realm history row, whose file is named after
                                     // the user, so the chat list shows it. No row is created if
                                     // none exists.
                                     if (data.groupCode == "2")
                                     {
                                         // update ten nhóm ca nhan trong db local
                                         var realm = Realm.GetInstance($"{App._appSetting.UserName}.db");
                                         var row = realm.All<TinNhanLichSu>().Where(x => x.groupId == data.groupId).FirstOrDefault();
                                         if (row != null)
                                         {
                                             realm.Write(() =>
                                             {
                                                 row.groupName = data.groupName;
                                             });
                                         }

                                         temp.FullName = data.groupName;
                                     }
                                     else
                                     {
                                         // Other groups get their display name from
                                         // common.GetNameGroupCongViec, keyed by groupCode.
                                         temp.FullName = common.GetNameGroupCongViec(temp.groupCode);
                                     }
                                     parameter.Add("infoGroup", temp);

                                     // The page navigates back first; the loading overlay is
                                     // hidden and the toast shown afterwards.
                                     await NavigationService.NavigateBackAsync(parameter);
                                     common.HideLoading();
                                     common.Toast("Đã cập nhật danh sách thành viên!", 4000, 3, "", "");
                                 }
                                 else
                                 {
                                     common.HideLoading();
                                     common.Toast("Đã có lỗi xảy ra. Vui lòng thử lại!", 4000, 3, "style", "background");
                                 }
                             }

                             // Reached after both the alert branch and the save branch. The
                             // early-return paths clear IsBusy themselves.
                             IsBusy = false;
                         }
                     }
                     catch (Exception ex)
                     {
                         IsBusy = false;
                         common.HideLoading();
                     }

                 });
            }
        }
        public bool IsListUser { get { return _isListUser; } set { _isListUser = value; OnPropertyChanged(); } }
        public bool IsSelected_All { get { return _isSelectedAll; } set { _isSelectedAll = value; OnPropertyChanged(); } }
        public bool IsShowAll { get { return _isShowAll; } set { _isShowAll = value; OnPropertyChanged(); } }

        public ChatSuaNhomViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            this.common = common;

        }
        /// <summary>
        /// Loads the unit list for the filter page. A null or empty result leaves _listDV as it
        /// was.
        /// </summary>
        private async void GetDonVi()
        {
            var dt = await ChatsDb.GetListdonVi();
            if (dt != null && dt.Count > 0)
            {
                _listDV = new ObservableCollection<ListDonVi>(dt);
            }
        }
        /// <summary>
        /// Same as GetDonVi, but for the position list in _listCV.
        /// </summary>
        private async void GetChucVu()
        {
            var dt = await ChatsDb.GetListChucVu();
            if (dt != null && dt.Count > 0)
            {
                _listCV = new ObservableCollection<ListChucVu>(dt);
            }
        }

        /// <summary>
        /// Filters dataAll by name. The keyword is lowercased and then passed through
        /// common.RemoveUnicode, while each name is passed through common.RemoveUnicode and then
        /// lowercased. A row matches when its name contains the keyword.
        /// </summary>
        public Xamarin.Forms.Command TimKiemCommand
        {
            get
            {
                return new Xamarin.Forms.Command<string>((text) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    IsLoading = true;
                    // A search result replaces any filter result, so the "filtered" indicator is
                    // turned off.
                    IsShowAll = false;
                    if (!string.IsNullOrEmpty(text))
                    {
                        var keyword = common.RemoveUnicode(text.ToLower());

                        // The new Items holds the same objects as dataAll, so IsSelected flags
                        // carry over between searches.
                        List<DanhBaObject> datasearches = dataAll.Where(x => common.RemoveUnicode(x.FullName).ToLower().Contains(keyword)).ToList();
                        Items = new ObservableCollection<DanhBaObject>(datasearches);
                    }
                    else
                    {
                        // Empty text restores the whole directory in cache order, without sorting.
                        Items = new ObservableCollection<DanhBaObject>(dataAll);
                    }
                    IsLoading = false;
                    IsBusy = false;
                    // Clears the unit-filter selection; the position selection in
                    // App.listSearches_CV is left unchanged.
                    App.listSearches = new List<string>();

                });
            }
        }

        /// <summary>
        /// Toggles one row and hands it to HandleSelectedPerson so the member list follows. The
        /// null-item case is not checked.
        /// </summary>
        public Xamarin.Forms.Command CheckedItem
        {
            get
            {
                return new Xamarin.Forms.Command<DanhBaObject>((item) =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        // On iOS the keyboard is dismissed before the toggle.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            DependencyService.Get<IHideKeyboard>().OnHide(true);
                        }
                        item.IsSelected = !item.IsSelected;
                        HandleSelectedPerson(item);
                        IsBusy = false;
                    }

                });
            }
        }
        /// <summary>
        /// A New navigation carrying "infoGroup" does the first load. Any other navigation type,
        /// such as coming back from the filter page, re-applies the unit and position filters.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("infoGroup"))
                {
                    infoGroup = (resultDanhSachNhom)parameters["infoGroup"];
                    Title = infoGroup.groupName;
                    // A positive ID marks the group as not a work group.
                    if (infoGroup.ID > 0)
                    {
                        IsGroupCongViec = false;
                    }
                    else
                    {
                        IsGroupCongViec = true;
                    }
                    // Directory and member loading run on their own; navigation goes on without
                    // waiting. The unit and position lists are fetched on a worker thread.
                    getDanhBaAsync();
                    Task.Run(() =>
                    {
                        GetChucVu();
                        GetDonVi();
                        // Both filter selections are reset, so a freshly opened page starts
                        // unfiltered.
                        App.listSearches = new List<string>();
                        App.listSearches_CV = new List<string>();
                    });
                }
            }
            else
            {
                // Both filter lists hold ids as strings, matched against DonViId and ChucVuID
                // through ToString.
                Items = new ObservableCollection<DanhBaObject>();
                var list_DonVi = new ObservableCollection<DanhBaObject>();
                var list_CV = new ObservableCollection<DanhBaObject>();
                // Unit filter: collects every dataAll row whose DonViId matches a selected unit
                // id.
                if (App.listSearches?.Count != 0)
                {
                    foreach (var dvid in App.listSearches)
                    {
                        foreach (var item in dataAll)
                        {
                            if (item.DonViId?.ToString() == dvid)
                            {
                                list_DonVi.Add(item);
                            }
                        }
                    }
                }
                if (App.listSearches_CV?.Count != 0)
                {
                    // The position filter narrows the unit result when that result is non-empty,
                    // and otherwise runs over all of dataAll. For example, units {"3"} giving 4
                    // people and positions {"7"} keep only those of the 4 with ChucVuID 7. If
                    // units were chosen but none matched, positions are applied to the whole
                    // directory.
                    if (list_DonVi?.Count > 0)
                    {
                        foreach (var cvid in App.listSearches_CV)
                        {
                            foreach (var item in list_DonVi)
                            {
                                if (item.ChucVuID?.ToString() == cvid)
                                {
                                    list_CV.Add(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var cvid in App.listSearches_CV)
                        {
                            foreach (var item in dataAll)
                            {
                                if (item.ChucVuID?.ToString() == cvid)
                                {
                                    list_CV.Add(item);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no position filter, the unit result is used as is.
                    list_CV = list_DonVi;
                }
                if (App.listSearches?.Count == 0)
                {
                    // With both filters empty, the whole directory is shown sorted by FullName and
                    // the filter indicator is cleared.
                    if (App.listSearches_CV?.Count == 0)
                    {
                        var data = dataAll?.OrderBy(x => x.FullName).ToList();
                        Items = new ObservableCollection<DanhBaObject>(data);
                        IsShowAll = false;
                        return base.OnNavigationAsync(parameters, navigationType);
                    }
                }
                // IsShowAll true marks that a filtered list is showing. An empty result shows an
                // empty list with the indicator off.
                if (list_CV?.Count > 0)
                {
                    var sortedItems = list_CV?.OrderBy(x => x.FullName).ToList();
                    Items = new ObservableCollection<DanhBaObject>(sortedItems);
                    IsShowAll = true;
                }
                else
                {
                    Items = new ObservableCollection<DanhBaObject>();
                    IsShowAll = false;
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Loads the cached directory under the key "&lt;UserName&gt;_DanhBa" and then loads the
        /// group members. GetListData runs even when the cache read fails.
        /// </summary>
        private async Task getDanhBaAsync()
        {
            try
            {
                IsLoading = true;
                // Danh bạ lấy từ cache Akavache theo từng tên đăng nhập. Cache trống thì Items và
                // dataAll giữ giá trị cũ (Items có thể là null).
                var dataPhone =  await BlobCache.LocalMachine.GetObject<ObservableCollection<AppDashBoard.Models.Main.DanhBaObject>>($"{App._appSetting.UserName}_DanhBa");
                if(dataPhone?.Count>0)
                {
                    Items = dataPhone;
                    dataAll = dataPhone;
                }
            }
            catch (Exception ex)
            {
                // Only takes effect when a debugger is attached; otherwise the error is ignored.
                Debugger.Break();
            }
            GetListData(infoGroup.groupId);
        }


        #region danh sach nho
        /// <summary>
        /// Fetches the group's members from ChatsDb. It builds a ListItemSelected entry for each
        /// member except the current user and sets IsSelected on matching Items rows.
        /// </summary>
        private async void GetListData(long groupId)
        {
            try
            {
                var data = await ChatsDb.GetListUserByGroupId_ListUser(IDCurrent, 0, groupId);
                if (data != null)
                {
                    ObservableCollection<DanhBaObject> listItem = new ObservableCollection<DanhBaObject>();
                    foreach (var item in data)
                    {
                        DanhBaObject temp = new DanhBaObject();
                        if (item.Id != IDCurrent)
                        {
                            // Shortens FullName to its last whitespace-separated word; for
                            // example, "Tran Van Binh" becomes "Binh". This also changes the
                            // returned item itself.
                            item.FullName = item.FullName.Split().Last();
                            // The stored avatar path is turned into a full address by prefixing a
                            // fixed site path.
                            item.Avatar = "http://vptt.example/App/website/" + item.Avatar;
                            // Matching runs against Items, which holds the directory only if the
                            // cache load succeeded; a null Items is treated as empty.
                            foreach (var item2 in Items ?? Enumerable.Empty<DanhBaObject>())
                            {
                                if (item2.UserId == item.Id)
                                {
                                    item2.IsSelected = true;
                                }
                            }
                            temp.UrlImage = item.Avatar;
                            temp.FullName = item.FullName;
                            temp.UserId = item.Id;
                            listItem.Add(temp);
                        }
                    }
                    ListItemSelected = new ObservableCollection<DanhBaObject>(listItem);
                    // A non-null but empty result leaves IsListUser unchanged.
                    if (ListItemSelected.Count > 0)
                    {
                        IsListUser = true;
                    }
                }
                else
                {
                    ListItemSelected = new ObservableCollection<DanhBaObject>();
                    IsListUser = false;
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
            }
        }




        /// <summary>
        /// Removes one entry from the member list. It clears IsSelected on every visible row with
        /// the same UserId and turns select-all off.
        /// </summary>
        public Xamarin.Forms.Command RemoveItem
        {
            get
            {
                return new Xamarin.Forms.Command<DanhBaObject>((item) =>
                {
                    try
                    {
                        foreach (var item2 in Items)
                        {
                            if (item2.UserId == item.UserId)
                            {
                                item2.IsSelected = false;

                            }
                        }
                        // Removes the exact instance bound in the member list, not a lookup by
                        // UserId.
                        ListItemSelected.Remove(item);
                        if (ListItemSelected.Count == 0)
                        {
                            IsListUser = false;
                        }
                        IsSelected_All = false;
                        // The collection is re-created so PropertyChanged fires on
                        // ListItemSelected and the binding refreshes.
                        ListItemSelected = new ObservableCollection<DanhBaObject>(ListItemSelected);
                    }
                    catch (Exception ex)
                    {
                        Debugger.Break();
                    }
                });
            }
        }
        /// <summary>
        /// Runs after a row's IsSelected has been toggled. A selected row is inserted at the front
        /// under its last name, and a deselected row's first matching entry is removed. Rows for
        /// the current user are skipped, and IsListUser is then corrected from the count.
        /// </summary>
        private void HandleSelectedPerson(DanhBaObject item)
        {
            try
            {
                IsListUser = true;
                if (item.UserId != IDCurrent)
                {
                    if (item.IsSelected == true)
                    {
                        string fullnameItem = item.FullName;
                        var lastNameCurrent = fullnameItem?.Split()?.Last();
                        ListItemSelected.Insert(0, new DanhBaObject
                        {
                            FullName = lastNameCurrent,
                            UserId = item.UserId,
                            UrlImage = item.UrlImage
                        });
                    }
                    else
                    {
                        foreach (var remove in ListItemSelected)
                        {
                            if (remove.UserId == item.UserId)
                            {
                                ListItemSelected.Remove(remove);
                                // The break is needed because the loop walks the collection it
                                // just removed from; continuing would throw.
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
                // Re-created so the bound list raises PropertyChanged.
                ListItemSelected = new ObservableCollection<DanhBaObject>(ListItemSelected);
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }

        }


        /// <summary>
        /// Toggles select-all over the rows currently in Items only, not the whole directory.
        /// </summary>
        public Xamarin.Forms.Command GoCheckAll
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        common.ShowLoading("Đang xử lý");
                        IsSelected_All = !IsSelected_All;
                        if (IsSelected_All)
                        {
                            if (ListItemSelected == null)
                            {
                                ListItemSelected = new ObservableCollection<DanhBaObject>();
                            }
                            // Chọn tất cả sẽ thêm mọi dòng đang hiển thị chưa có trong danh sách
                            // đã chọn.
                            foreach (var row in Items)
                            {
                                row.IsSelected = true;
                                // Skips the current user and ids already in the list, so selecting
                                // all twice adds no duplicates.
                                if (row.UserId != IDCurrent && !ListItemSelected.Any(x => x.UserId == row.UserId))
                                {
                                    ListItemSelected.Add(new DanhBaObject
                                    {
                                        UrlImage = row.UrlImage,
                                        FullName = row.FullName.Split().Last(),
                                        UserId = row.UserId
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
                            // Deselecting clears the flag on each visible row and removes its
                            // entry if present; Remove with no match does nothing.
                            foreach (var row in Items)
                            {
                                row.IsSelected = false;
                                var itemRemove = ListItemSelected?.Where(x => x.UserId == row.UserId).FirstOrDefault();
                                ListItemSelected.Remove(itemRemove);
                            }
                            // IsListUser is set false whatever is left in the member list.
                            IsListUser = false;
                        }
                        common.HideLoading();
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }

        #endregion danh sach nho

        /// <summary>
        /// Opens the unit and position filter page with the loaded lists, which may still be null.
        /// The user's choices come back through App.listSearches and App.listSearches_CV and are
        /// applied in OnNavigationAsync.
        /// </summary>
        public Xamarin.Forms.Command GoFilter
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    try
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

                        // IsBusy is cleared only once the navigation task completes.
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        // On failure IsBusy is left set.
                        common.HideLoading();
                        Debugger.Break();
                    }

                });
            }
        }

    }
}
