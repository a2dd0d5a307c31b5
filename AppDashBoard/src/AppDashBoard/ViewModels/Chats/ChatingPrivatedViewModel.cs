/*
 * Runs a one-to-one chat screen: it loads, shows, sends and receives the messages of a single
 * conversation. On forward navigation it takes the partner entry, gets a group id from the server
 * if there is none yet, shows the messages cached in Akavache, and then replaces them with a fresh
 * server copy that is written back to the cache. Outgoing text, images, videos and files are first
 * added to CurrencyList so they appear at once. Uploads and the server insert then run, and a
 * failure sets the row's sended flag. Incoming messages arrive through the MessagingCenter
 * "sendMessage" channel and "seen" updates through the App._client reload event. The constructor
 * subscribes to both and Destroy removes both. Message types are kept as strings: "0" for text,
 * "1" for images, "2" for videos and "4" for files.
 */
using Acr.UserDialogs;
using Akavache;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Media;
using AppDashBoard.Models.MapRealtime;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.Services.Files;
using AppDashBoard.ViewModels.Modal;
using FFImageLoading;
using FileManagerPlugin = FileManager.Plugin;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Media;
using Realms;

namespace AppDashBoard.ViewModels.Chats
{
    /// <summary>
    /// Keeps the state of one open conversation: the partner entry in Item, the group id, the rows
    /// bound to the list, and the flags that drive the long-press modal and the reply bar.
    /// </summary>
    public class ChatingPrivatedViewModel : ViewModelBase
    {
        /// <summary>
        /// Prefix that turns the server-relative paths of avatars, images, videos and files into
        /// absolute URLs. Tapping a file row also checks for this prefix to tell an uploaded file
        /// from one that still has its local path.
        /// </summary>
        private const string UrlCurrent = "http://portal.example/website/";

        /// <summary>
        /// Upload service used for chosen files, images, compressed videos and media resends.
        /// </summary>
        readonly IFileServices fileServices;

        bool _isModalCopy = false, _isOption = false, _isShowReply = false;
        /// <summary>
        /// Starts false and is set to true only by GetCheckOnline when the partner appears in the
        /// server's online list.
        /// </summary>
        private bool _isOnline;
        public bool IsOnline
        {
            get => _isOnline;
            set => SetProperty(ref _isOnline, value);
        }
        /// <summary>
        /// Starts true. ReplyMessage sets it to false while the reply bar is open, and sending or
        /// closing the modal sets it back to true.
        /// </summary>
        private bool _isControlFile = true;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }
        /// <summary>
        /// Set on each long press. It is true only for text messages, because the other types hold
        /// URLs or paths.
        /// </summary>
        private bool _isOption_Coppy;
        public bool IsOption_Coppy
        {
            get => _isOption_Coppy;
            set => SetProperty(ref _isOption_Coppy, value);
        }
        private bool _isOption_Replay;
        public bool IsOption_Replay
        {
            get => _isOption_Replay;
            set => SetProperty(ref _isOption_Replay, value);
        }
        public bool IsShowReply
        {
            get => _isShowReply;
            set => SetProperty(ref _isShowReply, value);
        }
        public bool IsControlFile
        {
            get => _isControlFile;
            set => SetProperty(ref _isControlFile, value);
        }

        /// <summary>
        /// The current user's name and avatar are read once, when the object is built. They are
        /// used for outgoing rows and for the notification payload.
        /// </summary>
        private string fullNameCurrent = App._appSetting.FullName;
        private string urlAvatarCurrent = App._appSetting.URLAvatar;

        /// <summary>
        /// Each user has a separate Realm file, named from the user name plus ".db", which holds
        /// the conversation history list. Every use of _realm in this class is posted through
        /// Device.BeginInvokeOnMainThread, because a Realm instance is bound to the thread that
        /// opened it.
        /// </summary>
        private Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");

        /// <summary>
        /// The conversation partner. It is replaced on navigation, and GetToken copies a newly
        /// created group id into its groupId.
        /// </summary>
        LichSuModel Item = new LichSuModel();
        long IDCurrent = App._appSetting.UserID, donviID = App._appSetting.DonViID;
        /// <summary>
        /// Rows in display order, oldest first and newest at the bottom. Cache and server loads
        /// replace the whole collection, new messages are appended, and LoadMoreMessage inserts
        /// older rows at index 0.
        /// </summary>
        ObservableCollection<ListMessageDetail> _currencyList;
        public ObservableCollection<ListMessageDetail> CurrencyList
        {
            get => _currencyList;
            set => SetProperty(ref _currencyList, value);
        }

        /// <summary>
        /// Subscriptions are made here, before any navigation data exists, so Destroy must undo
        /// both of them.
        /// </summary>
        public ChatingPrivatedViewModel(INavigationService navigationService, IFileServices fileServices)
            : base(navigationService)
        {
            this.fileServices = fileServices;
            CurrencyList = new ObservableCollection<ListMessageDetail>();
            Register();
            InitHub();
        }

        private void InitHub()
        {
            App._client.OnReLoadData += _client_OnReLoadData;
        }
        /// <summary>
        /// Only groupId is compared with the open conversation. When it matches, the newest row is
        /// marked as seen.
        /// </summary>
        private void _client_OnReLoadData(string text, long groupId, long userId)
        {
            if (groupId == Item.groupId)
            {
                // The list may still be empty when the event arrives for this group.
                var last = CurrencyList?.LastOrDefault();
                if (last != null) last.IsSeem = true;
            }
        }

        #region Param
        string _textMessage, _textCopy, _fullName_Reply, _messgeType;
        /// <summary>
        /// groupID stays 0 until navigation or GetToken provides a group, and both send paths
        /// refuse to store a message while it is 0. messageID and senderID hold the row chosen by
        /// the last long press, which delete uses.
        /// </summary>
        long groupID = 0, messageID = 0, senderID = 0;
        public string TextMessage
        {
            get => _textMessage;
            set => SetProperty(ref _textMessage, value);
        }
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }
        public string messgeType
        {
            get => _messgeType;
            set => SetProperty(ref _messgeType, value);
        }
        public string FullName_Reply
        {
            get => _fullName_Reply;
            set => SetProperty(ref _fullName_Reply, value);
        }
        #endregion

        /// <summary>
        /// Acts only on forward navigation that carries an "infoUser" entry. With a known group,
        /// the cache read starts at once and GetToken runs alongside it. Without one, GetToken is
        /// awaited first, so the cache key and the server calls use the group id it returns.
        /// </summary>
        public override async Task OnNavigationAsync(INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            if (navigationType == NugetNavigation.NavigationType.Forward)
            {
                if (parameters.ContainsKey("infoUser"))
                {
                    Item = (LichSuModel)parameters["infoUser"];
                    Title = Item.FullName;
                    // Resets paging so that the next LoadMoreMessage asks for the page after the
                    // first one.
                    _pageIndex = 0;
                    if (Item.groupId > 0)
                    {
                        groupID = Item.groupId;

                        CallCacheAsync();
                        GetToken();
                    }
                    else
                    {
                        await GetToken();
                        CallCacheAsync();
                    }

                    // Fire-and-forget: the contact load and the online check run in the background
                    // and are not awaited.
                    Task.Run(() =>
                    {
                        getDanhBa();
                        GetCheckOnline();
                    });
                }
            }
            base.OnNavigationAsync(parameters, navigationType);
        }

        #region CallCache
        /// <summary>
        /// Fills the list from the local cache and then refreshes it from the server. A cache hit
        /// scrolls to the last cached row, and DongBo then runs on the main thread without
        /// scrolling. A missing key throws KeyNotFoundException, and DongBo(true) then loads from
        /// the server and scrolls to the bottom itself. Because the method is async void, callers
        /// cannot await it.
        /// </summary>
        private async void CallCacheAsync()
        {
            try
            {
                IsLoadingInit = true;
                // The key is the user ID and the group ID: user 10 and group 5 give "10_5_Chat".
                CurrencyList = await BlobCache.LocalMachine.GetObject<ObservableCollection<ListMessageDetail>>($"{App._appSetting.UserID}_{groupID}_Chat");

                if (CurrencyList?.Count > 0)
                {
                    // GoBottom is a public field assigned from outside this class. When it is
                    // null, the scroll is skipped.
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                }
                IsLoadingInit = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    DongBo();
                });
            }
            catch (KeyNotFoundException)
            {
                DongBo(true);
                IsLoadingInit = false;
            }
        }
        /// <summary>
        /// Replaces the list with the server copy and stores that copy in the cache under the same
        /// key CallCacheAsync reads. A null result, which means no messages or a failed request,
        /// leaves the list as it was, including any cached rows. After a successful load, read
        /// state is updated on a background task.
        /// </summary>
        private async void DongBo(bool scroll = false)
        {
            try
            {
                var data = await GetMessageOnServer();
                if (data != null)
                {
                    CurrencyList = data;
                    if (scroll) GoBottom?.Execute(CurrencyList.LastOrDefault());
                    Task.Run(() => UpdateMessageUnRead(groupID));
                    await BlobCache.LocalMachine.InsertObject($"{App._appSetting.UserID}_{groupID}_Chat", data);
                }
            }
            catch (Exception)
            {
                // Any exception stops here under Debugger.Break, and the list is left unchanged.
                Debugger.Break();
            }
        }
        #endregion

        #region Command.
        /// <summary>
        /// The expression-bodied commands in this region build a new Command object each time the
        /// property is read.
        /// </summary>
        public Command GoBack => new Command(async () => await NavigationService.NavigateBackAsync());
        public ICommand GoBottom;
        /// <summary>
        /// Closing the modal also cancels a pending reply and shows the file controls again.
        /// </summary>
        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = false;
            IsControlFile = true;
        });
        /// <summary>
        /// Copies the text kept by the last long press.
        /// </summary>
        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);
            App._common.Toast("Đã sao chép", 2000, 3, "", "");
        });
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        public Command DeleteMessage => new Command(() =>
        {
            FnDeleteMessage();
        });

        /// <summary>
        /// Adds the text as an own row (IsIncoming true marks the current user's messages in this
        /// class) and then starts the send. The reply fields are copied before sendMessageAsync
        /// runs, because that method clears IsShowReply and TextMessage. The send is not awaited,
        /// so IsBusy is released as soon as the row has been added. Empty text does nothing.
        /// </summary>
        public Command OnClick_SendMessage => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var replyCheck = false;
                var fullNameReply = "";
                var textCopy = "";
                IsControlFile = true;
                if (!string.IsNullOrEmpty(TextMessage))
                {
                    if (IsShowReply)
                    {
                        replyCheck = true;
                        fullNameReply = FullName_Reply;
                        textCopy = TextCopy;
                    }
                    CurrencyList.Add(new ListMessageDetail()
                    {
                        Message = TextMessage,
                        CreateDate = DateTime.Now,
                        Avatar = urlAvatarCurrent,
                        StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                        FullName = fullNameCurrent,
                        senderID = IDCurrent,
                        IsIncoming = true,
                        MessageType = "0",
                        IsReply = replyCheck,
                        FullNameReply = fullNameReply,
                        TextReply = textCopy
                    });
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                    sendMessageAsync("0", TextMessage);
                }
                IsBusy = false;
            }
        });
        /// <summary>
        /// Forwards the message chosen by the last long press. Its text or URL goes in as "myUrl"
        /// and its type string as "img".
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                NavigationParameters param = new NavigationParameters();
                param.Add("myUrl", TextCopy);
                param.Add("img", messgeType);
                await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), param);
                IsModalCopy = false;
                IsBusy = false;
            }
        });

        /// <summary>
        /// Takes a photo with the camera and sends it. A cancelled capture returns null, and
        /// nothing is sent.
        /// </summary>
        public Command CM_TakeImage => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                MediaFile file = await App._common.TakePhoto();
                if (file != null)
                {
                    await Image_Up(file.Path);
                }
                IsBusy = false;
            }
        });
        /// <summary>
        /// Uploads the picked items one at a time. Images go to Image_Up, and other items go to
        /// Video_Up only when the file extension is mov or mp4, in any case. For example,
        /// "/x/Clip.MOV" gives "mov". Other items are skipped. This command has no IsBusy guard,
        /// and any exception is caught with no message shown.
        /// </summary>
        public Command CM_SelectPhoto => new Command(async () =>
        {
            try
            {
                var photos = await App._dependency.MultiMediaPickerService().PickPhotosAsync(true);
                if (photos != null && photos.Count > 0)
                {
                    foreach (var item in photos)
                    {
                        if (item.Type == MediaFileType.Image)
                        {
                            await Image_Up(item.Path);
                        }
                        else
                        {
                            string fileName = item.Path?.Split('/').Last();
                            string extens = fileName.Split('.').Last()?.ToLower();
                            if (extens == "mov" || extens == "mp4") await Video_Up(item.Path);
                        }
                    }
                }
            }
            catch(Exception ex)
            {

            }
        });
        /// <summary>
        /// Records a video with the camera and hands it to Video_Up, which returns before the
        /// compression and upload have finished.
        /// </summary>
        public Command CM_ChooseVideo => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                MediaFile file = await App._common.TakeVideo();
                if (file != null)
                {
                    await Video_Up(file.Path);
                }
                IsBusy = false;
            }
        });
        /// <summary>
        /// Sends any picked file. The row shows the local path first, and after upload its Message
        /// is replaced with the absolute server URL. A file that is empty or has no data sends
        /// nothing, and a file over the size limit only shows a toast.
        /// </summary>
        public Command CM_ChooseFile => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                try
                {
                    FileData fileData = await CrossFilePicker.Current.PickFile();
                    if (fileData == null)
                    {
                        IsBusy = false;
                        return;           // user canceled file picking
                    }

                    if (fileData.DataArray != null && fileData.DataArray.Length > 0)
                    {
                        if (App._common.CheckFileSize(fileData.DataArray))
                        {
                            DateTime DateNow = DateTime.Now;
                            this.CurrencyList.Add(new ListMessageDetail()
                            {
                                Message = fileData.FilePath,
                                CreateDate = DateNow,
                                Avatar = urlAvatarCurrent,
                                StrDate = DateNow.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                                IsIncoming = true,
                                MessageType = "4",
                                fileName = fileData.FileName
                            });
                            this.GoBottom?.Execute(CurrencyList.LastOrDefault());

                            var url = await fileServices.UploadFileByte(fileData.FileName, fileData.DataArray);

                            if (!string.IsNullOrEmpty(url))
                            {
                                // The first and last characters of the upload response are
                                // dropped. For example, "\"a/b.pdf\"" becomes "a/b.pdf". Only this
                                // relative path is sent, while the row keeps the prefixed URL.
                                var _url = url.Substring(1, url.Length - 2);
                                this.CurrencyList.LastOrDefault().Message = UrlCurrent + _url;
                                sendMessageAsync("4", _url);
                            }
                            else
                            {
                                // sended is set to true when a send fails, and SendAgain clears it
                                // again after a successful resend.
                                this.CurrencyList.LastOrDefault().sended = true;
                            }
                        }
                        else
                        {
                            App._common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");
                        }
                    }
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    Console.WriteLine("Exception choosing file: " + ex.ToString());
                }
            }
        });

        /// <summary>
        /// Shows or hides the reply bar for the message chosen by the last long press. The file
        /// controls stay hidden until a send or a close.
        /// </summary>
        public Command ReplyMessage => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = !IsShowReply;
            IsControlFile = false;
        });

        /// <summary>
        /// Offset passed to the server when fetching messages. It grows by 50 for each older page.
        /// </summary>
        private int _pageIndex = 0;
        /// <summary>
        /// Loads older messages. The offset is raised before the request, so the first call asks
        /// for offset 50. Each row is prepared the same way as in GetMessageOnServer and inserted
        /// at the top. An empty result clears IsHaveData, but the offset stays raised.
        /// </summary>
        public Command LoadMoreMessage => new Command(async () =>
        {
            try
            {
                IsLoading = true;
                _pageIndex += 50;
                List<ListMessageDetail> Item_Mesage = await ChatsDb.GetListMessageByUserID(IDCurrent, donviID, Item.senderid, 0, "6", _pageIndex);
                if (Item_Mesage?.Count > 0)
                {
                    foreach (ListMessageDetail item in Item_Mesage)
                    {
                        item.ViewerNumber = 0;
                        item.IsShowDelete = true;
                        // Strips "~" from the server avatar path and adds the site prefix. For
                        // example, "~/a/p.png" becomes "/a/p.png" before the prefix is added.
                        item.Avatar = UrlCurrent + item.Avatar.Replace("~", "");
                        item.StrDate = item.CreateDate.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
                        if (item.senderID == IDCurrent)
                        {
                            item.IsIncoming = true;
                            item.FullName = fullNameCurrent;
                        }
                        else
                        {
                            item.IsIncoming = false;
                            item.FullName = Item.FullName;
                        }
                        if (item.MessageType == "0")
                        {
                            // Reply text is stored as three parts joined by "☹": the replied-to
                            // name, the quoted text and the reply itself. It is split back into
                            // those fields only when at least three parts come out.
                            if (item.Message.IndexOf("☹") != -1)
                            {
                                string[] _str = App._common.CheckIsReply(item.Message);
                                if (_str != null)
                                {
                                    if (_str.Length > 2)
                                    {
                                        item.IsReply = true;
                                        item.FullNameReply = _str[0];
                                        item.TextReply = _str[1];
                                        item.Message = _str[2];
                                    }
                                }
                            }
                        }
                        else if (item.MessageType == "1" || item.MessageType == "2")
                        {
                            item.Message = UrlCurrent + item.Message;
                        }
                        else if (item.MessageType == "4")
                        {
                            item.Message = UrlCurrent + item.Message;
                            // The file name is the text after the last '/'. For example,
                            // ".../files/r.pdf" gives "r.pdf".
                            item.fileName = item.Message.Substring(item.Message.LastIndexOf('/') + 1);
                        }
                        CurrencyList.Insert(0, item);
                    }
                    // Keeps the view near the previous top. With 50 rows shown and 50 older rows
                    // inserted, Count is 100 and _pageIndex is 50, so the scroll goes to index 49,
                    // which is the row just above the old first row.
                    GoBottom.Execute(CurrencyList[CurrencyList.Count - _pageIndex - 1]);
                    IsLoading = false;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                IsLoading = false;
            }
            catch (Exception)
            {
                IsLoading = false;
            }
        });

        /// <summary>
        /// Scrolls to the first row whose Message contains the quoted text. An empty TextReply
        /// matches the first row, because IndexOf of an empty string returns 0.
        /// </summary>
        public Command TappedViewCell_reply => new Command<ListMessageDetail>((row) =>
        {
            foreach (ListMessageDetail item in CurrencyList)
            {
                if (item.Message.IndexOf(row.TextReply) != -1)
                {
                    GoBottom?.Execute(item);
                    break;
                }
            }
        });

        /// <summary>
        /// What a tap does depends on the message type. Text opens the URL found by checkURL, if
        /// any. An image or video opens the media viewer with a one-item list starting at position
        /// 0. A file is downloaded on the first tap and opened in the document viewer on later
        /// taps.
        /// </summary>
        public Command TappedViewCell => new Command<ListMessageDetail>(async (row) =>
        {
            if (row.MessageType == "0")
            {
                Uri uri;
                string url = App._common.checkURL(row.Message);
                if (!string.IsNullOrEmpty(url))
                {
                    uri = new Uri(url, UriKind.Absolute);
                    await Launcher.OpenAsync(uri);
                }
            }
            else if (row.MessageType == "1")
            {
                NavigationParameters param = new NavigationParameters();
                List<string> _imgList = new List<string>();
                _imgList.Add(row.Message);
                param.Add("ImgURL", _imgList);
                param.Add("Pos", 0);
                await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
            }
            else if (row.MessageType == "2")
            {
                NavigationParameters param = new NavigationParameters();
                List<string> _imgList = new List<string>();
                _imgList.Add(row.Message);
                param.Add("ImgURL", _imgList);
                param.Add("Pos", 0);
                await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
            }
            else if (row.MessageType == "4")
            {
                // A file row that still holds its local path, because its upload is pending or
                // failed, does nothing when tapped.
                if (row.Message.IndexOf(UrlCurrent) == -1)
                {
                    return;
                }
                if (!row.IsDownloaded)
                {
                    var fileDownload = FileManagerPlugin.CrossFileManager.Current.CreateFileDownload(row.Message);
                    // Download status updates drive the row's flags. After a successful download,
                    // the stored IDownloadFile provides the path that later taps open. A failed
                    // download only shows a toast.
                    fileDownload.FileDownloadCallback += (filedata, obj) =>
                    {
                        var downloadedFile = filedata as FileManagerPlugin.Abstractions.IDownloadFile;

                        switch (obj.StatusCode)
                        {
                            case FileManagerPlugin.Abstractions.FileStatus.Created:
                                break;
                            case FileManagerPlugin.Abstractions.FileStatus.Downloading:
                                row.IsDownloading = true;
                                break;
                            case FileManagerPlugin.Abstractions.FileStatus.DownloadComplete:
                                row.IsDownloaded = true;
                                row.IsDownloading = false;
                                row.FileDownload = downloadedFile;
                                break;
                            case FileManagerPlugin.Abstractions.FileStatus.DownloadFailed:
                                App._common.Toast("Tải file không thành công", 3000, 3, "style", "background");
                                break;
                            case FileManagerPlugin.Abstractions.FileStatus.Deleted:
                                row.IsDownloading = false;
                                row.FileDownload = null;
                                break;
                            default:
                                break;
                        }
                    };
                    fileDownload.FileDownloadProgress += (filedata, obj) =>
                    {
                        // The percentage is truncated to an int, so 42.7 is shown as 42.
                        row.ProccessCurrent = (int)obj.Percentage;
                    };
                    FileManagerPlugin.CrossFileManager.Current.StartDownloadFile(fileDownload);
                }
                else
                {
                    row.IsDownloaded = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Opens the file at the destination path of the earlier download. If no
                        // download is stored, a null path is passed.
                        App._dependency.DocumentViewer()?.ShowDocumentFile(row?.FileDownload?.DestinationPathName);
                    });
                }
            }
        });

        /// <summary>
        /// Resends a row that failed, rebuilding the payload from that row instead of from the
        /// input box. When the reply bar is open, a text row is wrapped again as name☹quoted☹text.
        /// On success, sended is cleared, the server MessageID is stored so the row can be deleted,
        /// and the history entry is written to Realm.
        /// </summary>
        public ICommand SendAgain => new Command<ListMessageDetail>(async (item) =>
        {
            try
            {
                // The notification body is the fixed title for the type from GetTitleByImgFlag.
                // When that title is empty, the message text itself is used.
                var body = App._common.GetTitleByImgFlag(item.MessageType);
                body = body == "" ? item.Message : body;

                ClassFirebase classFirebase = new ClassFirebase
                {
                    notification = new objNotifis(),
                    data = new objdata()
                };

                var _count = CurrencyList.Count - 1;
                if (item.MessageType == "0" && IsShowReply)
                {
                    item.Message = (FullName_Reply + "☹" + TextCopy + "☹" + item.Message);
                    IsShowReply = false;
                    classFirebase.data.isReplay = "1";
                }
                // Images and videos keep their local path until sent, so they are uploaded again
                // before the message is stored.
                var tbody = item.Message;
                var isMedia = item.MessageType == "1" || item.MessageType == "2";
                if (isMedia)
                {
                    tbody = await fileServices.UploadChatMedia(item.Message, item.MessageType);
                    // A failed media upload marks the row as failed and stops before anything is
                    // stored.
                    if (string.IsNullOrEmpty(tbody))
                    {
                        item.sended = true;
                        return;
                    }
                }
                classFirebase.notification.body = body;
                classFirebase.notification.title = fullNameCurrent;
                classFirebase.notification.sound = "default";
                // Only media gets the absolute prefix in the payload. The relative path in tbody
                // is what gets stored on the server.
                classFirebase.data.text = isMedia ? UrlCurrent + tbody : tbody;
                classFirebase.data.imgFlag = item.MessageType;
                classFirebase.data.userID = IDCurrent.ToString();
                classFirebase.data.fullName = fullNameCurrent;
                classFirebase.data.avatar = urlAvatarCurrent;
                classFirebase.data.groupId = groupID.ToString();
                classFirebase.data.groupCode = "6";
                classFirebase.data.groupName = "";
                classFirebase.data.logout = "No";
                classFirebase.data.flagGroup = "0";
                classFirebase.data.receiver_sender = "";
                // Without a group id the message cannot be stored, so the row is marked as failed.
                if (groupID != 0)
                {
                    var tinnhan = await ChatsDb.InsertMessages(IDCurrent, donviID, Item.senderid, tbody, item.MessageType,
                                                         groupID, classFirebase);
                    if (tinnhan != null)
                    {
                        item.sended = false;
                        item.MessageID = tinnhan.MessageID;
                        item.IsShowDelete = true;
                        var _objectNew = new TinNhanLichSu()
                        {
                            message = body,
                            imgFlag = Convert.ToInt32(item.MessageType),
                            senderid = IDCurrent,
                            receiverid = Item.senderid.ToString(),
                            Avatar = Item.Avatar,
                            FullName = Item.FullName,
                            groupId = groupID,
                            createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            groupCode = "6",
                            groupName = "",
                            messageid = tinnhan.MessageID,
                            Metatitles = !string.IsNullOrEmpty(Item.FullName) ? App._common.RemoveUnicode(Item.FullName) : ""
                        };
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                // update: true overwrites an existing object with the same primary
                                // key instead of failing on a duplicate.
                                _realm.Add<TinNhanLichSu>(_objectNew, update: true);
                            });
                        });
                    }
                    else
                    {
                        item.sended = true;
                    }
                }
                else
                {
                    item.sended = true;
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        });

        /// <summary>
        /// Stores the pressed row's name, text, id, sender and type for the modal commands, then
        /// opens the modal. Own messages get IsOption, and copy only for text. Other people's
        /// messages get reply and copy only for text.
        /// </summary>
        public ICommand TappedLongViewCell => new Xamarin.Forms.Command<ListMessageDetail>((item) =>
        {
            if (!IsBusy)
            {
                IsBusy = true;

                FullName_Reply = item.FullName;
                TextCopy = item.Message;
                messageID = item.MessageID;
                senderID = item.senderID;
                messgeType = item.MessageType;
                if (senderID == IDCurrent)
                {
                    IsOption = true;
                    if (item.MessageType == "1" || item.MessageType == "2" || item.MessageType == "4")
                    {
                        IsOption_Coppy = false;
                    }
                    else
                    {
                        IsOption_Coppy = true;
                    }
                }
                else
                {
                    IsOption = false;
                    if (item.MessageType == "1" || item.MessageType == "2" || item.MessageType == "4")
                    {
                        IsOption_Replay = false;
                        IsOption_Coppy = false;
                    }
                    else
                    {
                        IsOption_Replay = true;
                        IsOption_Coppy = true;
                    }
                }
                IsModalCopy = true;
                IsBusy = false;
            }
        });

        #endregion

        #region Xử lý hàm.
        /// <summary>
        /// Receives pushed messages. A message is accepted only when its userID is the partner's id
        /// and its groupId, parsed as a long, equals the open group. The source argument is null,
        /// so messages from any sender object are delivered.
        /// </summary>
        public void Register()
        {
            MessagingCenter.Subscribe<objdata>(this, "sendMessage", (listItem) =>
            {
                if (this.Item.senderid.ToString() == listItem.userID && groupID == long.Parse(listItem.groupId))
                {
                    string flag = "";
                    if (listItem.imgFlag == "4")
                    {
                        // For files, the displayed name is the part of the text after the last
                        // '/'.
                        flag = listItem.text.Substring(listItem.text.LastIndexOf('/') + 1);
                    }
                    bool replyCheck = false;
                    string fullNameReply = "";
                    string textCopy = "";
                    if (listItem.text.IndexOf("☹") != -1)
                    {
                        string[] _str = App._common.CheckIsReply(listItem.text);
                        if (_str != null)
                        {
                            if (_str.Length > 2)
                            {
                                replyCheck = true;
                                fullNameReply = _str[0];
                                textCopy = _str[1];
                                listItem.text = _str[2];
                            }
                        }
                    }
                    // Incoming rows take the partner's avatar and name from Item and have
                    // IsIncoming set to false.
                    ListMessageDetail list = new ListMessageDetail()
                    {
                        Message = listItem.text,
                        CreateDate = DateTime.Now,
                        Avatar = Item.Avatar,
                        MessageType = listItem.imgFlag,
                        StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                        FullName = Item.FullName,
                        fileName = flag,
                        IsIncoming = false,
                        IsReply = replyCheck,
                        FullNameReply = fullNameReply,
                        TextReply = textCopy
                    };

                    this.CurrencyList.Add(list);
                    // The new message is shown while the chat is open, so it is marked as read
                    // right away.
                    UpdateMessageUnRead(groupID);

                    var objectMS = this.CurrencyList[this.CurrencyList.Count() - 1];
                    objectMS.FlagReceiMessage = true;
                    this.GoBottom?.Execute(objectMS);
                }
            }, null);
        }

        /// <summary>
        /// Fetches the first page again from offset 0 and returns it in display order, or null when
        /// there are no messages or the request throws. Each row is inserted at index 0, so the
        /// server's first item ends up last, at the bottom.
        /// </summary>
        public async Task<ObservableCollection<ListMessageDetail>> GetMessageOnServer()
        {
            try
            {
                ObservableCollection<ListMessageDetail> data = new ObservableCollection<ListMessageDetail>();
                _pageIndex = 0;
                var Item_Mesage = await ChatsDb.GetListMessageByUserID(IDCurrent, donviID, Item.senderid, 0, "6", _pageIndex);
                if (Item_Mesage != null && Item_Mesage.Count > 0)
                {
                    for (int i = 0; i < Item_Mesage.Count; i++)
                    {
                        // When the avatar is null, the concatenation yields only the prefix.
                        Item_Mesage[i].Avatar = UrlCurrent + Item_Mesage[i].Avatar?.Replace("~", "");
                        // Only the row that ends up at the bottom keeps its viewer count and is
                        // marked as seen when that count is above zero. Every other row has its
                        // count cleared.
                        if (i > 0) Item_Mesage[i].ViewerNumber = 0;
                        else
                        {
                            if (Item_Mesage[i].ViewerNumber > 0)
                                Item_Mesage[i].IsSeem = true;
                        }
                        Item_Mesage[i].StrDate = Item_Mesage[i].CreateDate.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
                        if (Item_Mesage[i].senderID == IDCurrent)
                        {
                            Item_Mesage[i].IsIncoming = true;
                            Item_Mesage[i].FullName = fullNameCurrent;
                        }
                        else
                        {
                            Item_Mesage[i].IsIncoming = false;
                            Item_Mesage[i].FullName = Item.FullName;
                        }
                        if (Item_Mesage[i].MessageType == "0")
                        {
                            if (Item_Mesage[i].Message.IndexOf("☹") != -1)
                            {

                                string[] _str = App._common.CheckIsReply(Item_Mesage[i].Message);
                                if (_str != null)
                                {
                                    if (_str.Length > 2)
                                    {
                                        Item_Mesage[i].IsReply = true;
                                        Item_Mesage[i].FullNameReply = _str[0];
                                        Item_Mesage[i].TextReply = _str[1];
                                        Item_Mesage[i].Message = _str[2];
                                    }
                                }
                            }
                        }
                        else if (Item_Mesage[i].MessageType == "1" || Item_Mesage[i].MessageType == "2")
                        {
                            Item_Mesage[i].Message = UrlCurrent + Item_Mesage[i].Message;
                        }
                        else if (Item_Mesage[i].MessageType == "4")
                        {
                            Item_Mesage[i].Message = UrlCurrent + Item_Mesage[i].Message;
                            Item_Mesage[i].fileName = Item_Mesage[i].Message?.Substring(Item_Mesage[i].Message.LastIndexOf('/') + 1);
                        }
                        Item_Mesage[i].IsShowDelete = true;
                        data.Insert(0, Item_Mesage[i]);
                    }
                    IsHaveData = true;
                    return data;
                }
                else
                {
                    IsHaveData = false;
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async void getDanhBa()
        {
        }
        
        /// <summary>
        /// Sends for the newest row, which is the row OnClick_SendMessage or CM_ChooseFile has just
        /// appended.
        /// </summary>
        public void sendMessageAsync(string imgFlag, string tbody)
        {
            sendMessageAsync(imgFlag, tbody, CurrencyList?.LastOrDefault());
        }

        /// <summary>
        /// Builds the notification payload and stores the message on the server, then updates the
        /// given row. For text, TextMessage is read for the body and for the reply wrap before it
        /// is cleared, so this order must be kept. For example, reply name "X", quoted text "hi"
        /// and input "ok" give the stored text "X☹hi☹ok". Exceptions are caught and nothing is
        /// reported.
        /// </summary>
        private async void sendMessageAsync(string imgFlag, string tbody, ListMessageDetail row)
        {
            try
            {
                var body = App._common.GetTitleByImgFlag(imgFlag);
                body = body == "" ? TextMessage : body;

                ClassFirebase classFirebase = new ClassFirebase
                {
                    notification = new objNotifis(),
                    data = new objdata()
                };

                if (imgFlag == "0" && IsShowReply)
                {
                    tbody = (FullName_Reply + "☹" + TextCopy + "☹" + TextMessage);
                    IsShowReply = false;
                    classFirebase.data.isReplay = "1";
                }
                classFirebase.notification.body = body;
                classFirebase.notification.title = fullNameCurrent;
                classFirebase.notification.sound = "default";
                // Non-text payloads carry the absolute URL, while the relative path in tbody is
                // what gets stored.
                classFirebase.data.text = imgFlag != "0" ? UrlCurrent + tbody : tbody;
                classFirebase.data.imgFlag = imgFlag;
                classFirebase.data.userID = IDCurrent.ToString();
                classFirebase.data.fullName = fullNameCurrent;
                classFirebase.data.avatar = urlAvatarCurrent;
                classFirebase.data.groupId = groupID.ToString();
                classFirebase.data.groupCode = "6";
                classFirebase.data.groupName = "";
                classFirebase.data.logout = "No";
                classFirebase.data.flagGroup = "0";
                classFirebase.data.receiver_sender = "";
                if (imgFlag == "0") TextMessage = "";
                if (groupID != 0)
                {
                    var tinnhan = await ChatsDb.InsertMessages(IDCurrent, donviID, Item.senderid, tbody, imgFlag, groupID, classFirebase);
                    if (tinnhan != null)
                    {
                        row.MessageID = tinnhan.MessageID;
                        row.IsShowDelete = true;
                        var _objectNew = new TinNhanLichSu()
                        {
                            message = body,
                            imgFlag = Convert.ToInt32(imgFlag),
                            senderid = IDCurrent,
                            receiverid = Item.senderid.ToString(),
                            Avatar = Item.Avatar,
                            FullName = Item.FullName,
                            groupId = groupID,
                            createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            groupCode = "6",
                            groupName = "",
                            messageid = tinnhan.MessageID,
                            Metatitles = !string.IsNullOrEmpty(Item.FullName) ? App._common.RemoveUnicode(Item.FullName) : ""
                        };
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                _realm.Add<TinNhanLichSu>(_objectNew, update: true);
                            });
                        });
                    }
                    else
                    {
                        // A null insert result marks the row as failed, and SendAgain can retry
                        // it.
                        row.sended = true;
                    }
                }
                else
                {
                    row.sended = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Asks the server for the private group with the partner and stores its id both in the
        /// field and in Item. If the call fails, groupID keeps its old value, which is 0 for a new
        /// conversation.
        /// </summary>
        private async Task GetToken()
        {
            try
            {
                var newItem = await ChatsDb.Insert_GroupPrivate(IDCurrent, donviID, Item.senderid.ToString());
                if (newItem != null)
                {
                    groupID = newItem.groupId;
                    Item.groupId = newItem.groupId;
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Video is compressed into a new path and uploaded on a background task, so this method
        /// returns before sending finishes. The result is applied to this video's own row, even
        /// if more messages have been added since.
        /// </summary>
        private async Task Video_Up(string path)
        {
            string _folderNew;
            try
            {
                // Compression writes to this new path, and that file is uploaded instead of the
                // original.
                _folderNew = AppDashBoard.Commons.CreateDirectoryHelper.CreateNewVideoPath();

                this.CurrencyList.Add(new ListMessageDetail()
                {
                    Message = path,
                    CreateDate = DateTime.Now,
                    Avatar = urlAvatarCurrent,
                    StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                    IsIncoming = true,
                    MessageType = "2"
                });
                // The row is captured now so the background work updates this row even if more
                // rows are added later.
                var videoRow = CurrencyList.LastOrDefault();
                this.GoBottom?.Execute(videoRow);

                Task.Run(async () =>
                {
                    if (await DependencyService.Get<IMobileFeature>().CompressVideo(path, _folderNew))
                    {
                        var url = await fileServices.UploadFile(_folderNew, "ChatVideo_", true);
                        if (!string.IsNullOrEmpty(url))
                        {
                            // As with files, the first and last characters of the response are
                            // dropped before the path is sent.
                            var _url = url.Substring(1, url.Length - 2);
                            sendMessageAsync("2", _url, videoRow);
                        }
                        else
                        {
                            videoRow.sended = true;
                        }
                    }
                    else
                    {
                        videoRow.sended = true;
                    }
                });
            }
            catch (Exception e)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Adds the image row with its local path, uploads the original file without compression
        /// and then sends it. Unlike a video, the upload is awaited here. "~" is removed from the
        /// response instead of trimming the ends, so "~/p/a.jpg" becomes "/p/a.jpg".
        /// </summary>
        private async Task Image_Up(string path)
        {
            try
            {
                this.CurrencyList.Add(new ListMessageDetail()
                {
                    Message = path,
                    CreateDate = DateTime.Now,
                    Avatar = urlAvatarCurrent,
                    StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                    IsIncoming = true,
                    MessageType = "1"
                });
                var imageRow = CurrencyList.LastOrDefault();
                this.GoBottom?.Execute(imageRow);

                var url = await fileServices.UploadFile(path, "ChatImg_", false);
                if (!string.IsNullOrEmpty(url))
                {
                    var _url = url.Replace("~", "");
                    sendMessageAsync("1", _url, imageRow);
                }
                else
                {
                    imageRow.sended = true;
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Marks the group as read on the server, based on the newest row. When that row came from
        /// the partner and the realtime client is connected, a "CHAT" notice with this group id is
        /// sent. Last, the unread count of the matching history entry in Realm is reset to 0. An
        /// empty list does nothing.
        /// </summary>
        private async void UpdateMessageUnRead(long groupid)
        {
            var itemMs = CurrencyList?.LastOrDefault();
            if (itemMs != null)
            {
                var userSended = itemMs.senderID;
                await ChatsDb.UpdateMessageUnRead(IDCurrent, donviID, groupid);
                if (userSended != IDCurrent)
                {
                    if (App._client.IsConnectedOrConnecting)
                    {
                        var mRealTime = new DataRealtime
                        {
                            loai = "CHAT",
                            Id = 0,
                            groupId = groupid,
                            list = "",
                            userId = IDCurrent,
                            donviId = 0
                        };
                        App._client.RealTimeToServer(mRealTime);
                    }
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    var getGroupId = _realm.All<TinNhanLichSu>().Where(x => x.groupId == Item.groupId).FirstOrDefault();
                    if (getGroupId != null)
                    {
                        _realm.Write(() =>
                        {
                            getGroupId.unReadCount = 0;
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Deletes the message chosen by the last long press after the user confirms. When the
        /// server returns a non-empty result, the first row with that id is flagged IsDelete but
        /// stays in the list.
        /// </summary>
        private async void FnDeleteMessage()
        {
            try
            {
                IsModalCopy = false;
                bool status = await App._common.Confirm("Cảnh báo", "Tin nhắn này sẽ bị xóa vĩnh viễn khỏi cuộc trò chuyện. Bạn có muốn xóa?", "Đồng ý", "Hủy");
                if (status)
                {
                    var result = await ChatsDb.DeleteMessage(Item.groupId, messageID, donviID, IDCurrent);
                    if (!string.IsNullOrEmpty(result))
                    {
                        // update the row has been deleted
                        for (int i = 0; i < CurrencyList.Count; i++)
                        {
                            if (CurrencyList[i].MessageID == messageID)
                            {
                                CurrencyList[i].IsDelete = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Sets IsOnline to true when the partner's id is in the online list of the current unit.
        /// Otherwise IsOnline keeps its value.
        /// </summary>
        private async void GetCheckOnline()
        {
            var checkOnline = await ChatsDb.GetListUserOnline(App._appSetting.DonViID, App._appSetting.UserID);
            if (checkOnline?.Count > 0)
            {
                foreach (var item in checkOnline)
                {
                    if (item.Id == Item.senderid)
                    {
                        IsOnline = true;
                        return;
                    }
                }
            }
        }
        #endregion

        // Destroy
        public override void Destroy()
        {
            // Undoes both subscriptions made by the constructor, so no further messages or reload
            // events reach this object.
            MessagingCenter.Unsubscribe<objdata>(this, "sendMessage");
            App._client.OnReLoadData -= _client_OnReLoadData;
            base.Destroy();
        }
    }
}
