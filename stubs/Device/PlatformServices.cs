// Stand-in for what Forms.Init sets on a phone (Xamarin.Forms.Platform.Android's platform services,
// device info, ticker and system styles), for a phone with no screen: UI work goes to the
// device's main loop, timers are real timers, sizes are an Android phone's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
    sealed class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;
        readonly Phone phone;
        readonly Assembly[] appAssemblies;

        public PlatformServices(Phone phone, MainLoop loop, Assembly[] appAssemblies)
        {
            this.phone = phone;
            this.loop = loop;
            this.appAssemblies = appAssemblies;
        }

        public bool IsInvokeRequired => !loop.IsMainThread;
        /// <summary>
        /// Always light in this stub, whereas on Android the theme follows the system's dark-mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.BeginInvoke(action);
        public Ticker CreateTicker() => new LoopTicker(loop);

        public Assembly[] GetAssemblies() =>
            AppDomain.CurrentDomain.GetAssemblies().Concat(appAssemblies).Distinct().ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's text sizes in sp (Xamarin.Forms.Platform.Android's named sizes).
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Subtitle => 16,
            NamedSize.Title => 24,
            _ => 14,
        };

        /// <summary>
        /// Every name gives Color.Default in this stub, whereas Android's services return a real
        /// colour for some platform colour names.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            var response = await client.GetAsync(uri, cancellationToken);
            if (!response.IsSuccessStatusCode) return null;
            return new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore(Path.Combine(phone.DataDirectory, "isolated"));

        /// <summary>
        /// Nothing is opened here: the address only appears as a toast, where Android hands it to
        /// another app to view.
        /// </summary>
        public void OpenUriAction(Uri uri) => phone.ShowToast("open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.BeginInvoke(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => phone.Quit();

        // No screen measures text; a line of 8-dp characters, 20 dp high, fits the constraints.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = view switch { Label l => l.Text, Button b => b.Text, Entry e => e.Text ?? e.Placeholder, _ => null };
            // Text that is absent, or a view other than a Label, Button or Entry, counts as four
            // characters, so it asks for 32 x 20 when unconstrained; Android's renderers measure
            // the native view instead.
            double width = Math.Min((text?.Length ?? 4) * 8.0, double.IsInfinity(widthConstraint) ? 1000 : widthConstraint);
            double height = Math.Min(20, double.IsInfinity(heightConstraint) ? 20 : heightConstraint);
            return new SizeRequest(new Size(width, height));
        }
    }

    /// <summary>A phone's screen: 360 x 640 dp at 3x.</summary>
    sealed class PhoneInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed values, unlike Android, where these come from the display's real metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>Animation ticks at 60 per second, run on the main loop.</summary>
    sealed class LoopTicker : Ticker
    {
        readonly MainLoop loop;
        Timer timer;

        public LoopTicker(MainLoop loop) => this.loop = loop;

        protected override void EnableTimer() =>
            timer ??= new Timer(_ => loop.BeginInvoke(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>The system styles a platform supplies (Device.Styles keys), with Android's sizes.</summary>
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, double size) =>
                dictionary[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return dictionary;
        }
    }

    /// <summary>The app's private file store, a folder of the device's data.</summary>
    sealed class AppStore : IIsolatedStorageFile
    {
        readonly string root;

        public AppStore(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path) => Path.Combine(root, path.TrimStart('/', '\\'));

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
