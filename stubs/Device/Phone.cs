// Stand-in for the phone that runs the app: what Forms.Init and the Android head's MainActivity set
// up for Xamarin.Forms (platform services, device info, system styles, the UI thread, dialogs), the
// page lifecycle Android drives (appearing, back button, start), a text screen in place of the
// display, a user's input (tap, type, pick, back), the other apps that Xamarin.Essentials' Launcher
// and Share hand over to, its network and its position. One phone per process, as Forms' state is.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Acr.UserDialogs;
using PushNotifyLocal.Plugin;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
    public sealed class Phone
    {
        static readonly object initLock = new();
        public static Phone Current { get; private set; }

        readonly MainLoop loop = new();
        readonly ScreenDialogs dialogs;
        readonly List<Dialog> open = new();
        readonly List<(string Text, DateTime Until)> toasts = new();
        List<Page> appeared = new();

        /// <summary>The folder the phone keeps its data in (its push token, the app's files).</summary>
        public string DataDirectory { get; }
        public Application App { get; private set; }
        /// <summary>Back from the first page (or quit) closed the app.</summary>
        public bool Closed { get; private set; }
        /// <summary>Every toast shown, oldest first.</summary>
        public List<string> ToastHistory { get; } = new();
        /// <summary>Exceptions that app code let escape on the UI thread (on a phone, a crash).</summary>
        public List<Exception> Errors { get; } = new();
        /// <summary>How long a toast stays on the screen.</summary>
        public TimeSpan ToastTime { get; set; } = TimeSpan.FromSeconds(3.5);

        Phone(string dataDirectory)
        {
            DataDirectory = dataDirectory;
            Directory.CreateDirectory(dataDirectory);
            loop.AfterEachItem = SyncPages;
            loop.Unhandled = e =>
            {
                lock (Errors) Errors.Add(e);
                Console.Error.WriteLine("!! unhandled on the UI thread: " + e);
            };
            dialogs = loop.Invoke(() => new ScreenDialogs(this));
        }

        /// <summary>
        /// Forms.Init on this phone: sets Device.PlatformServices, Device.Info, the idiom, the system
        /// styles and UserDialogs.Instance. appAssemblies are the app's (for DependencyService's
        /// [assembly: Dependency] scan). The data folder is dataDirectory, else APPDASHBOARD_DEVICE_DATA,
        /// else a folder in the user's local application data. A second call returns the same phone.
        /// </summary>
        public static Phone Init(Assembly[] appAssemblies = null, string dataDirectory = null)
        {
            lock (initLock)
            {
                if (Current != null) return Current;
                dataDirectory ??= Environment.GetEnvironmentVariable("APPDASHBOARD_DEVICE_DATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard.Device");
                var phone = new Phone(dataDirectory);
                Device.PlatformServices = new PlatformServices(phone, phone.loop, appAssemblies ?? Array.Empty<Assembly>());
                Device.Info = new PhoneInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                UserDialogs.Instance = phone.dialogs;
                // Another app (dialer, messages, mail, browser, the share sheet) comes on top of the
                // app's screen until the user goes back to the app.
                Launcher.Opened.CollectionChanged += (_, e) =>
                {
                    foreach (string uri in e.NewItems ?? Array.Empty<object>())
                        phone.Open(new Dialog { Kind = "opened", Title = uri });
                };
                Share.Shared.CollectionChanged += (_, e) =>
                {
                    foreach (ShareTextRequest request in e.NewItems ?? Array.Empty<object>())
                        phone.Open(new Dialog { Kind = "share", Title = request.Title, Message = request.Text });
                };
                System.Net.Http.HttpClient.DefaultProxy = new Radio(System.Net.Http.HttpClient.DefaultProxy);
                // The phone stands at the district map's centre (001's CommonUrl).
                Geolocation.CurrentPosition = new Location(10.6632623, 106.6938826);
                return Current = phone;
            }
        }

        /// <summary>Runs work on the UI thread and waits for it (its synchronous part).</summary>
        public void OnMainThread(Action action) => loop.Invoke(action);
        public T OnMainThread<T>(Func<T> func) => loop.Invoke(func);

        /// <summary>The head's LoadApplication(new App()) and the activity's start: creates the app on the UI thread, then starts it.</summary>
        public Application LoadApplication(Func<Application> create)
        {
            loop.Invoke(() =>
            {
                foreach (var page in Enumerable.Reverse(appeared)) ((IPageController)page).SendDisappearing();
                appeared = new List<Page>();
                lock (open) open.Clear();
                foreach (var snackbar in Snackbars()) snackbar.Dismiss();
                Closed = false;
                App = create();
            });
            loop.BeginInvoke(() => App.SendStart());
            return App;
        }

        // ---- what the platform does when pages change ----

        Page TopPage()
        {
            var main = App?.MainPage;
            if (main == null) return null;
            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[^1] : main;
        }

        void SyncPages()
        {
            if (App == null || Closed) return;
            var alive = new List<Page>();
            for (var page = TopPage(); page != null; page = Screen.Inner(page, false))
            {
                alive.Add(page);
                if (page is FlyoutPage flyout && flyout.Flyout != null) alive.Add(flyout.Flyout);
            }
            foreach (var page in Enumerable.Reverse(appeared).Where(p => !alive.Contains(p)).ToList())
                ((IPageController)page).SendDisappearing();
            foreach (var page in alive.Where(p => !appeared.Contains(p)).ToList())
            {
                // A page on screen has a renderer: Forms then sends its alerts to the platform.
                page.IsPlatformEnabled = true;
                ((IPageController)page).SendAppearing();
            }
            appeared = alive;
        }

        // ---- dialogs and toasts ----

        internal void Open(Dialog dialog)
        {
            lock (open) open.Add(dialog);
        }

        internal void Close(Dialog dialog)
        {
            lock (open) open.Remove(dialog);
        }

        /// <summary>Another app on top (a dialog with no buttons): touching the app means the user came back to it.</summary>
        void ReturnToApp()
        {
            lock (open) open.RemoveAll(d => d.Buttons.Count == 0);
        }

        /// <summary>The dialogs open now, the top one last.</summary>
        public IReadOnlyList<Dialog> Dialogs
        {
            get { lock (open) return open.ToList(); }
        }

        /// <summary>Shows a toast (Android's Toast) on the screen for ToastTime.</summary>
        public void ShowToast(string text)
        {
            lock (toasts)
            {
                toasts.Add((text, DateTime.UtcNow + ToastTime));
                ToastHistory.Add(text);
            }
        }

        /// <summary>The snackbars showing now, oldest first.</summary>
        static List<PushNotifyLocal.Plugin.Abstractions.Snackbar> Snackbars()
        {
            lock (CrossLocalNotifications.Snackbars) return CrossLocalNotifications.Snackbars.ToList();
        }

        // ---- network and position ----

        /// <summary>The phone's network: a change raises Connectivity.ConnectivityChanged on the UI thread, as Android's broadcast does.</summary>
        public NetworkAccess Network
        {
            get => Connectivity.NetworkAccess;
            set => loop.Invoke(() => Connectivity.SetNetworkAccess(value));
        }

        /// <summary>The phone's radio between the app and the network's route: while the network is off, each request goes to a loopback port that nothing listens on, and is refused.</summary>
        sealed class Radio : IWebProxy
        {
            readonly IWebProxy route;
            readonly Socket nowhere = new(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            public Radio(IWebProxy route) { this.route = route; nowhere.Bind(new IPEndPoint(IPAddress.Loopback, 0)); }
            static bool On => Connectivity.NetworkAccess is NetworkAccess.Internet or NetworkAccess.ConstrainedInternet;
            public ICredentials Credentials { get => route.Credentials; set => route.Credentials = value; }
            public Uri GetProxy(Uri destination) => On ? route.GetProxy(destination) : new Uri("http://" + nowhere.LocalEndPoint + "/");
            public bool IsBypassed(Uri host) => On && route.IsBypassed(host);
        }

        /// <summary>Where the phone is (what Geolocation answers); null: no fix.</summary>
        public Location Position
        {
            get => Geolocation.CurrentPosition;
            set => Geolocation.CurrentPosition = value;
        }

        // ---- the push token (Firebase's instance token on a phone) ----

        string TokenFile => Path.Combine(DataDirectory, "push-token");

        /// <summary>The device's push token: made once, then kept in its data until deleted.</summary>
        public string PushToken()
        {
            lock (initLock)
            {
                if (File.Exists(TokenFile)) return File.ReadAllText(TokenFile);
                var token = "device-" + Guid.NewGuid().ToString("N");
                File.WriteAllText(TokenFile, token);
                return token;
            }
        }

        public void DeletePushToken()
        {
            lock (initLock) File.Delete(TokenFile);
        }

        // ---- the screen ----

        ScreenModel Model() => loop.Invoke(() =>
        {
            List<string> showing;
            lock (toasts)
            {
                toasts.RemoveAll(t => t.Until < DateTime.UtcNow);
                showing = toasts.Select(t => t.Text).ToList();
            }
            return Screen.Build(this, TopPage(), Dialogs, dialogs.Showing(), showing, Snackbars());
        });

        /// <summary>The screen as text: the page on top, then loading, toasts and dialogs; with colours, each text's own colour.</summary>
        public string Show(bool colours = false) => Model().ToString(colours);

        /// <summary>Waits until the screen shows text (anywhere in it); false if it did not within timeout.</summary>
        public bool WaitFor(string text, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                if (Show().Contains(text, StringComparison.Ordinal)) return true;
                if (watch.Elapsed > timeout) return false;
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits until the UI thread has had nothing to do for a moment (at most max).</summary>
        public void Settle(TimeSpan? max = null)
        {
            var watch = Stopwatch.StartNew();
            var idleSince = TimeSpan.Zero;
            var limit = max ?? TimeSpan.FromSeconds(3);
            while (watch.Elapsed < limit)
            {
                if (!loop.IsIdle) idleSince = watch.Elapsed;
                else if (watch.Elapsed - idleSince > TimeSpan.FromMilliseconds(150)) return;
                Thread.Sleep(20);
            }
        }

        // ---- input ----

        /// <summary>The part showing text; "TEXT#N" is the Nth of the parts showing TEXT, in screen order.</summary>
        static Part Find(IEnumerable<Part> parts, string text, Func<Part, bool> usable)
        {
            var list = parts.Where(usable).ToList();
            int hash = text.LastIndexOf('#');
            if (hash > 0 && int.TryParse(text[(hash + 1)..], out var n) && n > 0 && !list.Any(p => p.Text == text))
                return list.Where(p => string.Equals(p.Text, text[..hash], StringComparison.OrdinalIgnoreCase)).Skip(n - 1).FirstOrDefault();
            return list.FirstOrDefault(p => p.Text == text)
                ?? list.FirstOrDefault(p => string.Equals(p.Text, text, StringComparison.OrdinalIgnoreCase))
                ?? list.FirstOrDefault(p => p.Text != null && p.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
        }

        static InvalidOperationException Missing(string what, ScreenModel model) =>
            new InvalidOperationException(what + " is not on the screen:\n" + model);

        /// <summary>Taps the text: a dialog's button when one is open, else a button, row, tab, menu or toolbar item, a view with a tap gesture that shows it, or a tappable image by its source's name.</summary>
        public void Tap(string text) => loop.Invoke(() =>
        {
            ReturnToApp();
            var model = Model();
            if (model.Dialog != null)
            {
                var button = model.Dialog.Buttons.FirstOrDefault(b => b.Text == text);
                if (button.Answer == null) button = model.Dialog.Buttons.FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));
                if (button.Answer == null) throw Missing("The button '" + text + "' of the open " + model.Dialog.Kind, model);
                Close(model.Dialog);
                button.Answer();
                return;
            }
            var part = Find(model.Parts, text, p => p.Tap != null);
            if (part == null) throw Missing("Nothing to tap showing '" + text + "'", model);
            part.Tap();
        });

        /// <summary>Presses the text long: runs what a long press on it does (the app's long-tap effect).</summary>
        public void Hold(string text) => loop.Invoke(() =>
        {
            ReturnToApp();
            var model = Model();
            var part = Find(model.Parts, text, p => p.Hold != null);
            if (part == null) throw Missing("Nothing to press long showing '" + text + "'", model);
            part.Hold();
        });

        /// <summary>Pulls the page's list down: it refreshes (the list's RefreshCommand and Refreshing).</summary>
        public void Pull() => loop.Invoke(() =>
        {
            ReturnToApp();
            var list = Screen.Pullable(TopPage()) ?? throw Missing("A list to pull down", Model());
            list.IsRefreshing = true;
            ((IListViewController)list).SendRefreshing();
        });

        /// <summary>Scrolls the page's list to its end: its last row appears (a collection reaches its threshold, unless that is -1).</summary>
        public void Scroll() => loop.Invoke(() =>
        {
            ReturnToApp();
            var list = Screen.ScrolledList(TopPage());
            if (list != null) { ((IListViewController)list).SendCellAppearing(list.TemplatedItems[^1]); return; }
            var items = Screen.ScrolledCollection(TopPage()) ?? throw Missing("A list to scroll", Model());
            if (items.RemainingItemsThreshold >= 0) items.SendRemainingItemsThresholdReached();
        });

        /// <summary>Swipes the page's carousel to its next item (back: its previous one).</summary>
        public void Swipe(bool back = false) => loop.Invoke(() =>
        {
            ReturnToApp();
            var (view, position, count) = Screen.Carousel(TopPage());
            if (view == null) throw Missing("Something to swipe", Model());
            view.SetValue(position, Math.Clamp((int)view.GetValue(position) + (back ? -1 : 1), 0, Math.Max(count - 1, 0)));
        });

        /// <summary>Turns the switch named field (by the label before it) on or off.</summary>
        public void Toggle(string field) => loop.Invoke(() =>
        {
            ReturnToApp();
            var model = Model();
            if (FieldNamed(model, field)?.Field is not Xamarin.Forms.Switch toggle) throw Missing("The switch '" + field + "'", model);
            toggle.IsToggled = !toggle.IsToggled;
        });

        /// <summary>The field a name points at: by placeholder or title, else the field after a label showing the name.</summary>
        static Part FieldNamed(ScreenModel model, string name)
        {
            var parts = model.Parts.ToList();
            var named = Find(parts, name, p => p.Field != null);
            if (named != null) return named;
            var label = Find(parts, name, p => p.Field == null && p.Text != null);
            return label == null ? null : parts.Skip(parts.IndexOf(label) + 1).FirstOrDefault(p => p.Field != null);
        }

        /// <summary>Types text into the entry, editor or search bar named field (or into an open prompt), then presses enter; a read-only one refuses it.</summary>
        public void Type(string field, string text) => loop.Invoke(() =>
        {
            ReturnToApp();
            var model = Model();
            if (model.Dialog != null)
            {
                if (model.Dialog.Kind != "prompt") throw Missing("A text field", model);
                model.Dialog.Text = text;
                return;
            }
            var part = FieldNamed(model, field);
            if (part?.Field is InputView { IsReadOnly: true }) throw new InvalidOperationException("The text field '" + field + "' is read-only");
            switch (part?.Field)
            {
                case Entry entry:
                    entry.Text = text;
                    ((IEntryController)entry).SendCompleted();
                    break;
                case Editor editor:
                    editor.Text = text;
                    ((IEditorController)editor).SendCompleted();
                    break;
                case SearchBar search:
                    search.Text = text;
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    break;
                default:
                    throw Missing("The text field '" + field + "'", model);
            }
        });

        /// <summary>Picks item in the picker titled field (or a date/time picker by its label or value).</summary>
        public void Pick(string field, string item) => loop.Invoke(() =>
        {
            ReturnToApp();
            var model = Model();
            var part = FieldNamed(model, field);
            switch (part?.Field)
            {
                case Picker picker:
                    var items = picker.Items.ToList();
                    int index = items.IndexOf(item);
                    if (index < 0) index = items.FindIndex(i => i != null && i.Contains(item, StringComparison.OrdinalIgnoreCase));
                    if (index < 0) throw new InvalidOperationException("'" + item + "' is not in the picker '" + field + "': " + string.Join(", ", items));
                    picker.SelectedIndex = index;
                    break;
                case DatePicker date:
                    date.Date = DateTime.Parse(item, CultureInfo.CurrentCulture).Date;
                    break;
                case TimePicker time:
                    time.Time = DateTime.Parse(item, CultureInfo.CurrentCulture).TimeOfDay;
                    break;
                default:
                    throw Missing("The picker '" + field + "'", model);
            }
        });

        /// <summary>Android's back button: closes an open dialog, else an open drawer, else asks the page, else pops a modal, else closes the app.</summary>
        public void Back() => loop.Invoke(() =>
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                Close(dialog);
                dialog.Dismiss?.Invoke();
                return;
            }
            var top = TopPage();
            // An open drawer takes the back press and closes, as Android's DrawerLayout does.
            if (top is FlyoutPage flyout && flyout.IsPresented)
            {
                flyout.IsPresented = false;
                return;
            }
            if (top == null || top.SendBackButtonPressed()) return;
            if (App.MainPage.Navigation.ModalStack.Count > 0)
            {
                _ = App.MainPage.Navigation.PopModalAsync();
                return;
            }
            Quit();
        });

        /// <summary>Closes the app as Android does when its activity finishes: the app goes to sleep.</summary>
        public void Quit() => loop.Invoke(() =>
        {
            if (Closed || App == null) return;
            foreach (var page in Enumerable.Reverse(appeared)) ((IPageController)page).SendDisappearing();
            appeared = new List<Page>();
            App.SendSleep();
            Closed = true;
        });
    }
}
