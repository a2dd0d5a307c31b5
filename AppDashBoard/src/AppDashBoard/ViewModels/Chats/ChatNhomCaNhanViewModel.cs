/*
 * Runs a group chat screen. It loads a group's messages from a local cache and then from the
 * server into CurrencyList, sends text, images, videos and files, and reacts to incoming messages
 * and read receipts. Navigation supplies the group as a LichSuModel in Item. CallCacheAsync shows
 * the cached list first, and DongBo then replaces it with server data and rewrites the cache. An
 * outgoing message first appears as a bubble in CurrencyList, then any media is uploaded, and
 * sendMessage posts it with a push payload, stores the server ID on the bubble and writes a
 * history record to the per-user Realm file. Incoming messages arrive through MessagingCenter and
 * read receipts through App._client.OnReLoadData; the constructor subscribes to both and Destroy
 * removes them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.Models.MapRealtime;
using AppDashBoard.Services.Files;
using AppDashBoard.ViewModels.Modal;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppDashBoard.ViewModels.Chats;
using Plugin.Media.Abstractions;
using Plugin.Clipboard;
using NugetNavigation;
using Akavache;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using AppDashBoard.Models.Realm_data;
using Realms;

namespace AppDashBoard.ViewModels.Chats
{
    /// <summary>
    /// View model for one group conversation. Most user commands check and set IsBusy so that a
    /// repeated tap is ignored while one action runs.
    /// </summary>
    public class ChatNhomCaNhanViewModel : ViewModelBase
    {
        /// <summary>
        /// Upload service passed in through the constructor and used by sendFile, Image_Up,
        /// Video_Up and SendAgain.
        /// </summary>
        private readonly IFileServices fileServices;
        private bool _isEdit, _isModalRight, _isModalCopy, _isOption, _isShowReply;
        private ObservableCollection<ListMessageDetail> _currencyList;
        private ObservableCollection<DanhBaObject> _listViewer_temp;
        private ObservableCollection<DanhBaObject> _listViewer;
        /// <summary>
        /// _textCopy holds the text or media address of the last long-pressed message. Copy, share,
        /// the reply quote and forward all read it.
        /// </summary>
        private string _textCopy, _fullName_Reply, _messgeType, _titleModal;
        private bool _isControlFile = true;
        /// <summary>
        /// Starts as an empty model and is replaced by the "infoGroup" navigation parameter. Its
        /// groupId decides which incoming messages and receipts belong to this screen.
        /// </summary>
        private LichSuModel Item = new LichSuModel();
        /// <summary>
        /// listIdString holds the member ID list that checkGroupInfo stores, and every send passes
        /// it to InsertMessageInGroup. It stays empty until that call returns.
        /// </summary>
        private string _textMessage = "", listIdString = "";
        public int _slTitle, _soluong;
        /// <summary>
        /// Offset for paging older messages. It is reset to 0 on navigation, and LoadMoreMessage
        /// adds 50 before each request.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// messageID and senderID are set by TappedLongViewCell. FnDeleteMessage deletes the
        /// message whose ID is in messageID.
        /// </summary>
        private long messageID;
        private long senderID;
        /// <summary>
        /// Called with a message to bring it into view. It stays null unless assigned from outside
        /// this class, and most call sites use ?. so they skip it then.
        /// </summary>
        public ICommand GoBottom;
        /// <summary>
        /// Cached contact list that getDanhBa loads. OpenViewer resolves viewer IDs to people
        /// through it.
        /// </summary>
        private ObservableCollection<DanhBaObject> DanhBas;
        /// <summary>
        /// Field initializers read the app settings once, when the view model is built, so later
        /// changes to those settings do not reach this instance.
        /// </summary>
        long IDCurrent = App._appSetting.UserID, donviID = App._appSetting.DonViID;
        string fullNameCurrent = App._appSetting.FullName, urlAvatarCurrent = App._appSetting.URLAvatar;
        /// <summary>
        /// Realm file named after the current user, opened at construction. Realm instances are
        /// tied to the thread that opened them, and the writes below are posted through
        /// Device.BeginInvokeOnMainThread.
        /// </summary>
        Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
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
        /// Shows or hides the copy entry of the long-press menu. TappedLongViewCell sets it.
        /// </summary>
        private bool _isOption_Coppy;
        public bool IsOption_Coppy
        {
            get => _isOption_Coppy;
            set => SetProperty(ref _isOption_Coppy, value);
        }
        /// <summary>
        /// Shows or hides the reply entry of the long-press menu. Only the branch for other users'
        /// messages sets it.
        /// </summary>
        private bool _isOption_Replay;
        public bool IsOption_Replay
        {
            get => _isOption_Replay;
            set => SetProperty(ref _isOption_Replay, value);
        }
        /// <summary>
        /// checkGroupInfo sets this to true when the group has a positive FlagIDGroup or the server
        /// names the current user in ThongBao.
        /// </summary>
        public bool IsEdit
        {
            get => _isEdit;
            set => SetProperty(ref _isEdit, value);
        }

        public bool IsModalRight
        {
            get => _isModalRight;
            set => SetProperty(ref _isModalRight, value);
        }
        public string TitleModal
        {
            get => _titleModal;
            set => SetProperty(ref _titleModal, value);
        }
        public bool IsShowReply
        {
            get => _isShowReply;
            set => SetProperty(ref _isShowReply, value);
        }
        /// <summary>
        /// Hidden while the reply panel is open (ReplyMessage) and shown again on send or when the
        /// menu closes.
        /// </summary>
        public bool IsControlFile
        {
            get => _isControlFile;
            set => SetProperty(ref _isControlFile, value);
        }
        /// <summary>
        /// Messages in display order, oldest first. Cache loads, server syncs, paging, sends and
        /// incoming messages all go through this list, and the first two replace it as a whole.
        /// </summary>
        public ObservableCollection<ListMessageDetail> CurrencyList
        {
            get => _currencyList;
            set => SetProperty(ref _currencyList, value);
        }
        /// <summary>
        /// Shared by the member list and the "seen by" list. TitleModal and SLTitle show which one
        /// is current.
        /// </summary>
        public ObservableCollection<DanhBaObject> ListViewer
        {
            get => _listViewer;
            set => SetProperty(ref _listViewer, value);
        }

        public string TextMessage { get => _textMessage; set => SetProperty(ref _textMessage, value); }
        public string TextCopy { get => _textCopy; set => SetProperty(ref _textCopy, value); }
        public string messgeType { get => _messgeType; set => SetProperty(ref _messgeType, value); }
        public string FullName_Reply { get => _fullName_Reply; set => SetProperty(ref _fullName_Reply, value); }
        /// <summary>
        /// SoLuong is the group's member count. SLTitle is the count shown in the modal: SoLuong
        /// for members, or the number of viewers.
        /// </summary>
        public int SoLuong { get => _soluong; set => SetProperty(ref _soluong, value); }
        public int SLTitle { get => _slTitle; set => SetProperty(ref _slTitle, value); }

        /// <summary>
        /// Closes the long-press menu and cancels any pending reply, so the file controls come
        /// back.
        /// </summary>
        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = false;
            IsControlFile = true;
        });
        /// <summary>
        /// Puts the long-pressed message's text on the clipboard and shows a short toast.
        /// </summary>
        public Command ClickCopyText => new Command(() =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);
            App._common.Toast("Đã sao chép", 2000, 3, "", "");
        });
        /// <summary>
        /// Opens the system share sheet with the long-pressed message's text.
        /// </summary>
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            var request = new ShareTextRequest { Text = TextCopy };
            request.Title = "Chia sẻ tin nhắn";
            await Share.RequestAsync(request);
        });
        /// <summary>
        /// The deleted message is the one last long-pressed, because FnDeleteMessage reads
        /// messageID.
        /// </summary>
        public Command DeleteMessage => new Command(() =>
        {
            FnDeleteMessage();
        });
        public Command OnClicked => new Command(() =>
        {
            IsModalRight = !IsModalRight;
        });
        /// <summary>
        /// IsBusy stays set through both capture and upload, because Image_Up is awaited.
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
            };
        });
        /// <summary>
        /// Handles several picked items without an IsBusy guard. Images are uploaded one at a time.
        /// Other items are judged by the extension after the last slash and last dot: "/a/clip.MOV"
        /// gives "mov" and goes to Video_Up. Any other extension is skipped.
        /// </summary>
        public Command CM_SelectPhoto => new Command(
            async () =>
            {
                var files = await App._dependency.MultiMediaPickerService().PickPhotosAsync(true);
                if (files == null || files.Count <= 0)
                    return;
                foreach (var file in files)
                {
                    // Media type reported by the picker decides the image path; only non-images
                    // fall through to the extension check.
                    if (file.Type == AppDashBoard.Models.Media.MediaFileType.Image)
                    {
                        await Image_Up(file.Path);
                        continue;
                    }
                    else
                    if (file.Path.Split('/').Last().Split('.').Last().ToLower() == "mov" || file.Path.Split('/').Last().Split('.').Last().ToLower() == "mp4")
                    {
                        await Video_Up(file.Path);
                        continue;
                    }
                }
            });
        /// <summary>
        /// Video_Up returns once compression has been started in the background, so IsBusy clears
        /// before the upload ends.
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
            };
        });
        /// <summary>
        /// sendFile is async void and is not awaited, so IsBusy clears here right away. sendFile
        /// also clears it itself on every exit it handles.
        /// </summary>
        public Command CM_ChooseFile => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                sendFile();
                IsBusy = false;
            }
        });
        /// <summary>
        /// Sends the typed text. An empty box does nothing. When the reply panel is open, the
        /// quoted sender and text come from FullName_Reply and TextCopy.
        /// </summary>
        public Command OnClick_SendMessage => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                bool isReply = false;
                string fullnameReply = "", textReply = "";
                IsControlFile = true;
                if (!string.IsNullOrEmpty(TextMessage))
                {
                    if (IsShowReply)
                    {
                        isReply = true;
                        fullnameReply = FullName_Reply;
                        textReply = TextCopy;
                    }
                    // In this class IsIncoming is true for the current user's own messages
                    // (compare GetMessageOnServer), so the new bubble is marked true.
                    if (CurrencyList == null)
                        CurrencyList = new ObservableCollection<ListMessageDetail>();
                    // Optimistic bubble shown before the send. sendMessage later fills in its
                    // server ID on this bubble.
                    CurrencyList.Add(new ListMessageDetail()
                    {
                        Message = TextMessage,
                        CreateDate = DateTime.Now,
                        Avatar = urlAvatarCurrent,
                        StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                        senderID = IDCurrent,
                        FullName = fullNameCurrent,
                        IsIncoming = true,
                        MessageType = "0",
                        IsReply = isReply,
                        FullNameReply = fullnameReply,
                        TextReply = textReply,
                        IsGroup = true
                    });
                    // Scrolls to the bubble just added, before the network call starts.
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                    // sendMessage is not awaited. Before its first await it wraps the reply,
                    // clears IsShowReply and empties TextMessage, so all of that is done before
                    // IsBusy resets below.
                    sendMessage("0", TextMessage, CurrencyList.LastOrDefault());
                }
                IsBusy = false;
            };
        });
        /// <summary>
        /// Loads the next older page and puts it above the current list. It runs only while
        /// IsHaveData is true, which GetMessageOnServer or an earlier non-empty page sets.
        /// </summary>
        public Command LoadMoreMessage => new Command(async () =>
        {
            try
            {
                IsLoading = true;
                if (IsHaveData)
                {
                    // The first call asks for offset 50, the next for 100, and so on.
                    _pageIndex += 50;
                    List<ListMessageDetail> response = await ChatsDb.GetListMessageByUserID(IDCurrent, donviID, 0, Item.groupId, Item.groupCode, _pageIndex);
                    if (response?.Count > 0)
                    {
                        // Each item is prepared the same way as in GetMessageOnServer, except that
                        // ViewerNumber is cleared on every item, so older pages never show a seen
                        // count.
                        foreach (ListMessageDetail item in response)
                        {
                            item.ViewerNumber = 0;
                            item.IsShowDelete = true;
                            // A "~" in the stored avatar path is removed and the site base address
                            // is put in front.
                            item.Avatar = "http://office.example/App/website/" + item.Avatar?.Replace("~", "");
                            item.IsGroup = true;
                            item.StrDate = item.CreateDate.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
                            if (item.senderID == IDCurrent)
                                item.IsIncoming = true;
                            else
                                item.IsIncoming = false;
                            // Text containing "☹" may be a reply. When CheckIsReply gives more
                            // than two parts, they are read as quoted sender, quoted text and the
                            // message itself.
                            if (item.MessageType == "0")
                            {
                                if (item.Message.IndexOf("☹") != -1)
                                {
                                    string[] temp = App._common.CheckIsReply(item.Message);
                                    if (temp != null && temp.Length > 2)
                                    {
                                        item.IsReply = true;
                                        item.FullNameReply = temp[0];
                                        item.TextReply = temp[1];
                                        item.Message = temp[2];
                                    }
                                }
                            }
                            else
                            if (item.MessageType == "1" || item.MessageType == "2")
                            {
                                // Images and videos are stored as server-relative paths, and the
                                // base address makes them loadable.
                                item.Message = "http://office.example/App/website/" + item.Message;
                            }
                            else
                            if (item.MessageType == "4")
                            {
                                item.Message = "http://office.example/App/website/" + item.Message;
                                // The file name is everything after the last slash:
                                // ".../docs/a.pdf" gives "a.pdf".
                                item.fileName = item.Message.Substring(item.Message.LastIndexOf("/") + 1);
                            }
                            // Each item is inserted at the front, so the response's last item ends
                            // up at the top. GetMessageOnServer builds its list the same way.
                            CurrencyList.Insert(0, item);
                        }
                        // Scrolls to index Count - _pageIndex - 1. With 50 items loaded and 50
                        // more inserted, Count is 100 and _pageIndex is 50, which gives index 49,
                        // the last of the newly inserted block, just above the old top.
                        GoBottom.Execute(CurrencyList[CurrencyList.Count - _pageIndex - 1]);
                        IsLoading = false;
                        IsHaveData = true;
                    }
                    else
                        IsHaveData = false;
                }
                IsLoading = false;
            }
            catch (Exception)
            {
                IsLoading = false;
            }
        }
        );
        /// <summary>
        /// Shows a copy of the member list that GetListUserInGroup or getDanhBa filled. Nothing
        /// opens while that list is still empty.
        /// </summary>
        public Command EventGoThanhVien => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                if (_listViewer_temp?.Count > 0)
                {
                    SLTitle = SoLuong;
                    ListViewer = new ObservableCollection<DanhBaObject>(this._listViewer_temp);
                    TitleModal = "Danh sách thành viên";
                    IsModalRight = false;
                }
                IsBusy = false;
            }
        });
        /// <summary>
        /// Leaves the group after a confirm dialog. The local history record is removed and the
        /// page closes only when the server reports success. Otherwise the user stays here with no
        /// message.
        /// </summary>
        public Command EventGoMoveGroup => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            IsModalRight = false;
            bool resultcheck = await App._common.Confirm("Thông báo", "Bạn muốn rời khỏi nhóm này?", "Đồng ý", "Hủy");
            if (resultcheck)
            {
                var checkReturn = await AppDashBoard.DataGetOnService.ChatsDb.MoveGroup(IDCurrent, donviID, Item.groupId);
                if (checkReturn)
                {
                    // The first history record with this group's ID is the one removed from Realm.
                    var checkgroup = _realm.All<TinNhanLichSu>().Where(x => x.groupId == Item.groupId).FirstOrDefault();
                    if (checkgroup != null)
                    {
                        _realm.Write(() =>
                        {
                            _realm.Remove(checkgroup);
                        });
                    }
                    await NavigationService.NavigateBackAsync();
                    App._common.Toast("Bạn đã rời khỏi nhóm", 4000, 3, "", "");
                }
            }
            IsBusy = false;
        });
        /// <summary>
        /// Opens group settings with a resultDanhSachNhom built from Item's group ID, name, code
        /// and FlagIDGroup.
        /// </summary>
        public Command EventGoSetting => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                NavigationParameters paras = new NavigationParameters();
                resultDanhSachNhom infoGroup = new resultDanhSachNhom();
                infoGroup.groupId = Item.groupId;
                infoGroup.groupName = Item.groupName;
                infoGroup.groupCode = Item.groupCode;
                infoGroup.ID = Item.FlagIDGroup;
                paras.Add("infoGroup", infoGroup);
                await NavigationService.NavigateToAsync<ChatSuaNhomViewModel>(paras);
                IsModalRight = false;
                IsBusy = false;
            }
        });
        public Command ClosedModal => new Command(() =>
        {
            IsModalRight = false;
        });
        /// <summary>
        /// Toggles the reply panel for the long-pressed message and hides the file controls.
        /// sendMessage or SendAgain later consume the reply and clear IsShowReply.
        /// </summary>
        public Command ReplyMessage => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = !IsShowReply;
            IsControlFile = false;
        });
        /// <summary>
        /// Forwards the long-pressed content: TextCopy as "myUrl" and its message type as "img".
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                NavigationParameters paras = new NavigationParameters();
                paras.Add("myUrl", TextCopy);
                paras.Add("img", messgeType);
                await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(paras);
                IsModalCopy = false;
                IsBusy = false;
            }
        });
        public Command GoBack => new Command(async () =>
        {
            await NavigationService.NavigateBackAsync();
        });
        /// <summary>
        /// Tapping a reply quote scrolls to the first message, from the top, whose text contains
        /// the quoted text, so the oldest match wins.
        /// </summary>
        public Command TappedViewCell_reply => new Command<ListMessageDetail>((row) =>
       {
           foreach (ListMessageDetail item in CurrencyList)
           {
               if (item.Message.IndexOf(row.TextReply) != -1)
               {
                   GoBottom?.Execute(item);
                   return;
               }
           }
       });
        /// <summary>
        /// Acts on a tapped bubble by type: "0" opens the first link CheckURL finds, "1" and "2"
        /// open the media viewer, and "4" downloads or opens the file.
        /// </summary>
        public Command TappedViewCell => new Command<ListMessageDetail>(async (row) =>
        {
            if (row.MessageType == "0")
            {
                string checkURL = App._common.checkURL(row.Message);
                if (!string.IsNullOrEmpty(checkURL))
                {
                    Device.OpenUri(new Uri(checkURL, UriKind.Absolute));
                }
            }
            else
            if (row.MessageType == "1")
            {
                // The media viewer takes a list of addresses and a start position, here a single
                // item at position 0.
                NavigationParameters paras = new NavigationParameters();
                List<string> listUrl = new List<string>();
                listUrl.Add(row.Message);
                paras.Add("ImgURL", listUrl);
                paras.Add("Pos", 0);
                await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(paras);
            }
            else
            if (row.MessageType == "2")
            {
                NavigationParameters paras = new NavigationParameters();
                List<string> listUrl = new List<string>();
                listUrl.Add(row.Message);
                paras.Add("ImgURL", listUrl);
                paras.Add("Pos", 0);
                await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(paras);
            }
            else
            if (row.MessageType == "4")
            {
                // A file bubble still holding a local path, before upload finishes, has no base
                // address and is ignored.
                if (row.Message.IndexOf("http://office.example/App/website/") == -1) return;
                // The row's own flags track download state, so a second tap after a finished
                // download opens the file instead.
                if (!row.IsDownloaded)
                {
                    IDownloadFile currentFileDownload = CrossFileManager.Current.CreateFileDownload(row.Message);
                    // The callback updates the row as the status changes. A finished download
                    // keeps the download object so its destination path can be opened later.
                    currentFileDownload.FileDownloadCallback += (filedata, obj) =>
                    {
                        var data = filedata as IDownloadFile;

                        switch (obj.StatusCode)
                        {
                            case FileStatus.Started:
                                row.IsDownloading = true;
                                break;
                            case FileStatus.Failed:
                                App._common.Toast("Tải file không thành công", 3000, 3, "style", "background");
                                break;
                            case FileStatus.Downloaded:
                                row.IsDownloaded = true;
                                row.IsDownloading = false;
                                row.FileDownload = data;
                                break;
                            case FileStatus.Unzipping:
                                break;
                            case FileStatus.Unknown:
                                break;
                            case FileStatus.DownloadFailed:
                                break;
                            case FileStatus.Deleted:
                                row.IsDownloading = false;
                                row.FileDownload = null;
                                break;
                            default:
                                break;
                        }
                    };
                    // Progress percentage is cut to an int for the row's progress display.
                    currentFileDownload.FileDownloadProgress += (filedata, obj) =>
                    {
                        row.ProccessCurrent = (int)obj.Percentage;
                    };
                    CrossFileManager.Current.StartDownloadFile(currentFileDownload);
                }
                else
                {
                    // Opens the downloaded file in the document viewer on the main thread, using
                    // the stored destination path.
                    row.IsDownloaded = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var getFile = row?.FileDownload?.DestinationPathName;
                        App._dependency.DocumentViewer()?.ShowDocumentFile(getFile);
                    });
                }
            }
        });
        /// <summary>
        /// Resends a message whose sended flag marks it as failed. It builds the same push payload
        /// as sendMessage but takes the text from item.Message.
        /// </summary>
        public ICommand SendAgain => new Command<ListMessageDetail>(async (item) =>
        {
            try
            {
                // An empty title from GetTitleByImgFlag falls back to the message text itself.
                string title = App._common.GetTitleByImgFlag(item.MessageType);
                title = title == "" ? item.Message : title;
                ClassFirebase classFirebase = new ClassFirebase();
                classFirebase.notification = new objNotifis();
                classFirebase.data = new objdata();
                if (item.MessageType == "0")
                {
                    // Reply wrapping uses the reply panel as it is now, not as it was at the first
                    // attempt, and it writes the wrapped text back into item.Message.
                    if (IsShowReply)
                    {
                        item.Message = FullName_Reply + "☹" + TextCopy + "☹" + item.Message;
                        IsShowReply = false;
                        classFirebase.data.isReplay = "1";
                    }
                }
                classFirebase.notification.body = title;
                classFirebase.notification.title = fullNameCurrent;
                classFirebase.notification.sound = "default";
                classFirebase.data.text = item.Message;
                classFirebase.data.imgFlag = item.MessageType;
                classFirebase.data.userID = IDCurrent.ToString();
                classFirebase.data.fullName = fullNameCurrent;
                classFirebase.data.avatar = urlAvatarCurrent;
                classFirebase.data.groupId = Item.groupId.ToString();
                // This payload and the Realm record below use group code "2" and the same group
                // name as sendMessage.
                classFirebase.data.groupCode = "2";
                classFirebase.data.groupName = !string.IsNullOrEmpty(Item.FullName) ? Item.FullName : "Trao đổi nhóm";
                classFirebase.data.logout = "No";
                classFirebase.data.flagGroup = "0";
                classFirebase.data.receiver_sender = "";
                // A group ID of 0 cannot be sent, so the bubble stays failed.
                if (Item.groupId != 0)
                {
                    // A failed image or video still holds its local path: it is uploaded (a video
                    // compressed first) as Image_Up and Video_Up do.
                    var content = item.Message;
                    if (item.MessageType == "1" || item.MessageType == "2")
                    {
                        content = await fileServices.UploadChatMedia(item.Message, item.MessageType);
                        // A failed upload leaves the bubble failed and sends nothing.
                        if (string.IsNullOrEmpty(content))
                        {
                            item.sended = true;
                            return;
                        }
                        // The push text gets the full address, while the server insert below gets
                        // the relative path in content.
                        classFirebase.data.text = "http://office.example/App/website/" + content;
                    }
                    ResultInsertMessage response = await ChatsDb.InsertMessageInGroup(IDCurrent, donviID, IDCurrent, listIdString, content, item.MessageType,
                                   Item.groupId, Item.groupCode, classFirebase);
                    if (response != null)
                    {
                        // Success clears the failure flag and stores the server ID, which enables
                        // delete for this bubble.
                        item.sended = false;
                        item.MessageID = response.MessageID;
                        item.IsShowDelete = true;
                        // The history record differs from the one in sendMessage: its avatar comes
                        // from Item.Avatar, it has no FlagIDGroup or NotExist, and Metatitles is
                        // built from FullName.
                        TinNhanLichSu realm = new TinNhanLichSu()
                        {
                            message = title,
                            imgFlag = Convert.ToInt32(item.MessageType),
                            senderid = IDCurrent,
                            receiverid = Item.senderid.ToString(),
                            Avatar = Item.Avatar,
                            FullName = Item.FullName,
                            groupId = Item.groupId,
                            createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            groupCode = "2",
                            groupName = string.IsNullOrEmpty(Item.groupName) ? Item.FullName : Item.groupName,
                            messageid = response.MessageID,
                            Metatitles = !string.IsNullOrEmpty(Item.FullName) ? App._common.RemoveUnicode(Item.FullName) : "",
                        };
                        // Add with update set to true adds the record, or replaces an existing one
                        // with the same primary key.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                _realm.Add(realm, true);
                            });
                        });
                    }
                    else
                        item.sended = true;
                }
                else
                {
                    item.sended = true;
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }
        });
        /// <summary>
        /// Long press stores the message's sender, text, ID and type for later commands and chooses
        /// the menu entries. For the user's own messages IsOption is set. For any user, copy (and
        /// reply, for others' messages) is offered only for text, not for types "1", "2" or "4".
        /// </summary>
        public ICommand TappedLongViewCell => new Command<ListMessageDetail>((item) =>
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
                        IsOption_Replay = IsOption_Coppy = false;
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
        /// <summary>
        /// Shows who has seen a message by resolving the row's comma-separated viewer IDs.
        /// </summary>
        public Command ViewerMessage => new Command<ListMessageDetail>((row) =>
        {
            OpenViewer(row.Viewer);
        });

        /// <summary>
        /// The subscriptions made here keep this instance reachable through MessagingCenter and
        /// App._client until Destroy removes them.
        /// </summary>
        public ChatNhomCaNhanViewModel(INavigationService navigationService, IFileServices _fileServices) : base(navigationService)
        {
            fileServices = _fileServices;
            CurrencyList = new ObservableCollection<ListMessageDetail>();
            RegisterMessageCenter();
            InitHub();
        }
        /// <summary>
        /// Acts only when an "infoGroup" parameter is present. Item is replaced and paging reset,
        /// the cache load starts without being awaited, and member data loads on a worker thread.
        /// Group ID -1 skips checkGroupInfo, and getDanhBa then builds the members from contacts.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("infoGroup"))
            {
                Item = (LichSuModel)parameters["infoGroup"];
                Title = Item?.FullName;
                _pageIndex = 0;
                CallCacheAsync();
                Task.Run(() =>
                {
                    if (Item.groupId != -1)
                    {
                        checkGroupInfo();
                    }
                    getDanhBa();
                });
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Shows cached messages first, then syncs with the server on the main thread without
        /// scrolling. On a cache miss, which Akavache reports as KeyNotFoundException, it syncs
        /// right away and scrolls to the end.
        /// </summary>
        async void CallCacheAsync()
        {
            IsLoadingInit = true;
            try
            {
                var store = BlobCache.LocalMachine;
                // Cache key is the user ID and the group ID, so user 10 in group 5 gives
                // "10_5_Chat". DongBo writes under the same key, so the two must stay in step.
                var value = await store.GetObject<ObservableCollection<ListMessageDetail>>($"{App._appSetting.UserID}_{Item.groupId}_Chat");
                CurrencyList = value;
                if (CurrencyList?.Count > 0)
                {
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
        /// Replaces the list with the server's newest page and writes it back to the cache. A null
        /// result, from no messages or an error, leaves both the list and the cache as they were.
        /// </summary>
        async void DongBo(bool scroll = false)
        {
            var currency = await GetMessageOnServer();
            if (currency != null)
            {
                CurrencyList = currency;
                if (scroll)
                {
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                }
                // Runs after the list is replaced, so the read marking looks at the newest server
                // message.
                UpdateMessageUnRead();
                var store = BlobCache.LocalMachine;
                await store.InsertObject($"{App._appSetting.UserID}_{Item.groupId}_Chat", currency);
            }
        }
        /// <summary>
        /// Fetches the newest page (offset 0) and returns a new collection, oldest first. It
        /// returns null when the server has nothing or the call fails, and sets IsHaveData to
        /// match.
        /// </summary>
        public async Task<ObservableCollection<ListMessageDetail>> GetMessageOnServer()
        {
            try
            {
                ObservableCollection<ListMessageDetail> data = new ObservableCollection<ListMessageDetail>();
                List<ListMessageDetail> response = await ChatsDb.GetListMessageByUserID(IDCurrent, donviID, 0, Item.groupId, Item?.groupCode, 0);
                if (response?.Count > 0)
                {
                    for (int i = 0; i < response.Count; i++)
                    {
                        // Only the response's first item keeps its ViewerNumber and is marked seen
                        // when it is above 0. Because of the front inserts it ends up last: with 3
                        // items, item 0 lands at index 2.
                        if (i > 0)
                            response[i].ViewerNumber = 0;
                        else
                        if (response[i].ViewerNumber > 0)
                        {
                            response[i].IsSeem = true;
                        }
                        response[i].Avatar = "http://office.example/App/website/" + response[i].Avatar?.Replace("~", "");
                        response[i].IsGroup = true;
                        response[i].IsShowDelete = true;
                        response[i].StrDate = response[i].CreateDate.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
                        if (response[i].senderID == IDCurrent)
                            response[i].IsIncoming = true;
                        else
                            response[i].IsIncoming = false;
                        if (response[i].MessageType == "0")
                        {
                            if (response[i].Message.IndexOf("☹") != -1)
                            {
                                string[] temp = App._common.CheckIsReply(response[i].Message);
                                if (temp != null && temp.Length > 2)
                                {
                                    response[i].IsReply = true;
                                    response[i].FullNameReply = temp[0];
                                    response[i].TextReply = temp[1];
                                    response[i].Message = temp[2];
                                }
                            }
                        }
                        else
                        if (response[i].MessageType == "1" || response[i].MessageType == "2")
                        {
                            response[i].Message = "http://office.example/App/website/" + response[i].Message;
                        }
                        else
                        if (response[i].MessageType == "4")
                        {
                            response[i].Message = "http://office.example/App/website/" + response[i].Message;
                            response[i].fileName = response[i].Message.Substring(response[i].Message.LastIndexOf("/") + 1);
                        }
                        // The front insert reverses the response order into display order.
                        data.Insert(0, response[i]);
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
            catch (Exception e)
            {
                Debugger.Break();
                return null;
            }
        }
        void InitHub()
        {
            App._client.OnReLoadData += _client_OnReLoadData;
        }

        /// <summary>
        /// Read receipt for a group. Only this group's newest message is updated, and each user is
        /// appended once as "id,": Viewer "7," and user 9 give "7,9," with the count raised by one,
        /// while a second receipt from 7 changes nothing.
        /// </summary>
        private void _client_OnReLoadData(string text, long groupId, long userId)
        {
            if (groupId == Item.groupId)
            {
                var lastMessage = CurrencyList?.LastOrDefault();
                if (lastMessage == null)
                    return;
                var userSender = userId + ",";
                var viewer = lastMessage.Viewer;
                if (!string.IsNullOrEmpty(viewer))
                {
                    if (!viewer.Contains(userSender))
                    {
                        lastMessage.IsSeem = true;
                        lastMessage.Viewer += userSender;
                        lastMessage.ViewerNumber += 1;
                    }
                }
                else
                {
                    lastMessage.IsSeem = true;
                    lastMessage.Viewer = userSender;
                    lastMessage.ViewerNumber = 1;
                }
            }
        }
        /// <summary>
        /// Stores the member count and ID list used by sends and decides IsEdit. It runs from a
        /// worker thread started in OnNavigationAsync.
        /// </summary>
        private async void checkGroupInfo()
        {
            resultGroupInfo response = await ChatsDb.GetInfoGroup(IDCurrent, donviID, Item.groupId);
            if (response != null)
            {
                SoLuong = response.SoLuong;
                listIdString = response.ListUserID;
                if (Item.FlagIDGroup > 0)
                {
                    IsEdit = true;
                }
                else if (response.ThongBao != 0 && response.ThongBao == IDCurrent)
                {
                    IsEdit = true;
                }
            }
        }
        #region GetData
        /// <summary>
        /// Handles pushed messages for the open chat. Messages for another group are ignored by
        /// comparing the group ID as a string.
        /// </summary>
        private void RegisterMessageCenter()
        {
            MessagingCenter.Subscribe<objdata>(this, "sendMessage_Room", (listItem) =>
            {
                // Handled whether or not IsBusy is set, since IsBusy belongs to the user's own
                // actions.
                {
                    if (Item.groupId.ToString() != listItem.groupId)
                    {
                        return;
                    }
                    string fileName = "";
                    // For a file the name is the text after the last slash. For a video a
                    // thumbnail is generated from the address first.
                    if (listItem.imgFlag == "4")
                    {
                        fileName = listItem.text.Substring(listItem.text.LastIndexOf("/") + 1);
                    }
                    else
                    if (listItem.imgFlag == "2")
                    {
                        DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(listItem.text, 1);
                    }
                    bool isReply = false;
                    string fullnameReply = "", textReply = "";
                    // The same "☹" reply split as on load. listItem.text is replaced by the
                    // message part.
                    if (listItem.text.IndexOf("☹") != -1)
                    {
                        string[] temp = App._common.CheckIsReply(listItem.text);
                        if (temp != null && temp.Length > 2)
                        {
                            isReply = true;
                            fullnameReply = temp[0];
                            textReply = temp[1];
                            listItem.text = temp[2];
                        }
                    }
                    // IsIncoming false marks another user's message here. The bubble gets no
                    // MessageID or senderID.
                    var ListMessageDetail = new ListMessageDetail()
                    {
                        Message = listItem.text,
                        CreateDate = DateTime.Now,
                        Avatar = listItem.avatar,
                        MessageType = listItem.imgFlag,
                        StrDate = DateTime.Now.ToString("HH:mm dd/MM", System.Globalization.CultureInfo.InvariantCulture),
                        FullName = listItem.fullName,
                        fileName = fileName,
                        IsIncoming = false,
                        IsReply = isReply,
                        FullNameReply = fullnameReply,
                        TextReply = textReply,
                        IsGroup = true
                    };
                    if (CurrencyList == null)
                        CurrencyList = new ObservableCollection<ListMessageDetail>();
                    CurrencyList.Add(ListMessageDetail);
                    // current is the bubble just added. It is flagged as received and scrolled to.
                    var current = CurrencyList[CurrencyList.Count() - 1];
                    current.FlagReceiMessage = true;
                    GoBottom?.Execute(current);
                    // The chat is open, so the new message is marked read at once.
                    UpdateMessageUnRead();
                }
            });
        }
        /// <summary>
        /// Loads cached contacts under the user name key. For group -1 the contacts plus the
        /// current user form the member list. Otherwise, and also when the cache read throws, the
        /// server's member list is fetched.
        /// </summary>
        public async void getDanhBa()
        {
            try
            {
                var store = BlobCache.LocalMachine;
                var value = await store.GetObject<ObservableCollection<DanhBaObject>>(App._appSetting.UserName + "_DanhBa");
                DanhBas = value;
                if (Item.groupId == -1)
                {
                    // The current user is not in the contact list, so 12 contacts give SoLuong 13.
                    SoLuong = DanhBas.Count() + 1;
                    _listViewer_temp = DanhBas;
                }
                else
                    GetListUserInGroup();
            }
            catch (Exception e)
            {
                Debugger.Break();
                GetListUserInGroup();
            }
        }
        /// <summary>
        /// Posts one message. Callers use imgFlag "0" text, "1" image, "2" video and "4" file, and
        /// tbody holds the text or the server-relative path. row is the bubble that was already
        /// shown, which gets the server ID or the failure flag.
        /// </summary>
        public async void sendMessage(string imgFlag, string tbody, ListMessageDetail row)
        {
            try
            {
                // The title is read while TextMessage still holds the typed text, and for text
                // messages an empty title falls back to it.
                string title = App._common.GetTitleByImgFlag(imgFlag);
                title = title == "" ? TextMessage : title;
                ClassFirebase classFirebase = new ClassFirebase();
                classFirebase.notification = new objNotifis();
                classFirebase.data = new objdata();
                if (imgFlag == "0")
                {
                    if (IsShowReply)
                    {
                        // A reply is sent as sender, quoted text and message joined by "☹", for
                        // example "Name☹quoted☹answer". It is taken apart on load by CheckIsReply.
                        tbody = FullName_Reply + "☹" + TextCopy + "☹" + TextMessage;
                        IsShowReply = false;
                        classFirebase.data.isReplay = "1";
                    }
                }
                classFirebase.notification.body = title;
                classFirebase.notification.title = fullNameCurrent;
                classFirebase.notification.sound = "default";
                // Media paths in the push payload get the site base address. Text goes as it is.
                classFirebase.data.text = imgFlag != "0" ? "http://office.example/App/website/" + tbody : tbody;
                classFirebase.data.imgFlag = imgFlag;
                classFirebase.data.userID = IDCurrent.ToString();
                classFirebase.data.fullName = fullNameCurrent;
                classFirebase.data.avatar = urlAvatarCurrent;
                classFirebase.data.groupId = Item.groupId.ToString();
                classFirebase.data.groupCode = "2";
                classFirebase.data.groupName = !string.IsNullOrEmpty(Item.FullName) ? Item.FullName : "Trao đổi nhóm";
                classFirebase.data.logout = "No";
                classFirebase.data.flagGroup = "0";
                // The input box is cleared only after the title and body have been built from it.
                if (imgFlag == "0")
                    TextMessage = "";
                // A group ID of 0 cannot be sent, so the bubble is marked failed for SendAgain.
                if (Item.groupId != 0)
                {
                    // The recipients come from listIdString, which stays empty until
                    // checkGroupInfo has finished.
                    ResultInsertMessage response = await ChatsDb.InsertMessageInGroup(IDCurrent, donviID, IDCurrent, listIdString, tbody, imgFlag, Item.groupId, Item.groupCode, classFirebase);
                    if (response != null)
                    {
                        // The server ID on the bubble is what FnDeleteMessage later matches.
                        row.MessageID = response.MessageID;
                        row.IsShowDelete = true;
                        // The history record stores the title rather than the full body, and it is
                        // added or replaced by primary key.
                        TinNhanLichSu objectNew = new TinNhanLichSu()
                        {
                            message = title,
                            imgFlag = Convert.ToInt32(imgFlag),
                            senderid = IDCurrent,
                            receiverid = Item.senderid.ToString(),
                            Avatar = App._common.GetIconGroup(Item.groupCode, Item.groupId),
                            FullName = Item.FullName,
                            groupId = Item.groupId,
                            createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            groupCode = "2",
                            groupName = string.IsNullOrEmpty(Item.groupName) ? Item.FullName : Item.groupName,
                            FlagIDGroup = Item.FlagIDGroup,
                            NotExist = 1,
                            messageid = response.MessageID,
                            Metatitles = !string.IsNullOrEmpty(Item.groupName) ? App._common.RemoveUnicode(Item.groupName) : ""
                        };
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                _realm.Add(objectNew, true);
                            });
                        });
                    }
                    else
                        row.sended = true;
                }
                else
                {
                    row.sended = true;
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Picks any file, checks its size, shows a bubble with the local path, uploads the bytes,
        /// and sends the returned path as type "4".
        /// </summary>
        private async void sendFile()
        {
            try
            {
                FileData fileData = await CrossFilePicker.Current.PickFile();
                if (fileData == null)
                {
                    IsBusy = false; // user canceled file picking 
                    return;
                }
                // A file with no data is dropped without a bubble or message.
                if (fileData.DataArray != null && fileData.DataArray.Length > 0)
                {
                    if (App._common.CheckFileSize(fileData.DataArray))
                    {
                        DateTime now = DateTime.Now;
                        // The bubble is added before the upload, so the user sees it while the
                        // upload runs.
                        CurrencyList.Add(new ListMessageDetail() { Message = fileData.FilePath, CreateDate = now, Avatar = urlAvatarCurrent, StrDate = now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture), IsIncoming = true, MessageType = "4", fileName = fileData.FileName, IsGroup = true });
                        var row = CurrencyList.LastOrDefault();
                        GoBottom?.Execute(row);
                        string request = await fileServices.UploadFileByte(fileData.FileName, fileData.DataArray);
                        if (!string.IsNullOrEmpty(request))
                        {
                            // The first and last characters of the upload response are removed, so
                            // a quoted response "x/a.pdf" gives x/a.pdf.
                            string responseURL = request.Substring(1, request.Length - 2);
                            // The bubble gets the full address, which makes it downloadable in
                            // TappedViewCell.
                            row.Message = "http://office.example/App/website/" + responseURL;
                            sendMessage("4", responseURL, row);
                        }
                        else
                        {
                            row.sended = true;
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
                Console.WriteLine("Exception choosing file: " + ex.ToString());
                IsBusy = false;
            }
        }
        /// <summary>
        /// Shows a video bubble with the local path, then compresses and uploads it in the
        /// background. The result is written to this row even if other bubbles were added
        /// meanwhile.
        /// </summary>
        async Task Video_Up(string path)
        {
            try
            {
                // Each video gets a new target path for the compressed copy, and that copy is what
                // gets uploaded.
                var _folderNew = CreateDirectoryHelper.CreateNewVideoPath();
                CurrencyList.Add(new ListMessageDetail() { Message = path, CreateDate = DateTime.Now, Avatar = urlAvatarCurrent, StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture), IsIncoming = true, MessageType = "2", IsGroup = true });
                var row = CurrencyList.LastOrDefault();
                GoBottom?.Execute(row);
                // Compression and upload run in the background without awaiting, so the command
                // returns at once. The result goes to this video's bubble, even if others were
                // added meanwhile.
                _ = Task.Run(async () =>
                {
                    if (await DependencyService.Get<IMobileFeature>().CompressVideo(path, _folderNew))
                    {
                        string request = await fileServices.UploadFile(_folderNew, "ChatVideo_", true);
                        if (!string.IsNullOrEmpty(request))
                        {
                            // Same quote trim as sendFile: the first and last characters of the
                            // response are dropped.
                            string responseURL = request.Substring(1, request.Length - 2);
                            sendMessage("2", responseURL, row);
                        }
                        else
                        {
                            row.sended = true;
                        }
                    }
                    else
                    {
                        row.sended = true;
                    }
                });
            }
            catch (Exception e)
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Shows an image bubble with the local path, waits for the upload, and sends the returned
        /// path with every "~" removed. An empty response marks the bubble failed.
        /// </summary>
        async Task Image_Up(string path)
        {
            try
            {
                CurrencyList.Add(new ListMessageDetail() { Message = path, CreateDate = DateTime.Now, Avatar = urlAvatarCurrent, StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture), IsIncoming = true, MessageType = "1", IsGroup = true });
                var row = CurrencyList.LastOrDefault();
                GoBottom?.Execute(row);
                string request = await fileServices.UploadFile(path, "ChatImg_", false);
                if (!string.IsNullOrEmpty(request))
                {
                    string responseURL = request.Replace("~", "");
                    sendMessage("1", responseURL, row);
                }
                else
                {
                    row.sended = true;
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Marks the group read on the server. When the newest message is from someone else and the
        /// hub is connected, it sends a "CHAT" read notice, and it sets the unread count of the
        /// local history record to 0.
        /// </summary>
        async void UpdateMessageUnRead()
        {
            try
            {
                var checkLast = CurrencyList?.LastOrDefault();
                if (checkLast != null)
                {
                    long? userSended = checkLast.senderID;
                    await ChatsDb.UpdateMessageUnRead(IDCurrent, donviID, Item.groupId);
                    // No read notice is sent when the newest message is the user's own.
                    if (userSended != IDCurrent)
                    {
                        if (App._client.IsConnectedOrConnecting)
                        {
                            DataRealtime realtime = new DataRealtime()
                            {
                                loai = "CHAT",
                                Id = 0,
                                groupId = Item.groupId,
                                list = "",
                                userId = IDCurrent,
                                donviId = 0
                            };
                            App._client.RealTimeToServer(realtime);
                        }
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The Realm query and write run on the main thread, the same thread as the
                        // other writes in this class.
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
            catch (Exception ex)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Deletes the last long-pressed message after confirmation. A non-empty server reply marks
        /// the first bubble with that ID as deleted; the bubble stays in the list.
        /// </summary>
        async void FnDeleteMessage()
        {
            try
            {
                IsModalCopy = false;
                var confirm = await App._common.Confirm("Cảnh báo", "Tin nhắn này sẽ bị xóa vĩnh viễn khỏi cuộc trò chuyện. Bạn có muốn xóa?", "Đồng ý", "Hủy");
                if (confirm)
                {
                    var check = await ChatsDb.DeleteMessage(Item.groupId, messageID, donviID, IDCurrent);
                    if (!string.IsNullOrEmpty(check))
                    {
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
            catch (Exception ex)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Builds the "seen by" list from a viewer string like "3,5,", where the trailing empty
        /// part is skipped. Each ID is matched against cached contacts, so an ID missing from them
        /// is left out.
        /// </summary>
        void OpenViewer(string text)
        {
            IsLoadingInit = true;
            ListViewer = new ObservableCollection<DanhBaObject>();
            if (!string.IsNullOrEmpty(text))
            {
                string[] split = text.Split(',');
                if (DanhBas?.Count > 0)
                {
                    foreach (string item in split)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            long id = long.Parse(item);
                            foreach (DanhBaObject bb in DanhBas)
                            {
                                if (bb.UserId == id)
                                {
                                    ListViewer.Add(bb);
                                }
                            }
                        }
                    }
                }
                // The current user is added at the end unless their own ID appears as "id," in the
                // viewer string. An empty string adds no one.
                if (!text.Contains(IDCurrent.ToString() + ","))
                {
                    ListViewer.Add(new DanhBaObject()
                    {
                        FullName = fullNameCurrent,
                        UrlImage = urlAvatarCurrent
                    });
                }
            }
            TitleModal = "Thành viên đã xem";
            SLTitle = ListViewer.Count;
            IsLoadingInit = false;
        }
        /// <summary>
        /// Loads the member list for a real group and prepares each entry for display. The creator
        /// is flagged where Id equals idFlag, the department text becomes "position - department",
        /// and the avatar path gets the site base address.
        /// </summary>
        async void GetListUserInGroup()
        {
            try
            {
                if (Item.groupId != -1)
                {
                    List<DanhBaObject> response = await ChatsDb.GetListUserByGroupId_ListUser(IDCurrent, donviID, Item.groupId);
                    if (response?.Count > 0)
                    {
                        foreach (DanhBaObject item in response)
                        {
                            if (item.Id == item.idFlag)
                            {
                                item.isCreate = true;
                            }
                            item.TenPhongBan = item.TenChucVu + " - " + item.TenPhongBan;
                            item.UrlImage = "http://office.example/App/website/" + item.Avatar?.Replace("~", "");
                        }
                    }
                    _listViewer_temp = new ObservableCollection<DanhBaObject>(response);
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }
        #endregion
        /// <summary>
        /// Removes both subscriptions made in the constructor before the base cleanup runs.
        /// </summary>
        public override void Destroy()
        {
            MessagingCenter.Unsubscribe<objdata>(this, "sendMessage_Room");
            App._client.OnReLoadData -= _client_OnReLoadData;
            base.Destroy();
        }
    }
}
