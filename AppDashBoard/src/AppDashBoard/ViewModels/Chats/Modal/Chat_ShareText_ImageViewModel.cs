/*
 * Lists the receivers to share to. The "typeShow" parameter chooses the list: contacts cached on
 * the device under the user name plus "_DanhBa", or groups fetched from the server for the user's
 * ID and unit. The full list is kept in a private field, and each search rebuilds the bound
 * collection from that field, so an empty search restores every entry. Any value other than
 * "Users" or "Group" hides both lists and loads nothing.
 */
using Akavache;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Chats.Modal
{
    /// <summary>
    /// "More" page of sharing: every contact ("Users") or every group ("Group") to pick the
    /// receiver from, with a search. Sending is the share page's own SelectedPerson/SelectedGroup.
    /// </summary>
    public class Chat_ShareText_ImageViewModel : ChatSharedImageViewModel
    {
        private List<DanhBaObject> _allUsers = new List<DanhBaObject>();
        private List<resultDanhSachNhom> _allGroups = new List<resultDanhSachNhom>();

        private bool _showListUser;
        public bool ShowListUser
        {
            get => _showListUser;
            set => SetProperty(ref _showListUser, value);
        }

        private bool _showListGroup;
        public bool ShowListGroup
        {
            get => _showListGroup;
            set => SetProperty(ref _showListGroup, value);
        }

        public Chat_ShareText_ImageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The base runs first, so the share page has read its own parameters before either
            // list is filled.
            await base.OnNavigationAsync(parameters, navigationType);
            string typeShow = parameters.ContainsKey("typeShow") ? parameters["typeShow"]?.ToString() : "";
            ShowListUser = typeShow == "Users";
            ShowListGroup = typeShow == "Group";
            if (ShowListUser)
            {
                try
                {
                    // A key missing from the cache throws KeyNotFoundException rather than
                    // returning null, hence the catch. A null cached value also falls back to an
                    // empty list.
                    _allUsers = await BlobCache.LocalMachine.GetObject<List<DanhBaObject>>(App._appSetting.UserName + "_DanhBa") ?? new List<DanhBaObject>();
                }
                catch (KeyNotFoundException)
                {
                    _allUsers = new List<DanhBaObject>();
                }
                // Removes the signed-in user's own entry, compared by UserId, from the contacts.
                // Searches start from this filtered list.
                _allUsers = _allUsers.Where(x => x.UserId != App._appSetting.UserID).ToList();
                Items = new ObservableCollection<DanhBaObject>(_allUsers);
            }
            else if (ShowListGroup)
            {
                // A null result from the server becomes an empty list. Exceptions from this call
                // are not caught here.
                _allGroups = await ChatsDb.GetListGroup(App._appSetting.UserID, App._appSetting.DonViID) ?? new List<resultDanhSachNhom>();
                DanhSachNhom = new ObservableCollection<resultDanhSachNhom>(_allGroups);
            }
        }

        private static bool Match(string name, string key)
        {
            // An empty or null key matches everything. Otherwise both sides are lower-cased and
            // passed through RemoveUnicode before a substring test, so "an" matches "Lan". A null
            // name is treated as empty text.
            return string.IsNullOrEmpty(key) || App._common.RemoveUnicode((name ?? "").ToLower()).Contains(App._common.RemoveUnicode(key.ToLower()));
        }

        public ICommand SearchCommand => new Command<string>((text) =>
        {
            Items = new ObservableCollection<DanhBaObject>(_allUsers.Where(x => Match(x.FullName, text)));
        });

        public ICommand SearchCommandNhom => new Command<string>((text) =>
        {
            DanhSachNhom = new ObservableCollection<resultDanhSachNhom>(_allGroups.Where(x => Match(x.groupName, text)));
        });
    }
}
