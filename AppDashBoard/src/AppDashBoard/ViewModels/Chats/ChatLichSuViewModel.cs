/*
 * Shows the chat history tab: the conversations read from the login user's local Realm store, the
 * unread total for the tab badge, and the online users grouped by department. The constructor,
 * every navigation to the page, MessagingCenter messages and realtime client events all lead back
 * to LoadLocal or GetUserOnline, which rebuild their collections from scratch each time. Destroy
 * removes the same subscriptions that the constructor adds.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using NugetNavigation;
using Realms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Chats
{
    /// <summary>
    /// The "Trao đổi" tab: the conversations kept in the local Realm store (TinNhanLichSu, synced by
    /// ChatsDb.GetAllMessage), the unread total on the tab badge, and who is online.
    /// </summary>
    public class ChatLichSuViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised with empty args right after GoOptionMenu flips IsModelRight.
        /// </summary>
        public event EventHandler ShowModelRight;

        /// <summary>
        /// Set by TimKiemCommand and read by every LoadLocal, so reloads from pushes or navigation
        /// keep the current filter.
        /// </summary>
        private string _keySearch = "";

        private ObservableCollection<LichSuModel> _items;
        public ObservableCollection<LichSuModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// Online users grouped by department name; a user with no department falls under the key
        /// "".
        /// </summary>
        private ObservableCollection<Grouping<string, ListUser>> _itemsOn;
        public ObservableCollection<Grouping<string, ListUser>> Items_On
        {
            get => _itemsOn;
            set => SetProperty(ref _itemsOn, value);
        }

        /// <summary>
        /// Counts online users other than the login user.
        /// </summary>
        private int _countOnline;
        public int CountOnline
        {
            get => _countOnline;
            set => SetProperty(ref _countOnline, value);
        }

        /// <summary>Unread total shown on the tab; empty hides the badge.</summary>
        private string _countBadge = "";
        public string CountBadge
        {
            get => _countBadge;
            set => SetProperty(ref _countBadge, value);
        }

        /// <summary>
        /// Open state of the side menu; each navigation command closes it before it navigates.
        /// </summary>
        private bool _isModelRight;
        public bool IsModelRight
        {
            get => _isModelRight;
            set => SetProperty(ref _isModelRight, value);
        }

        public ChatLichSuViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Set before the first load; LoadLocal clears it whether or not the load succeeds.
            IsLoadingInit = true;
            LoadLocal();
            GetUserOnline();

            // Handlers run LoadLocal on the main thread because it replaces collections bound to
            // the page.
            MessagingCenter.Subscribe<string>(this, "reloadData_History", (s) => Device.BeginInvokeOnMainThread(LoadLocal));
            MessagingCenter.Subscribe<string>(this, "countReadMessage", (s) => Device.BeginInvokeOnMainThread(LoadLocal));
            // A push for a chat that is not open: fetch the conversations again from the server.
            MessagingCenter.Subscribe<objdata>(this, "sendMessage_History", (item) => ChatsDb.GetAllMessage(App._appSetting.UserID, App._appSetting.DonViID));
            // The hub says a user came or went: fetch who is online again. A cold start makes the
            // realtime client on another thread, so it may not be there yet.
            if (App._client != null)
            {
                App._client.OnRefreshUser += OnlineChanged;
                App._client.OnDisConnected += OnlineChanged;
            }
        }

        /// <summary>
        /// Both arguments are ignored; any change reloads the whole online list.
        /// </summary>
        private void OnlineChanged(string text, int userID) => Device.BeginInvokeOnMainThread(GetUserOnline);

        /// <summary>
        /// Refreshes both lists on each arrival; no parameters are read.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            LoadLocal();
            GetUserOnline();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unsubscribes by the same message names and types used in the constructor; client
        /// handlers are removed only if App._client exists now.
        /// </summary>
        public override void Destroy()
        {
            MessagingCenter.Unsubscribe<string>(this, "reloadData_History");
            MessagingCenter.Unsubscribe<string>(this, "countReadMessage");
            MessagingCenter.Unsubscribe<objdata>(this, "sendMessage_History");
            if (App._client != null)
            {
                App._client.OnRefreshUser -= OnlineChanged;
                App._client.OnDisConnected -= OnlineChanged;
            }
            base.Destroy();
        }

        /// <summary>Reads the conversations from the local store, filtered by the search text.</summary>
        private void LoadLocal()
        {
            try
            {
                // The store file is named after the user name, so each login user reads their own
                // conversations.
                var _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
                // A null result becomes an empty list so that the count below works.
                var list = App._common.GetDataLocal(_keySearch, _realm) ?? new List<LichSuModel>();
                Items = new ObservableCollection<LichSuModel>(list);
                IsHaveData = list.Count > 0;
                // Sums unread counts over all stored conversations, not only the ones the search
                // shows; counts 3 and 2 give "5", a total of 0 gives "".
                int unread = _realm.All<Models.Realm_data.TinNhanLichSu>().ToList().Sum(x => x.unReadCount);
                CountBadge = unread > 0 ? unread.ToString() : "";
            }
            catch (Exception)
            {
                // Only marks no data; Items and CountBadge keep whatever was last assigned.
                IsHaveData = false;
            }
            // Runs after both success and failure so that the loading state always ends.
            IsLoadingInit = false;
        }

        private async void GetUserOnline()
        {
            var list = await ChatsDb.GetListUserOnline(App._appSetting.DonViID, App._appSetting.UserID);
            // A null result becomes an empty list, and the login user is dropped from it.
            list = list?.Where(x => x.Id != App._appSetting.UserID).ToList() ?? new List<ListUser>();
            CountOnline = list.Count;
            // Sorting before grouping orders each group by FullName and orders groups by their
            // first name; An (B), Binh (A), Cuong (B) give B [An, Cuong] then A [Binh].
            Items_On = new ObservableCollection<Grouping<string, ListUser>>(
                list.OrderBy(x => x.FullName).GroupBy(x => x.TenPhongBan ?? "").Select(g => new Grouping<string, ListUser>(g.Key, g)));
        }

        /// <summary>
        /// Each read of the property builds a new Command; null text clears the filter.
        /// </summary>
        public ICommand TimKiemCommand => new Command<string>((text) =>
        {
            _keySearch = text ?? "";
            LoadLocal();
        });

        public ICommand GoOptionMenu => new Command(() =>
        {
            IsModelRight = !IsModelRight;
            ShowModelRight?.Invoke(this, EventArgs.Empty);
        });

        /// <summary>Opens a conversation: private chats (code 6), personal/unit groups (2), else a record's work group.</summary>
        public ICommand SelectedPerson => new Command<LichSuModel>(async (item) =>
        {
            // IsBusy ignores further taps while a navigation is running.
            if (item == null || IsBusy) return;
            IsBusy = true;
            var nav = new NavigationParameters();
            // groupCode is compared as text, so only the exact strings "6" and "2" select those
            // pages.
            if (item.groupCode == "6")
            {
                // The chat page talks to senderid; a row whose last message is the user's own names the other person in receiverid.
                if (item.senderid == App._appSetting.UserID && long.TryParse(item.receiverid, out var other))
                    item.senderid = other;
                nav.Add("infoUser", item);
                await NavigationService.NavigateToAsync(typeof(ChatingPrivatedViewModel), nav);
            }
            else if (item.groupCode == "2")
            {
                nav.Add("infoGroup", item);
                await NavigationService.NavigateToAsync(typeof(ChatNhomCaNhanViewModel), nav);
            }
            else
            {
                nav.Add("infoGroup", item);
                await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), nav);
            }
            IsBusy = false;
        });

        public ICommand EventGoDanhSach => new Command(async () =>
        {
            IsModelRight = false;
            await NavigationService.NavigateToAsync(typeof(ChatDanhSachNhomViewModel));
        });

        public ICommand EventGoAddNhom => new Command(async () =>
        {
            IsModelRight = false;
            await NavigationService.NavigateToAsync(typeof(ChatTaoNhomViewModel));
        });

        public ICommand EventGoTroChuyen => new Command(async () =>
        {
            IsModelRight = false;
            await NavigationService.NavigateToAsync(typeof(ChatDanhSachNguoiDungViewModel));
        });
    }
}
