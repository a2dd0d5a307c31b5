// Stand-in for the Android head's platform services (AppDashBoard.Droid/src: Interface/,
// Interfaces/, CustomRenderers/MessageToast, OpenFileDir, ISaveToPhotoGalerry,
// Extentions/DocumentViewer_Droid, the gallery picker) and for the ones the head lacks but 002
// asks for (ITextToPlatform, IMultiMediaPickerService, IMobileFeature). Each does its work on the device stand-in:
// toasts and documents show on its screen, files live in its data folder, pickers hand out the
// sample files (APPDASHBOARD_SAMPLES, else "samples" beside the entry assembly).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Media;
using Newtonsoft.Json;
using Plugin.Calendars.Abstractions;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace DeviceStandIn.Platform
{
    public static class DevicePlatform
    {
        /// <summary>Registers the services with DependencyService, as the head's [assembly: Dependency] lines and MainActivity do.</summary>
        public static void Register()
        {
            DependencyService.Register<ITextToPlatform, TextToPlatform>();
            DependencyService.Register<IDevice, DeviceIds>();
            DependencyService.Register<IMessageToast, MessageToast>();
            DependencyService.Register<IDocumentViewer, DocumentViewer>();
            DependencyService.Register<IKeyboardHelper, Keyboard>();
            DependencyService.Register<IHideKeyboard, Keyboard>();
            DependencyService.Register<ISelectMultiMedia, SelectMultiMedia>();
            DependencyService.Register<IMultiMediaPickerService, MultiMediaPicker>();
            DependencyService.Register<ISavePhotosToAlbum, SavePhotosToAlbum>();
            DependencyService.Register<ICalendar, RecurringCalendar>();
            DependencyService.Register<IOpenFileDir, Storage>();
            DependencyService.Register<IFilePath, Storage>();
            DependencyService.Register<ICreateDirectory, Storage>();
            DependencyService.Register<IOpenPermission, OpenPermission>();
            DependencyService.Register<ISettingServices, SettingServices>();
            DependencyService.Register<ISettingPrompt, SettingPrompt>();
            DependencyService.Register<IThumbnailVideo, ThumbnailVideo>();
            DependencyService.Register<IMobileFeature, MobileFeature>();
            DependencyService.Register<ICloseApplication, CloseApplication>();
            DependencyService.Register<IPushCancel, PushCancel>();
        }

        internal static Phone Phone => Phone.Current;

        /// <summary>The phone's shared storage (Android's external storage).</summary>
        internal static string StorageRoot => Directory.CreateDirectory(Path.Combine(Phone.DataDirectory, "storage")).FullName;

        /// <summary>The sample files the pickers hand out.</summary>
        internal static string Samples =>
            Environment.GetEnvironmentVariable("APPDASHBOARD_SAMPLES")
            ?? Path.Combine(Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? typeof(DevicePlatform).Assembly).Location), "samples");
    }

    /// <summary>ITextToPlatform: Speak(senderId) returns the device's push token; DeleteToken forgets it.</summary>
    public class TextToPlatform : ITextToPlatform
    {
        public Task<string> Speak(string text) => Task.FromResult(DevicePlatform.Phone.PushToken());
        public void DeleteToken(string text) => DevicePlatform.Phone.DeletePushToken();
    }

    /// <summary>IDevice (UniqueIdAndroid): the phone's IMEI, a fresh UUID, a one-second main-thread timer.</summary>
    public class DeviceIds : IDevice
    {
        bool isCallback;

        public Task<string> GetIdentifier()
        {
            var file = Path.Combine(DevicePlatform.Phone.DataDirectory, "imei");
            if (!File.Exists(file))
                File.WriteAllText(file, "35" + string.Concat(Enumerable.Range(0, 13).Select(_ => Random.Shared.Next(10))));
            return Task.FromResult(File.ReadAllText(file));
        }

        public string GetInstanceID() => Guid.NewGuid().ToString();

        public void StartTimer(Func<bool> callback, bool isInit)
        {
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (isInit)
                {
                    isCallback = true;
                    isInit = false;
                }
                return isCallback && callback();
            });
        }

        public void StopTimer() => isCallback = false;
    }

    /// <summary>IMessageToast: every toast shows on the device screen.</summary>
    public class MessageToast : IMessageToast
    {
        public void LongAlert(string message, int time, int vitri) => DevicePlatform.Phone.ShowToast(message);
        public void ShortAlert(string message, int time, int vitri) => DevicePlatform.Phone.ShowToast(message);
        public void ShowToast(string message, int duration, int gravity, StyleToast style, string backgroundcolor) => DevicePlatform.Phone.ShowToast(message);
        public void ShowToast(string message, int duration, int gravity, string style, string backgroundcolor) => DevicePlatform.Phone.ShowToast(message);
    }

    /// <summary>IDocumentViewer: "opens" a document by showing its name and size on the screen.</summary>
    public class DocumentViewer : IDocumentViewer
    {
        public void ShowDocumentFile(string filepath) => ShowDocumentFile(filepath, null);

        public void ShowDocumentFile(string filepath, string mimeType)
        {
            var file = new FileInfo(filepath);
            DevicePlatform.Phone.ShowToast(file.Exists ? "document " + file.Name + " (" + file.Length + " bytes)" : "no document " + file.Name);
        }

        public async void ShowOnlineFile(string url)
        {
            var name = Path.GetFileName(new Uri(url).LocalPath);
            try
            {
                using var client = new HttpClient();
                var bytes = await client.GetByteArrayAsync(url);
                DevicePlatform.Phone.ShowToast("document " + name + " (" + bytes.Length + " bytes)");
            }
            catch (HttpRequestException)
            {
                DevicePlatform.Phone.ShowToast("cannot open " + name);
            }
        }
    }

    /// <summary>IKeyboardHelper / IHideKeyboard: the text screen has no soft keyboard to hide.</summary>
    public class Keyboard : IKeyboardHelper, IHideKeyboard
    {
        public void HideKeyboard() { }
        public void OnHide(bool hide) { }
    }

    /// <summary>ISelectMultiMedia: copies a picked picture into the app's TmpPictures folder; deletes files.</summary>
    public class SelectMultiMedia : ISelectMultiMedia
    {
        // The head starts the gallery intent, whose result goes to the (missing) MainActivity; nothing listens here.
        public void OpenGallery() => DevicePlatform.Phone.ShowToast("gallery");

        public string NewFilePart(string path)
        {
            var folder = Directory.CreateDirectory(Path.Combine(DevicePlatform.StorageRoot, "Pictures", "TmpPictures")).FullName;
            var copy = Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + path.Split('.').Last());
            File.Copy(path, copy, true);
            return copy;
        }

        public void ClearFiles(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }
    }

    /// <summary>IMultiMediaPickerService (the head's gallery activity): hands out the sample pictures or videos.</summary>
    public class MultiMediaPicker : IMultiMediaPickerService
    {
        static readonly string[] pictures = { ".jpg", ".jpeg", ".png" };
        static readonly string[] videos = { ".mp4", ".3gp", ".mov" };

        static IList<MediaFile_Custom> Pick(string[] extensions, MediaFileType type)
        {
            if (!Directory.Exists(DevicePlatform.Samples)) return new List<MediaFile_Custom>();
            return Directory.GetFiles(DevicePlatform.Samples).OrderBy(f => f)
                .Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .Select(f => new MediaFile_Custom { Path = f, PreviewPath = f, Type = type })
                .ToList();
        }

        public Task<IList<MediaFile_Custom>> PickPhotosAsync(bool isChat) => Task.FromResult(Pick(pictures, MediaFileType.Image));
        public Task<IList<MediaFile_Custom>> PickVideosAsync() => Task.FromResult(Pick(videos, MediaFileType.Video));
    }

    /// <summary>ISavePhotosToAlbum: puts the photo into the phone's Pictures folder.</summary>
    public class SavePhotosToAlbum : ISavePhotosToAlbum
    {
        public Task<bool> SavePhotosWithFilePath(string path)
        {
            if (!File.Exists(path)) return Task.FromResult(false);
            var folder = Directory.CreateDirectory(Path.Combine(DevicePlatform.StorageRoot, "Pictures")).FullName;
            File.Copy(path, Path.Combine(folder, Path.GetFileName(path)), true);
            return Task.FromResult(true);
        }
    }

    /// <summary>ICalendar (RecurringCalendar): the repeat rule of a calendar event, kept in the phone's calendar store by ExternalID.</summary>
    public class RecurringCalendar : ICalendar
    {
        static readonly object sync = new();
        static string StoreFile => Path.Combine(DevicePlatform.Phone.DataDirectory, "calendar-rrules.json");

        static Dictionary<string, (string Rule, DateTime End)> Load() =>
            File.Exists(StoreFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, (string, DateTime)>>(File.ReadAllText(StoreFile))
                : new Dictionary<string, (string, DateTime)>();

        static void Save(Dictionary<string, (string Rule, DateTime End)> rules) => File.WriteAllText(StoreFile, JsonConvert.SerializeObject(rules));

        // As the head: "DAILY;<end>" from the rule FREQ=DAILY and the event's end, or null without a rule.
        public string GetRecurring(CalendarEvent eventobj)
        {
            lock (sync)
                return eventobj?.ExternalID != null && Load().TryGetValue(eventobj.ExternalID, out var rule)
                    ? rule.Rule.Substring(rule.Rule.IndexOf('=') + 1) + ";" + rule.End
                    : null;
        }

        public Task SetRecurringCalendar(string loai, CalendarEvent eventobj, DateTime enddate)
        {
            lock (sync)
            {
                var rules = Load();
                rules[eventobj.ExternalID] = ("FREQ=" + loai.ToUpper(), enddate);
                Save(rules);
            }
            return Task.CompletedTask;
        }

        public Task<bool> DeleteEvent(CalendarEvent eventobj)
        {
            lock (sync)
            {
                var rules = Load();
                rules.Remove(eventobj.ExternalID ?? "");
                Save(rules);
            }
            return Task.FromResult(true);
        }
    }

    /// <summary>IOpenFileDir / IFilePath / ICreateDirectory: folders of the phone's shared storage.</summary>
    public class Storage : IOpenFileDir, IFilePath, ICreateDirectory
    {
        public string DirectoryPath(string directoryName) => Path.Combine(DevicePlatform.StorageRoot, directoryName);

        public string DocumentDirectoryPath(string directoryName) =>
            Path.Combine(Directory.CreateDirectory(Path.Combine(DevicePlatform.StorageRoot, "Documents")).FullName, "AlteZa", directoryName);

        public string PictureDirectoryPath(string pictureDirectoryPath) => Path.Combine(DevicePlatform.StorageRoot, "Pictures", pictureDirectoryPath);
    }

    /// <summary>IOpenPermission: this phone has granted the app its permissions.</summary>
    public class OpenPermission : IOpenPermission
    {
        public void TryToGetPermissions() { }
    }

    /// <summary>ISettingServices: opens the app's settings page (shown on the screen).</summary>
    public class SettingServices : ISettingServices
    {
        public bool OpenAppSettings()
        {
            DevicePlatform.Phone.ShowToast("app settings");
            return true;
        }
    }

    /// <summary>ISettingPrompt: this phone's GPS is on, so nothing is asked.</summary>
    public class SettingPrompt : ISettingPrompt
    {
        public EventHandler<bool> GpsSettingCallback { get; set; }
        public void Location() { }
        public Task<bool?> CheckLocationServices() => Task.FromResult<bool?>(true);
    }

    /// <summary>IThumbnailVideo: no video decoder here, so no frame (the head's answer when a video cannot be read).</summary>
    public class ThumbnailVideo : IThumbnailVideo
    {
        public ImageSource GenerateThumbImage(string url, long usecond) => null;
    }

    /// <summary>IMobileFeature: the chat's video "compression" keeps the video as it is, copied to the new path.</summary>
    public class MobileFeature : IMobileFeature
    {
        public Task<bool> CompressVideo(string inputPath, string outputPath)
        {
            if (!File.Exists(inputPath)) return Task.FromResult(false);
            File.Copy(inputPath, outputPath, true);
            return Task.FromResult(true);
        }
    }

    /// <summary>ICloseApplication: finishes the app.</summary>
    public class CloseApplication : ICloseApplication
    {
        public void CloseApp() => DevicePlatform.Phone.Quit();
    }

    /// <summary>IPushCancel: the text screen keeps no notifications to cancel.</summary>
    public class PushCancel : IPushCancel
    {
        public void CancelPush(int id) { }
    }
}
