/*
 * Shows a contact directory. It takes the contacts cached for the current user from Akavache's
 * local store, refreshes them from the service, and lists them sorted by FullName and grouped by
 * NameSort. The user can search by name, filter by the unit and position selections made on a
 * filter page, expand one entry, and then call, text, email or chat with that contact. Every
 * displayed list is rebuilt from the flat list _datanotgroup. App.IsDanhBa marks that a download
 * has already happened, and IsBusy keeps commands from running over each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.Chats.Modal;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.DanhBa
{
    public class DanhBaViewModel : ViewModelBase
    {
        /// <summary>
        /// InitData is async void and is not awaited, so the constructor returns before any
        /// contacts are shown. The unit and position lists load on a background task.
        /// </summary>
        public DanhBaViewModel(INavigationService navigationService) : base(navigationService)
        {
            // IsHaveData is set true only when a search or filter finds nothing, so it starts
            // false. IsLoading stays true until a cached list or a download ends it.
            IsHaveData = false;
            IsLoading = true;
            InitData();
            Task.Run(() =>
            {
                GetChucVu();
                GetDonVi();
                // Clears the filter selections that OnNavigationAsync reads when the filter page
                // returns, so a freshly built page starts unfiltered.
                App.listSearches = new List<string>();
                App.listSearches_CV = new List<string>();
            });
        }
        /// <summary>
        /// Unit and position lists passed to the filter page by GoFilter; they stay null until
        /// GetDonVi and GetChucVu get a non-empty result.
        /// </summary>
        private ObservableCollection<ListDonVi> _listDV;
        private ObservableCollection<ListChucVu> _listCV;
        private ObservableCollection<Grouping<string, DanhBaObject>> _danhbaGrouped;
        public ObservableCollection<Grouping<string, DanhBaObject>> DanhbaGrouped
        {
            get => _danhbaGrouped;
            set => SetProperty(ref _danhbaGrouped, value);
        }
        /// <summary>
        /// Snapshot of the full grouping taken by AppendItems, restored by TimKiemCommand when the
        /// search text is empty.
        /// </summary>
        private List<Grouping<string, DanhBaObject>> dataAll;
        /// <summary>
        /// Flat, ungrouped contacts that search and filtering work on; AppendItems and
        /// DownLoadDanhBa replace it.
        /// </summary>
        private List<DanhBaObject> _datanotgroup = new List<DanhBaObject>();
        /// <summary>
        /// Contact last tapped through DanhbaItem; ExpandableAsync acts on this one.
        /// </summary>
        private DanhBaObject _danhbaItem;
        private string _keySearch = "";
        /// <summary>
        /// Set from outside this class; it is run with the first contact of a result, and is
        /// null-checked before every use.
        /// </summary>
        public ICommand GoBottom;
        /// <summary>
        /// Only a Return from another page rebuilds the list, and it clears any search text. Units
        /// narrow first: a contact is kept when DonViId as a string matches a selected value.
        /// Positions then narrow the unit matches by ChucVuID, or, if no contact matched a unit,
        /// they are applied to all contacts. For example, units {"5"} and positions {"2"} keep the
        /// contacts in unit 5 whose position is 2.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (NavigationType.Return == navigationType)
            {
                _keySearch = "";
                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                ObservableCollection<DanhBaObject> DonvienList = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> SoIDList = new ObservableCollection<DanhBaObject>();
                if (App.listSearches?.Count != 0)
                {
                    foreach (var item in App.listSearches)
                    {
                        // _datanotgroup is empty until the contacts have loaded.
                        foreach (var obj in _datanotgroup)
                        {
                            if (obj.DonViId?.ToString() == item)
                            {
                                DonvienList.Add(obj);
                            }
                        }
                    }
                }
                if (App.listSearches_CV?.Count != 0)
                {
                    if (DonvienList?.Count > 0)
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var obj in DonvienList)
                            {
                                if (obj.ChucVuID?.ToString() == item)
                                {
                                    SoIDList.Add(obj);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var obj in _datanotgroup)
                            {
                                if (obj.ChucVuID?.ToString() == item)
                                {
                                    SoIDList.Add(obj);
                                }
                            }
                        }
                    }

                }
                else
                {
                    // With no position selection, the result is simply the unit matches.
                    SoIDList = DonvienList;
                }
                // With neither selection, the full list is regrouped and the empty state is turned
                // off.
                if ((App.listSearches?.Count == 0) && (App.listSearches_CV?.Count == 0))
                {
                    if (_datanotgroup != null)
                    {
                        var sorted = from danhba in _datanotgroup orderby danhba.FullName group danhba by danhba.NameSort into danhbaGroup select new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup);
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(sorted);
                    }
                    IsHaveData = false;
                }
                else
                {
                    if (SoIDList?.Count > 0)
                    {
                        var sorted = from danhba in SoIDList orderby danhba.FullName group danhba by danhba.NameSort into danhbaGroup select new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup);
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(sorted);
                        // Passes the alphabetically first contact of the result to GoBottom.
                        GoBottom?.Execute(SoIDList.OrderBy(x => x.FullName).ToList()?.FirstOrDefault());
                        IsHaveData = false;
                    }
                    else
                    {
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                        IsHaveData = true;
                    }
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command ExpandableCommand
        {
            get
            {
                // A new Command is built on each get; its string argument picks the action:
                // "call", "sms", "email" or "chat".
                return new Command<string>((string loai) => ExpandableAsync(loai));
            }
        }
        /// <summary>
        /// Any exception from the launcher or from navigation is discarded. The finally block
        /// always clears IsBusy, so one failure does not lock out later taps.
        /// </summary>
        private async void ExpandableAsync(string loai)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
            if (loai == "call")
            {
                if (!string.IsNullOrEmpty(_danhbaItem.SoDienThoai))
                {
                    await Launcher.OpenAsync(new Uri($"tel:{_danhbaItem.SoDienThoai}", UriKind.Absolute));
                }
            }
            else if (loai == "sms")
            {
                if (!string.IsNullOrEmpty(_danhbaItem.SoDienThoai))
                {
                    // Only a number that int.TryParse accepts opens the messaging app; any other
                    // number shows a toast instead.
                    if (!int.TryParse(_danhbaItem.SoDienThoai, out int n))
                    {
                        App._common.Toast("Số điện thoại không đúng", 2000, 3, "", "");
                    }
                    else
                    {
                        await Launcher.OpenAsync(new Uri($"sms:{_danhbaItem.SoDienThoai}", UriKind.Absolute));
                    }
                }
            }
            else if (loai == "email")
            {
                if (!string.IsNullOrEmpty(_danhbaItem.Email))
                {
                    await Launcher.OpenAsync(new Uri($"mailto:{_danhbaItem.Email}", UriKind.Absolute));
                }

            }
            else if (loai == "chat")
            {
                // No chat opens with one's own account. The other user's name, avatar and id go to
                // the chat page in a LichSuModel under "infoUser".
                long UserId = Convert.ToInt64(_danhbaItem.UserId);
                if (App._appSetting.UserID != UserId)
                {
                    LichSuModel model = new LichSuModel();
                    model.Avatar = _danhbaItem.UrlImage;
                    model.FullName = _danhbaItem.FullName;
                    model.senderid = UserId;
                    NavigationParameters nav = new NavigationParameters();
                    nav.Add("infoUser", model);
                    await NavigationService.NavigateToAsync(typeof(ChatingPrivatedViewModel), nav);
                }
            }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Clearing App.IsDanhBa forces DownLoadDanhBa to call the service again. The list is set
        /// to null while it runs, and the flag is set back to true afterwards, whether or not the
        /// download succeeded.
        /// </summary>
        public Command CapNhatCommand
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
                    App.IsDanhBa = false;
                    _keySearch = "";
                    DanhbaGrouped = null;
                    await DownLoadDanhBa();
                    App.IsDanhBa = true;
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// The tapped contact's isVisible flips, matched by UserId, and every other contact
        /// collapses. So at most one UserId's entries are expanded, and a second tap on the same
        /// contact closes it.
        /// </summary>
        public Command DanhbaItem
        {
            get
            {
                return new Command<DanhBaObject>((DanhBaObject obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    _danhbaItem = obj;
                    foreach (Grouping<string, DanhBaObject> item in DanhbaGrouped)
                    {
                        foreach (var danhBaObject in item.DanhBas)
                        {
                            if (danhBaObject.UserId == obj.UserId)
                            {
                                danhBaObject.isVisible = !danhBaObject.isVisible;
                            }
                            else
                            {
                                danhBaObject.isVisible = false;
                            }
                        }
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Any exception shows the empty state and releases IsBusy and IsLoading.
        /// </summary>
        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((string value) =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        IsLoading = true;
                        if (!string.IsNullOrEmpty(value))
                        {
                            _keySearch = value;
                            // The keyword and each FullName both go through
                            // App._common.RemoveUnicode and lowercasing before Contains, so case
                            // is ignored and the match depends on what RemoveUnicode strips.
                            var keyword = App._common.RemoveUnicode(_keySearch.ToLower());
                            var list = _datanotgroup.Where(x => App._common.RemoveUnicode(x.FullName).ToLower().Contains(keyword)).OrderBy(x => x.FullName).ToList();
                            if (list != null && list.Count() > 0)
                            {
                                var sorted = from danhba in list orderby danhba.FullName group danhba by danhba.NameSort into danhbaGroup select new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup);
                                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(sorted);
                                IsHaveData = false;
                                GoBottom?.Execute(list[0]);
                            }
                            else
                            {
                                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                                IsHaveData = true;
                            }
                        }
                        else
                        {

                            // An empty search restores the grouping saved in dataAll. If dataAll
                            // is still null because nothing has loaded, the collection constructor
                            // throws and the catch shows the empty state.
                            DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(dataAll);
                            IsHaveData = false;
                        }
                        IsLoading = false;
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsHaveData = true;
                        IsLoading = false;
                        IsBusy = false;
                    }
                });
            }
        }
        /// <summary>
        /// Either list can still be null here if its load has not finished or returned nothing.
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
                    NavigationParameters nav = new NavigationParameters();
                    nav.Add("ListDV", _listDV);
                    nav.Add("ListCV", _listCV);
                    await NavigationService.NavigateToAsync(typeof(Chat_SearchDonVi_ChucVuViewModel), nav);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// A non-empty cached list under "{UserName}_DanhBa" is shown at once, and a download then
        /// starts in the background anyway. If the key is missing, Akavache throws
        /// KeyNotFoundException, and the download is awaited directly instead.
        /// </summary>
        private async void InitData()
        {
            try
            {
                List<DanhBaObject> data = await BlobCache.LocalMachine.GetObject<List<DanhBaObject>>($"{App._appSetting.UserName}_DanhBa");
                if (data?.Count > 0)
                {
                    IsLoading = false;
                    IsHaveData = false;
                    AppendItems(data);
                }
                _ = Task.Run(() => DownLoadDanhBa());
            }
            catch (KeyNotFoundException)
            {
                await DownLoadDanhBa();
            }
        }
        /// <summary>
        /// Sorting by FullName comes before grouping, so each group keeps alphabetical order, and
        /// groups appear in the order their first member occurs. For example, if NameSort were a
        /// first letter, then "An", "Binh", "Anh" would sort to An, Anh, Binh and give A(An, Anh)
        /// then B(Binh).
        /// </summary>
        private void AppendItems(List<DanhBaObject> items)
        {
            var sorted = from danhba in items orderby danhba.FullName group danhba by danhba.NameSort into danhbaGroup select new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup);
            _datanotgroup = items;
            DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(sorted);
            IsHaveData = false;
            // This is a new list holding the same group objects that were just shown, kept for
            // TimKiemCommand.
            dataAll = new List<Grouping<string, DanhBaObject>>(DanhbaGrouped);
        }
        /// <summary>
        /// Lấy danh sách đơn vị
        /// </summary>
        private async void GetDonVi()
        {
            // Runs on the background task started in the constructor; an empty or null result
            // leaves _listDV as it was.
            List<ListDonVi> _list = await ChatsDb.GetListdonVi();
            if (_list != null && _list.Count > 0)
            {
                _listDV = new ObservableCollection<ListDonVi>(_list);
            }
        }
        /// <summary>
        /// Lấy danh sách chức vụ
        /// </summary>
        private async void GetChucVu()
        {
            // Same pattern as GetDonVi, for positions into _listCV.
            List<ListChucVu> _list = await ChatsDb.GetListChucVu();
            if (_list != null && _list.Count > 0)
            {
                _listCV = new ObservableCollection<ListChucVu>(_list);
            }
        }
        /// <summary>
        /// Tải danh bạ từ dịch vụ và lưu vào bộ nhớ đệm
        /// </summary>
        /// <returns></returns>
        private async Task DownLoadDanhBa()
        {
            try
            {
                // Once contacts have been downloaded, later calls do nothing but clear IsLoading,
                // unless CapNhatCommand has cleared the flag.
                if (!App.IsDanhBa)
                {
                    List<DanhBaObject> resultDanhba = await DashBoardMainDb.DownLoadDanhBa();
                    if (resultDanhba != null && resultDanhba.Count > 0)
                    {
                        foreach (DanhBaObject obj in resultDanhba)
                        {
                            if (!string.IsNullOrEmpty(obj.FullName))
                            {
                                // Only one leading space is removed: " A B" becomes "A B", and "
                                // A B" keeps one space.
                                if (obj.FullName.IndexOf(" ") == 0)
                                {
                                    obj.FullName = obj.FullName.Remove(0, 1);
                                }
                                // "~" is stripped from the stored image path and the fixed portal
                                // prefix is added before it. Entries with an empty FullName skip
                                // this step and the isVisible reset.
                                obj.UrlImage = "http://portal.example/App.Portal/website/" + obj.UrlImage?.Replace("~", "");
                                obj.isVisible = false;
                            }
                        }
                        // The new list replaces the cached one only when the service returned at
                        // least one contact. It is saved under the same per-user key that InitData
                        // reads.
                        _datanotgroup = resultDanhba;
                        App.IsDanhBa = true;
                        AppendItems(resultDanhba);
                        await BlobCache.LocalMachine.InsertObject($"{App._appSetting.UserName}_DanhBa", resultDanhba);
                    }
                }
                // IsLoading is cleared on every path, including a skipped download and a failure,
                // and errors are discarded.
                IsLoading = false;
            }
            catch (Exception)
            {
                IsLoading = false;
            }
        }
        /// <summary>
        /// Performs no page-specific cleanup; only the base teardown runs.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
