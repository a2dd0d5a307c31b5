/*
 * Shows the signed-in user's contacts grouped by full name, narrows them by a text search or by
 * units and positions, and opens a private chat for a tapped contact. The constructor starts an
 * asynchronous read of the contacts from the Akavache local cache. That read fills the flat list
 * _datanotgroup and the unfiltered grouping dataAll, which the search and filter paths work from.
 * On a first navigation the unit and position lists are fetched from the service and the shared
 * App filter lists are reset. GoFilter hands the fetched lists to the filter page, and on
 * returning Back the IDs held in App.listSearches and App.listSearches_CV are applied to
 * _datanotgroup.
 */
using Akavache;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Files;
using AppDashBoard.ViewModels.Chats.Modal;
using NugetNavigation;
using NugetNavigation.Attributes;
using NugetNavigation.Facade;
using NugetNavigation.Mvvm;
using NugetNavigation.Navigation;
using NugetNavigation.PageExtend;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Chats
{
    public class ChatDanhSachNguoiDungViewModel : ViewModelBase
    {
        private readonly IFileServices fileServices;
        /// <summary>
        /// Grouping of the whole cached list, made when the cache is read; an empty search restores
        /// it. Stays null if the cache held no contacts.
        /// </summary>
        List<Grouping<string, DanhBaObject>> dataAll;
        ObservableCollection<Grouping<string, DanhBaObject>> _danhbaGrouped;
        ObservableCollection<ListDonVi> _listDV;
        ObservableCollection<ListChucVu> _listCV;
        /// <summary>
        /// Flat cached contacts. It starts as an empty list, so filtering and searching work on
        /// nothing until the cache read completes.
        /// </summary>
        List<DanhBaObject> _datanotgroup = new List<DanhBaObject>();
        public ObservableCollection<Grouping<string, DanhBaObject>> DanhbaGrouped
        {
            get => _danhbaGrouped; set
            {
                SetProperty(ref _danhbaGrouped, value);
            }
        }
        public ChatDanhSachNguoiDungViewModel(INavigationService navigationService, IFileServices fileServices) : base(navigationService)
        {
            // DownLoadDanhBa is async void, so the constructor returns before the cache is read
            // and DanhbaGrouped fills in later.
            IsHaveData = false;
            this.fileServices = fileServices;
            //Get du lieu local
            DownLoadDanhBa();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Back)
            {
                // Back from the filter page: the shown list is rebuilt from the unit IDs in
                // App.listSearches and the position IDs in App.listSearches_CV, compared as
                // strings to each contact's DonViId and ChucVuID.
                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                ObservableCollection<DanhBaObject> listDV = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> listCV = new ObservableCollection<DanhBaObject>();

                if (App.listSearches?.Count != 0)
                {
                    foreach (var model in App.listSearches)
                    {
                        // _datanotgroup stays empty if the cache was empty or the cache read
                        // failed.
                        foreach (var item in _datanotgroup)
                        {
                            // A contact is added once for each selected unit ID it matches.
                            if (item.DonViId?.ToString() == model)
                            {
                                listDV.Add(item);
                            }
                        }
                    }
                }
                if (App.listSearches_CV?.Count != 0)
                {
                    // When the unit filter matched contacts, the position filter narrows that
                    // result. Otherwise it is applied to the full list, so a unit selection that
                    // matched nothing does not block position matches.
                    if (listDV?.Count > 0)
                    {
                        foreach (var model in App.listSearches_CV)
                        {
                            foreach (var item in listDV)
                            {
                                if (item.ChucVuID?.ToString() == model)
                                {
                                    listCV.Add(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var model in App.listSearches_CV)
                        {
                            foreach (var item in _datanotgroup)
                            {
                                if (item.ChucVuID?.ToString() == model)
                                {
                                    listCV.Add(item);
                                }
                            }

                        }
                    }
                }
                else
                {
                    // With no position filter the unit result is used as is. Example: unit IDs
                    // {"5"} and no positions give every contact whose DonViId is 5.
                    listCV = listDV;
                }
                // Both filters empty means no filtering, so the full list is regrouped.
                if ((App.listSearches?.Count == 0) && (App.listSearches_CV?.Count == 0))
                {
                    // OrderBy is stable, so the second sort orders by NameSort and leaves FullName
                    // to break ties. GroupBy then keeps each group at the place its first member
                    // appears, and each group holds contacts sharing one FullName.
                    var _listDiffentGroup = _datanotgroup.OrderBy(danhba => danhba.FullName).OrderBy(danhba => danhba.NameSort)
                                                         .GroupBy(danhba => danhba.FullName)
                                                         .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(_listDiffentGroup);
                    IsHaveData = false;
                }
                else if (listCV?.Count > 0)
                {
                    var _listDiffentGroup = listCV.OrderBy(danhba => danhba.FullName).OrderBy(danhba => danhba.NameSort)
                                               .GroupBy(danhba => danhba.FullName)
                                               .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(_listDiffentGroup);
                    IsHaveData = false;
                }
                else
                {
                    // Filters were set but nothing matched, so the list is emptied. This is the
                    // only branch that sets IsHaveData to true.
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                    IsHaveData = true;
                }
            }
            else
            {
                //Lay danh sách đơn vị để search
                Task.Run(() =>
                {
                    // Both fetches are async void and run unawaited, so _listCV and _listDV can
                    // still be null when GoFilter is used soon after.
                    GetChucVu();
                    GetDonVi();
                    // Fresh empty lists clear any selection from an earlier visit, so a later Back
                    // navigation starts unfiltered.
                    App.listSearches = new List<string>();
                    App.listSearches_CV = new List<string>();
                });  
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command TimKiemCommand
        {
            get
            {
                // The getter builds a new Command on each read.
                return new Command<string>(
                (text) => {
                    if (IsBusy) return;
                    IsBusy = true;
                    IsLoading = true;
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Accents are removed from both the keyword and each FullName before a
                        // case-insensitive substring match against the flat cached list.
                        string keyword = App._common.RemoveUnicode(text.ToLower());
                        var _listDanhBa = _datanotgroup.Where(x => App._common.RemoveUnicode(x.FullName).ToLower().Contains(keyword)).ToList();
                        var _listDiffentGroup = _listDanhBa.OrderBy(danhba => danhba.FullName).OrderBy(danhba => danhba.NameSort)
                                                           .GroupBy(danhba => danhba.FullName)
                                                           .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(_listDiffentGroup);
                    }
                    else
                    {
                        // Empty text brings back the unfiltered grouping stored by DownLoadDanhBa.
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(dataAll);
                    }
                    IsLoading = false;
                    IsBusy = false;
                });
            }
        }
        public Command DanhbaItem
        {
            get
            {
                return new Command<DanhBaObject>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    long id = Convert.ToInt64(obj.UserId);
                    // Tapping one's own entry does nothing. Any other contact opens a private chat
                    // whose senderid is that contact's UserId.
                    if (App._appSetting.UserID != id)
                    {
                        LichSuModel lich = new LichSuModel()
                        {
                            Avatar = obj.UrlImage,
                            FullName = obj.FullName,
                            senderid = id,
                        };
                        var nav = new NavigationParameters();
                        nav.Add("infoUser", lich);

                        await NavigationService.NavigateToAsyncWithPage(typeof(ChatingPrivatedViewModel), nav);

                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoFilter
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;

                var nav = new NavigationParameters();
                // These are the lists fetched by GetDonVi and GetChucVu on the first navigation.
                nav.Add("ListDV", _listDV);
                nav.Add("ListCV", _listCV);
                await NavigationService.NavigateToAsync(typeof(Chat_SearchDonVi_ChucVuViewModel), nav);

                IsBusy = false;
            });
        }
        async void DownLoadDanhBa()
        {
            try
            {
                IsLoading = true;

                // The key is the user name plus "_DanhBa", so each account has its own cached
                // contact list. Akavache's GetObject throws when the key is absent, which lands in
                // the catch with the lists left as they were.
                var list = await
                      BlobCache.LocalMachine.GetObject<List<DanhBaObject>>(App._appSetting.UserName + "_DanhBa");
                if (list?.Count > 0)
                {
                    var _listDiffentGroup = list.OrderBy(danhba => danhba.FullName).OrderBy(danhba => danhba.NameSort)
                    .GroupBy(danhba => danhba.FullName)
                    .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(_listDiffentGroup);
                    // A copy of the groups is kept so that later searches, which replace
                    // DanhbaGrouped, don't lose the full grouping.
                    dataAll = new List<Grouping<string, DanhBaObject>>(DanhbaGrouped);
                    _datanotgroup = list;
                }

                IsLoading = false;

            }
            catch (Exception ex)
            {
                IsLoading = false;
            }
        }
        private async void GetDonVi()
        {
            var dataresult = await DataGetOnService.ChatsDb.GetListdonVi();
            // A null or empty result keeps the previous _listDV.
            if (dataresult != null && dataresult.Count > 0)
            {
                _listDV = new ObservableCollection<ListDonVi>(dataresult);
            }
        }
        private async void GetChucVu()
        {
            var dataresult = await DataGetOnService.ChatsDb.GetListChucVu();
            if (dataresult != null && dataresult.Count > 0)
            {
                _listCV = new ObservableCollection<ListChucVu>(dataresult);
            }
        }
    }
}
