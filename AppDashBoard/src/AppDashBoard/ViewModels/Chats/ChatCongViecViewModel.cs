/*
 * Runs a group chat screen. On navigation it first shows the message list cached with Akavache
 * under a key built from the user and the group, then replaces it with the newest page from the
 * server and writes that page back to the cache. Text, image, video and file messages are added to
 * CurrencyList at once as the current user's entries. They are then uploaded and inserted through
 * ChatsDb, which sets the entry's server MessageID or its failed flag (sended), and the
 * conversation row in the per-user Realm file is upserted. Incoming messages come through the
 * MessagingCenter subscription and read receipts through App._client.OnReLoadData; the constructor
 * hooks both and Destroy removes them. GetDetails loads the record linked to the group code into
 * one detail panel, and checkGroupInfo fills listIdString, the comma-terminated member ID string
 * that the send paths pass to the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using System.Reactive.Linq;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.ChiTieu;
using AppDashBoard.Models.DatDai;
using AppDashBoard.Models.Main;
using AppDashBoard.Models.MapRealtime;
using AppDashBoard.Models.Media;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.Services.Files;
using AppDashBoard.ViewModels.Modal;
using NugetNavigation;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using Realms;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace AppDashBoard.ViewModels.Chats
{
    /// <summary>
    /// View model for a work-group chat screen: loads cached history, then refreshes it from the
    /// server, shows the linked case details by group code, and sends text, image, video and file
    /// messages.
    /// </summary>
    public class ChatCongViecViewModel : ViewModelBase
    {
        /// <summary>
        /// Upload service used by Image_Up and Video_Up (UploadFile), sendFile (UploadFileByte) and
        /// SendAgain (UploadChatMedia). Each returns a server path, or an empty result that the
        /// callers treat as a failed send.
        /// </summary>
        private readonly IFileServices fileServices;
        /// <summary>
        /// Panel switches for the linked record. GetDetails turns on exactly one of them, chosen by
        /// Item.groupCode, before it awaits the data; none is turned off again while the page
        /// lives.
        /// </summary>
        private bool _isModalRight, _isModalCopy, _isChiTietCD, _isChiTietHS, _isChiTietVP, _isChiTietKNTC, _isChiTietPAHS, _isChiTietDatDai, _isNhiemVu, _isChiTieu, _isChiTietGV, _isChiTietQLXD;
        /// <summary>
        /// _isLoadingDetail starts true and stays true until a detail result arrives. When a lookup
        /// returns null the loading state therefore remains on screen. _isControlFile starts true
        /// and is set false only while the reply preview is open, via ReplyMessage.
        /// </summary>
        private bool _isOption, _isEdit = true, _isLoadingDetail = true, _isShowReply, _isControlFile = true;
        /// <summary>
        /// _soluong is the member count. checkGroupInfo and GetListUserInGroup overwrite it, and
        /// sendMessage adds one when the current user is not yet in listIdString. _slTitle is the
        /// number shown in the right-hand modal, which holds either the member list or the "seen
        /// by" list.
        /// </summary>
        private int _soluong, _slTitle;
        /// <summary>
        /// Contacts read from Akavache by getDanhBa. It stays null when nothing is cached, and
        /// OpenViewer then lists no one from the contacts, only possibly the current user.
        /// </summary>
        private List<DanhBaObject> DanhBas;
        /// <summary>
        /// Starts as an empty model and is replaced by the "infoGroup" navigation parameter. Most
        /// calls in this class read groupId, groupCode and FlagIDGroup from it.
        /// </summary>
        private LichSuModel Item = new LichSuModel();
        /// <summary>
        /// The cache load and the server sync replace the whole collection, so code that holds an
        /// older reference keeps the old list. Handlers here always read it again through
        /// CurrencyList.
        /// </summary>
        private ObservableCollection<ListMessageDetail> _currencyList;
        private ChiTietTinNongModel _chitietTN;
        private ThongKeChiDao_List _chitietCD;
        private DanhSachHoSo _chitietHS;
        private ViPhamDetail _ChiTietVP;
        private ThongKeKNTC _chiTietKNTC;
        private ListNhiemVu _nhiemVu_ChiTieu;
        private ListChiTieu _listChiTieu;
        private ViPhamDetail _chiTietPAHS;
        private ThongKeKNTC_Detail _kNTC_Detail;
        private App_ThongKe_GiaoViecByUserID_Result _chiTietGV;
        private PhanAnhVPXD_ChiTiet_Result _chiTietQLXD;
        /// <summary>
        /// Used only by GetDetails for group code "20".
        /// </summary>
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;
        /// <summary>
        /// Created once in the constructor and used by GetDetails for group code "13".
        /// </summary>
        private QuanLyVanBanDb quanLyVanBanDb;
        /// <summary>
        /// Bound to the input box. SendMessageLast clears it only for text messages, after
        /// sendMessage has already read it for the notification title.
        /// </summary>
        private string _textMessage = "";
        /// <summary>
        /// Member IDs as "id," entries, for example "5,8,12,". sendMessage looks for the current
        /// user's entry in it, and every insert call passes it to the server. It is empty until
        /// checkGroupInfo or CheckUserInGroup returns.
        /// </summary>
        private string listIdString = "";
        /// <summary>
        /// Current user, unit, name and avatar are read once when the view model is built; changes
        /// to the app settings after that are not picked up.
        /// </summary>
        private int IDCurrent = App._appSetting.UserID;
        private long donviID = App._appSetting.DonViID;
        private string fullNameCurrent = App._appSetting.FullName;
        private string urlAvatarCurrent = App._appSetting.URLAvatar;
        /// <summary>
        /// One local Realm file per user name, so conversation-list rows written here belong only
        /// to the signed-in account.
        /// </summary>
        private Realm _realm = Realm.GetInstance($"{App._appSetting.UserName}.db");
        /// <summary>
        /// _listViewer_temp holds the full member list from GetListUserInGroup. ListViewer is what
        /// the modal shows: a copy of that list (EventGoThanhVien) or the readers of one message
        /// (OpenViewer).
        /// </summary>
        private ObservableCollection<DanhBaObject> _listViewer_temp, _listViewer;
        private Chilrden_Detail _chitiet_DatDai;
        /// <summary>
        /// The bindable properties below each hold one screen flag, count or detail record and
        /// write it through SetProperty; commands and loaders in this class set them.
        /// </summary>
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
        /// Together with IsOption (delete) and IsOption_Replay, these decide which actions the
        /// long-press sheet offers; TappedLongViewCell sets all three from the sender and the
        /// message type.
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
        /// <summary>
        /// Member count shown in the header. EventGoThanhVien copies it into SLTitle when the
        /// member modal opens.
        /// </summary>
        public int SoLuong
        {
            get => _soluong;
            set => SetProperty(ref _soluong, value);
        }
        public int SLTitle
        {
            get => _slTitle;
            set => SetProperty(ref _slTitle, value);
        }
        public bool IsLoadingDetail
        {
            get => _isLoadingDetail;
            set => SetProperty(ref _isLoadingDetail, value);
        }
        public bool IsEdit
        {
            get => _isEdit;
            set => SetProperty(ref _isEdit, value);
        }
        public bool IsChiTietPAHS
        {
            get => _isChiTietPAHS;
            set => SetProperty(ref _isChiTietPAHS, value);
        }
        public bool IsChiTietHS
        {
            get => _isChiTietHS;
            set => SetProperty(ref _isChiTietHS, value);
        }
        public bool IsChiTietCD
        {
            get => _isChiTietCD;
            set => SetProperty(ref _isChiTietCD, value);
        }
        public bool IsChiTietVP
        {
            get => _isChiTietVP;
            set => SetProperty(ref _isChiTietVP, value);
        }
        public bool IsChiTietKNTC
        {
            get => _isChiTietKNTC;
            set => SetProperty(ref _isChiTietKNTC, value);
        }
        public bool IsChiTietDatDai
        {
            get => _isChiTietDatDai;
            set => SetProperty(ref _isChiTietDatDai, value);
        }
        public bool IsNhiemVu
        {
            get => _isNhiemVu;
            set => SetProperty(ref _isNhiemVu, value);
        }
        public bool IsChiTieu
        {
            get => _isChiTieu;
            set => SetProperty(ref _isChiTieu, value);
        }
        public bool IsChiTietGV
        {
            get => _isChiTietGV;
            set => SetProperty(ref _isChiTietGV, value);
        }
        public bool IsChiTietQLXD
        {
            get => _isChiTietQLXD;
            set => SetProperty(ref _isChiTietQLXD, value);
        }
        public bool IsModalRight
        {
            get => _isModalRight;
            set => SetProperty(ref _isModalRight, value);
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
        /// Heading of the right-hand modal, switched between the member list and the "seen by"
        /// list.
        /// </summary>
        private string _titleModal;

        public string TitleModal
        {
            get => _titleModal;
            set => SetProperty(ref _titleModal, value);
        }
        /// <summary>
        /// Message list bound to the page. Entries are added at the end for new messages and
        /// inserted at 0 for older pages.
        /// </summary>
        public ObservableCollection<ListMessageDetail> CurrencyList
        {
            get => _currencyList;
            set => SetProperty(ref _currencyList, value);
        }
        public ObservableCollection<DanhBaObject> ListViewer
        {
            get => _listViewer;
            set => SetProperty(ref _listViewer, value);
        }
        public ChiTietTinNongModel ChiTietTN
        {
            get => _chitietTN;
            set => SetProperty(ref _chitietTN, value);
        }
        public ThongKeChiDao_List ChiTiet_ChiDao
        {
            get => _chitietCD;
            set => SetProperty(ref _chitietCD, value);
        }
        public DanhSachHoSo ChiTietHS
        {
            get => _chitietHS;
            set => SetProperty(ref _chitietHS, value);
        }
        public ViPhamDetail ChiTietVP
        {
            get => _ChiTietVP;
            set => SetProperty(ref _ChiTietVP, value);
        }
        public ViPhamDetail ChiTietPAHS
        {
            get => _chiTietPAHS;
            set => SetProperty(ref _chiTietPAHS, value);
        }
        public ThongKeKNTC ChiTietKNTC
        {
            get => _chiTietKNTC;
            set => SetProperty(ref _chiTietKNTC, value);
        }
        public ListNhiemVu List_NhiemVu
        {
            get => _nhiemVu_ChiTieu;
            set => SetProperty(ref _nhiemVu_ChiTieu, value);
        }
        public ListChiTieu List_ChiTieu
        {
            get => _listChiTieu;
            set => SetProperty(ref _listChiTieu, value);
        }
        public App_ThongKe_GiaoViecByUserID_Result ChiTietGV
        {
            get => _chiTietGV;
            set => SetProperty(ref _chiTietGV, value);
        }
        public PhanAnhVPXD_ChiTiet_Result ChiTietQLXD
        {
            get => _chiTietQLXD;
            set => SetProperty(ref _chiTietQLXD, value);
        }
        public ThongKeKNTC_Detail KNTC_Detail
        {
            get => _kNTC_Detail;
            set => SetProperty(ref _kNTC_Detail, value);
        }
        public Chilrden_Detail ChiTiet_DatDai
        {
            get => _chitiet_DatDai;
            set => SetProperty(ref _chitiet_DatDai, value);
        }
        public String TextMessage
        {
            get => _textMessage;
            set => SetProperty(ref _textMessage, value);
        }
        /// <summary>
        /// _textCopy and _fullName_Reply hold the text and sender of the long-pressed message. They
        /// serve as the copy and share text, the forward payload and the quoted part of a reply.
        /// _messgeType holds that message's type code.
        /// </summary>
        private string _textCopy, _fullName_Reply, _messgeType;
        private ChiTietVBD _danhsachVanBan;
        private bool _isVanBan;

        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }
        /// <summary>
        /// Passed as "img" when forwarding, so the target screen knows whether TextCopy is text or
        /// a media link.
        /// </summary>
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
        public ChiTietVBD DetailVBD
        {
            get => _danhsachVanBan;
            set => SetProperty(ref _danhsachVanBan, value);
        }
        public bool IsVanBan
        {
            get => _isVanBan;
            set => SetProperty(ref _isVanBan, value);
        }

        /// <summary>
        /// Set by the page to scroll the list to a given message; every call site uses the
        /// null-conditional form, so the view model also works before the page assigns it.
        /// </summary>
        public ICommand GoBottom;
        /// <summary>
        /// Offset for LoadMoreMessage. It is reset to 0 when a group arrives by navigation and
        /// rises by 50 per page.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// messageID and senderID come from the last long press. FnDeleteMessage deletes by
        /// messageID, so a later long press changes the target.
        /// </summary>
        private long messageID;
        private long senderID;
        /// <summary>
        /// CurrencyList starts as an empty collection so that sends and pushes can Add before the
        /// cache load replaces it. The MessagingCenter and realtime hooks made here stay active
        /// until Destroy.
        /// </summary>
        public ChatCongViecViewModel(ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb, INavigationService navigationService, IFileServices fileServices) : base(navigationService)
        {
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            this.fileServices = fileServices;
            CurrencyList = new ObservableCollection<ListMessageDetail>();
            quanLyVanBanDb = new QuanLyVanBanDb();
            RegisterMessageCenter();
            InitHub();
        }
        /// <summary>
        /// When "infoGroup" is present, the group replaces Item and the cached history is shown
        /// first. The background work below then runs even without that key, using whichever Item
        /// is already held.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("infoGroup"))
            {

                // A direct cast, so a value of another type throws InvalidCastException here,
                // before any loading starts.
                Item = (LichSuModel)parameters["infoGroup"];
                Title = Item.FullName;
                // Resetting the offset means the first LoadMoreMessage for this group asks from
                // 50, right after the page of 50 loaded by DongBo.
                _pageIndex = 0;
                // Fire-and-forget: the cached list can appear while the details, member list and
                // contacts are still loading on the background task.
                CallCacheAsync();
            }
            // These four calls are async void, so the Task.Run ends as soon as each has started;
            // nothing waits for them to finish.
            Task.Run(() =>
            {
                GetDetails();
                // Called once here with an empty user list, and again from GetDetails with the
                // handler IDs collected for group code "3", so the member list and count may be
                // set twice.
                checkGroupInfo(string.Empty);
                getDanhBa();
                GetListUserInGroup();
            });
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Each command property uses an expression body, so every read builds a new Command; the
        /// page binding holds whichever instance it read. IsBusy makes repeated taps while the
        /// viewer opens do nothing.
        /// </summary>
        public ICommand XemTapTinCommand => new Command<string>(async (url) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            await OnNavigationFileViewer(url);
            IsBusy = false;
        });
        public ICommand XemTapTinAlfrescoCommand => new Command<string>(async (url) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url);
            IsBusy = false;
        });
        /// <summary>
        /// Closing the sheet also drops any reply preview and shows the attachment controls again,
        /// so the next send is a plain message.
        /// </summary>
        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = false;
            IsControlFile = true;
        });
        /// <summary>
        /// Copies the long-pressed text saved by TappedLongViewCell and confirms with a two-second
        /// toast.
        /// </summary>
        public Command ClickCopyText => new Command(() =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);
            App._common.Toast("Đã sao chép", 2000, 3, "", "");
        });
        /// <summary>
        /// Opens the platform share sheet through Xamarin.Essentials with the long-pressed text.
        /// </summary>
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        /// <summary>
        /// FnDeleteMessage is async void and runs on its own; the confirmation dialog and the
        /// server call continue after this handler returns.
        /// </summary>
        public Command DeleteMessage => new Command(async () =>
        {
            FnDeleteMessage();
        });
        /// <summary>
        /// The camera capture and Image_Up are both awaited, so IsBusy blocks other busy-guarded
        /// actions until the image upload and its send have started.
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
        /// No IsBusy guard. Each image is awaited in turn, while each video only starts its
        /// compression task, so several videos from one pick can compress at the same time.
        /// </summary>
        public Command CM_SelectPhoto => new Command(async () =>
        {
            var selectedImages = await App._dependency.MultiMediaPickerService().PickPhotosAsync(true);
            if (selectedImages != null && selectedImages.Count > 0)
            {
                foreach (var media in selectedImages)
                {
                    if (media.Type == MediaFileType.Image)
                    {
                        await Image_Up(media.Path);
                    }
                    else
                    {
                        // The file name is the text after the last '/', and its extension is the
                        // text after the last '.'.
                        var str = media.Path?.Split('/').Last();
                        // Anything that is not an image is sent as a video only when the file name
                        // ends in mov or mp4, compared case-insensitively; other types are
                        // skipped. A null Path would make str null and throw here.
                        if (str.Split('.').Last().ToLower() == "mov" || str.Split('.').Last().ToLower() == "mp4")
                        {
                            await Video_Up((media).Path);
                        }
                    }
                }

            }
        });
        /// <summary>
        /// IsBusy is held only briefly, because Video_Up returns once the placeholder is shown and
        /// compression goes on in the background.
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
        /// sendFile is async void, so IsBusy is cleared here before the picker closes; sendFile
        /// clears IsBusy again itself on each exit path.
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
        /// The message is added to the list right away as outgoing (IsIncoming true marks the
        /// current user's side). sendMessage then fills in its server ID on that list entry, or
        /// marks it failed.
        /// </summary>
        public Command OnClick_SendMessage => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var IsReply = false;
                var FullName_Reply = "";
                var TextReply = "";
                // Any send brings back the attachment controls that ReplyMessage hid.
                IsControlFile = true;

                // Empty text adds nothing and sends nothing; IsBusy is still cleared below.
                if (!String.IsNullOrEmpty(TextMessage))
                {
                    // The reply preview is copied into the bubble now; SendMessageLast later joins
                    // the same parts with ☹ for the server text.
                    if (IsShowReply)
                    {
                        IsReply = true;
                        FullName_Reply = this.FullName_Reply;
                        TextReply = TextCopy;
                    }
                    // The entry has no MessageID yet. The same object is passed to sendMessage, so
                    // the ID, the delete option or the failed flag set later all land on this
                    // visible row.
                    CurrencyList.Add(new ListMessageDetail
                    {
                        Message = TextMessage,
                        CreateDate = DateTime.Now,
                        Avatar = urlAvatarCurrent,
                        StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                        senderID = IDCurrent,
                        FullName = fullNameCurrent,
                        IsIncoming = true,
                        MessageType = "0",
                        IsReply = IsReply,
                        FullNameReply = FullName_Reply,
                        TextReply = TextReply,
                        IsGroup = true
                    });
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                    // TextMessage is still filled here; SendMessageLast reads it again for a reply
                    // and clears it.
                    sendMessage("0", TextMessage, CurrencyList.LastOrDefault());
                }
                IsBusy = false;
            }
        });
        /// <summary>
        /// Closes the right-hand side menu.
        /// </summary>
        public Command ClosedModal => new Command(() =>
        {
            IsModalRight = false;
        });
        public Command EventGoThanhVien => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                // Until GetListUserInGroup has filled the member list, tapping here does nothing.
                if (_listViewer_temp?.Count > 0)
                {
                    SLTitle = SoLuong;
                    // A copy is shown, so changes to ListViewer (OpenViewer replaces it) never
                    // touch the stored member list.
                    ListViewer = new ObservableCollection<DanhBaObject>(_listViewer_temp);
                    // index is computed, including one extra when groupId is -1, but it is not
                    // used afterwards.
                    int? index = 0;
                    index = ListViewer?.Count;
                    if (Item.groupId == -1)
                    {
                        index = (index + 1);
                    }
                    TitleModal = "Danh sách thành viên";
                    IsModalRight = false;
                }
                IsBusy = false;
            }
        });
        public Command EventGoMoveGroup => new Command(async () =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            IsModalRight = false;
            // Nothing changes on the server or locally unless the user confirms.
            var result = await App._common.Confirm("Thông báo", "Bạn muốn rời khỏi nhóm này?", "Đồng ý", "Hủy");
            if (result)
            {
                // The local conversation row is removed only after the server confirms the leave,
                // and the page then closes.
                var rs = await ChatsDb.MoveGroup(IDCurrent, donviID, Item.groupId);
                if (rs)
                {
                    // The conversation row is found by groupId alone; with no match the local list
                    // simply keeps nothing to remove.
                    var checkgroup = _realm.All<TinNhanLichSu>().Where(x => x.groupId == Item.groupId).FirstOrDefault();
                    if (checkgroup != null)
                    {
                        _realm.Write(() => { _realm.Remove(checkgroup); });
                    }
                    // Navigation back happens before the toast, so the toast shows over the
                    // previous page.
                    await NavigationService.NavigateBackAsync();
                    App._common.Toast("Bạn đã rời khỏi nhóm", 2000, 3, "", "");
                }
            }
            // Reached on cancel, on a refused leave and after leaving, so IsBusy is always cleared
            // unless an exception is thrown.
            IsBusy = false;
        });
        public Command EventGoSetting => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                // The settings screen receives the group's identity as a resultDanhSachNhom;
                // FlagIDGroup goes into its ID field.
                var param = new NavigationParameters();
                var objParam = new resultDanhSachNhom();
                objParam.groupId = Item.groupId;
                objParam.groupName = Item.groupName;
                objParam.groupCode = Item.groupCode;
                objParam.ID = Item.FlagIDGroup;
                param.Add("infoGroup", objParam);
                await NavigationService.NavigateToAsync(typeof(ChatSuaNhomViewModel), param);
                IsModalRight = false;
                IsBusy = false;
            }
        });
        public Command XemThemCommand => new Command(() =>
        {
            if (IsBusy)
                return;


            IsBusy = true;
            // Toggles between the first 200 characters and the full text. IsXemThem true means the
            // short form is on screen, so the tap expands it.
            if (ChiTietGV.NoiDungGiaoViec?.Length > 200)
            {
                if (ChiTietGV.IsXemThem)
                {
                    ChiTietGV.noiDungRutGon = ChiTietGV.NoiDungGiaoViec;
                    ChiTietGV.TextXemThem = " [Thu gọn]";
                }
                else
                {
                    ChiTietGV.noiDungRutGon = ChiTietGV.NoiDungGiaoViec.Substring(0, 200);
                    ChiTietGV.TextXemThem = " ...[Xem thêm]";
                }
                ChiTietGV.IsXemThem = !ChiTietGV.IsXemThem;
            }

            IsBusy = false;
        });
        /// <summary>
        /// Goes back without clearing any state; the subscriptions stay until Destroy runs.
        /// </summary>
        public Command GoBack => new Command(async () =>
        {
            await NavigationService.NavigateBackAsync();
        });
        /// <summary>
        /// Toggles the side menu that holds the member, settings and leave actions.
        /// </summary>
        public Command OnClicked => new Command(() =>
        {
            IsModalRight = !IsModalRight;
        });
        /// <summary>
        /// Shows or hides the reply preview built from the long-pressed message. While it is shown,
        /// the attachment controls are hidden, so only a text reply can be sent.
        /// </summary>
        public Command ReplyMessage => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = !IsShowReply;
            IsControlFile = false;
        });
        /// <summary>
        /// Forwards the long-pressed content to the share screen, with its type code so media and
        /// text are handled apart.
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var p = new NavigationParameters();
                p.Add("myUrl", TextCopy);
                p.Add("img", messgeType);
                await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), p);
                IsModalCopy = false;
                IsBusy = false;
            }
        });
        public Command TappedViewCell_reply => new Command<ListMessageDetail>((row) =>
        {
            // Finds the first message whose text contains the quoted reply text. Message and
            // TextReply must not be null, or IndexOf throws.
            foreach (var item in CurrencyList)
            {
                // An empty TextReply is found at index 0 in any message, so the jump goes to the
                // first item in the list.
                if (item.Message.IndexOf(row.TextReply) != -1)
                {
                    GoBottom?.Execute(item);
                    return;
                }
            }
        });
        /// <summary>
        /// Text opens the first link that checkURL finds, and types "1" and "2" open the media
        /// viewer on a one-item list at position 0. Type "4" is handled below, and any other type
        /// does nothing.
        /// </summary>
        public Command TappedViewCell => new Command<ListMessageDetail>(async (row) =>
        {
            if (row.MessageType == "0")
            {
                var link = App._common.checkURL(row.Message);
                if (!string.IsNullOrEmpty(link))
                    Device.OpenUri(new Uri(link));
            }
            else if (row.MessageType == "1")
            {
                var p = new NavigationParameters();
                var listUrl = new List<string>();
                listUrl.Add(row.Message);
                p.Add("ImgURL", listUrl);
                p.Add("Pos", 0);
                await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), p);
            }
            else if (row.MessageType == "2")
            {
                var p = new NavigationParameters();
                var listUrl = new List<string>();
                listUrl.Add(row.Message);
                p.Add("ImgURL", listUrl);
                p.Add("Pos", 0);
                await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), p);
            }
            else if (row.MessageType == "4")
            {
                // Only files on the portal host can be downloaded. The first tap starts the
                // download; a later tap opens the saved copy once IsDownloaded is set.
                if (row.Message.IndexOf("http://portal.example/App/website/") != -1)
                {
                    if (!row.IsDownloaded)
                    {
                        var fileDownloadProcess = FileManager.Plugin.CrossFileManager.Current.CreateFileDownload(row.Message);
                        // The download callbacks change row state directly; they rely on the row's
                        // own change notification to update the cell.
                        fileDownloadProcess.FileDownloadCallback += (filedata, obj) =>
                        {
                            // The sender is cast to the download record; on completion it is kept
                            // on the row so a later tap can open its saved path.
                            var datafile = filedata as FileManager.Plugin.Abstractions.IDownloadFile;
                            switch (obj.StatusCode)
                            {
                                case FileManager.Plugin.Abstractions.FileStatus.InProgress:
                                    {
                                        row.IsDownloading = true;
                                    }
                                    break;
                                case FileManager.Plugin.Abstractions.FileStatus.Error:
                                    {
                                        // An error only shows a toast and leaves IsDownloading as
                                        // it was, so the row can still show the progress state.
                                        App._common.Toast("Tải file không thành công", 3000, 3, "style", "background");
                                    }
                                    break;
                                case FileManager.Plugin.Abstractions.FileStatus.Completed:
                                    {
                                        row.IsDownloaded = true;
                                        row.IsDownloading = false;
                                        row.FileDownload = datafile;
                                    }
                                    break;
                                case FileManager.Plugin.Abstractions.FileStatus.Cancelled:
                                    {
                                        row.IsDownloading = false;
                                        row.FileDownload = null;
                                    }
                                    break;
                            }
                        };
                        fileDownloadProcess.FileDownloadProgress += (filedata, obj) =>
                        {
                            // The percentage is cut to an int, so 42.9 shows as 42.
                            FileManager.Plugin.Abstractions.FileResultProgress data = obj;
                            row.ProccessCurrent = (int)data.Percentage;
                        };
                        FileManager.Plugin.CrossFileManager.Current.StartDownloadFile(fileDownloadProcess);
                    }
                    else
                    {
                        // The saved path is read from FileDownload; after a cancelled download it
                        // is null, and the viewer is called with a null path.
                        row.IsDownloaded = true;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            App._dependency.DocumentViewer()?.ShowDocumentFile(row?.FileDownload?.DestinationPathName);
                        });
                    }
                }
            }

        });
        /// <summary>
        /// Resends a failed message. For a group (groupId not 0) it inserts the message again and,
        /// on success, clears the failed flag and upserts the conversation row. For a one-to-one
        /// chat it only marks the message failed again.
        /// </summary>
        public ICommand SendAgain => new Command<ListMessageDetail>(async (item) =>
        {
            try
            {
                // For text, GetTitleByImgFlag gives an empty string and the message text becomes
                // the notification body; for other types a type title is used.
                var title = App._common.GetTitleByImgFlag(item.MessageType);
                title = title == "" ? item.Message : title;
                ClassFirebase classFirebase = new ClassFirebase();
                classFirebase.notification = new objNotifis();
                classFirebase.data = new objdata();
                var count = CurrencyList.Count;
                // The reply format is applied only if the preview is still open at the moment of
                // the resend.
                if (item.MessageType == "0" && IsShowReply)
                {
                    // Reply format is name ☹ quoted text ☹ body. This changes item.Message itself,
                    // so the bubble then shows the joined string until the list reloads.
                    item.Message = FullName_Reply + "☹" + TextCopy + "☹" + item.Message;
                    IsShowReply = false;
                    classFirebase.data.isReplay = "1";
                }
                classFirebase.notification.body = title;
                classFirebase.notification.title = fullNameCurrent;
                classFirebase.notification.sound = "default";
                classFirebase.data.text = item.Message;
                classFirebase.data.imgFlag = item.MessageType;
                classFirebase.data.userID = IDCurrent.ToString();
                classFirebase.data.fullName = fullNameCurrent;
                classFirebase.data.avatar = urlAvatarCurrent;
                classFirebase.data.groupId = this.Item.groupId.ToString();
                classFirebase.data.groupCode = this.Item.groupCode;
                classFirebase.data.groupName = Item.groupName;
                classFirebase.data.logout = "No";
                classFirebase.data.flagGroup = "0";
                classFirebase.data.receiver_sender = "";
                if (Item.groupId != 0)
                {
                    // chat trong nhóm...
                    var content = item.Message;
                    // A media entry that never uploaded still holds its local path, so it is
                    // uploaded now; one that already holds a server URL is sent as is.
                    if ((item.MessageType == "1" || item.MessageType == "2") && !item.Message.StartsWith("http"))
                    {
                        // A video is compressed first, as Video_Up does.
                        content = await fileServices.UploadChatMedia(item.Message, item.MessageType);
                        if (string.IsNullOrEmpty(content))
                        {
                            // Upload failed: the entry stays marked failed and can be tried again.
                            item.sended = true;
                            return;
                        }
                        classFirebase.data.text = "http://portal.example/App/website/" + content;
                    }
                    // content is the text or the new relative media path, while the push payload
                    // above carries the full URL.
                    var IndertMessage = await ChatsDb.InsertMessageInGroup(IDCurrent, donviID, IDCurrent, listIdString, content, item.MessageType, Item.groupId, Item.groupCode, classFirebase);
                    if (IndertMessage != null)
                    {
                        // Clearing sended removes the failed mark and the new MessageID makes the
                        // message deletable.
                        item.sended = false;
                        item.MessageID = IndertMessage.MessageID;
                        item.IsShowDelete = true;
                        var objectNew = new TinNhanLichSu
                        {
                            message = title,
                            imgFlag = Convert.ToInt32(item.MessageType),
                            senderid = IDCurrent,
                            receiverid = Item.senderid.ToString(),
                            Avatar = Item.Avatar,
                            FullName = Item.FullName,
                            groupId = Item.groupId,
                            createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            groupCode = Item.groupCode,
                            groupName = Item.groupName,
                            messageid = IndertMessage.MessageID,
                            Metatitles = !string.IsNullOrEmpty(Item.FullName) ? App._common.RemoveUnicode(Item.FullName) : "",
                        };
                        // The Realm write is posted to the main thread, the same thread as the
                        // other Realm writes in this class, which go through
                        // Device.BeginInvokeOnMainThread or run on UI command handlers.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                // true makes Add an upsert, so the conversation-list row is
                                // replaced instead of duplicated.
                                _realm.Add(objectNew, true);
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
                    //chat cá nhân
                    item.sended = true;
                }
            }
            catch (Exception)
            {
                // Any exception stops here and never reaches the command, so the entry keeps
                // whatever state it had reached.
                Debugger.Break();
            }
        });
        public ICommand TappedLongViewCell => new Command<ListMessageDetail>(item =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                // These values stay set after the sheet closes. Copy, share, reply, forward and
                // delete all act on them until the next long press.
                FullName_Reply = item.FullName;
                TextCopy = item.Message;
                messageID = item.MessageID;
                senderID = item.senderID;
                messgeType = item.MessageType;
                // Own messages show the delete option. Copy is offered only for text; reply is
                // offered only for other people's text messages.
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
        /// <summary>
        /// Opens the "seen by" list for one message from its comma-separated Viewer string.
        /// </summary>
        public Command ViewerMessage => new Command<ListMessageDetail>((row) =>
        {
            OpenViewer(row.Viewer);
        });
        /// <summary>
        /// Older pages: _pageIndex rises by 50 per call and is passed as an offset. Each result is
        /// inserted at position 0, so newer rows are pushed down; this assumes the server returns
        /// rows newest first. For example, a second call asks from offset 100.
        /// </summary>
        public Command LoadMoreMessage => new Command(async () =>
        {
            try
            {
                IsLoading = true;
                // After an empty page IsHaveData is false and further scrolls do nothing, until a
                // server fetch sets it true again.
                if (IsHaveData)
                {
                    _pageIndex = _pageIndex + 50;
                    List<ListMessageDetail> rs = await ChatsDb.GetListMessageByUserID(IDCurrent, donviID, 0, Item.groupId, Item.groupCode, _pageIndex);// Chat nhóm
                    if (rs?.Count > 0)
                    {
                        foreach (var item in rs)
                        {
                            // Older pages never show viewer counts; only the newest message loaded
                            // by GetMessageOnServer can.
                            item.ViewerNumber = 0;
                            item.IsShowDelete = true;
                            // "~" is stripped from the stored avatar path before the base address
                            // is added; a null Avatar leaves only the base address.
                            item.Avatar = "http://portal.example/App/website/" + item.Avatar?.Replace("~", "");
                            item.IsGroup = true;
                            item.StrDate = item.CreateDate.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
                            // IsIncoming true marks the current user's own bubbles, the same as
                            // for freshly sent messages.
                            if (item.senderID == IDCurrent)
                            {
                                item.IsIncoming = true;
                            }
                            else
                            {
                                item.IsIncoming = false;
                            }
                            if (item.MessageType == "0")
                            {
                                // ☹ marks a reply. CheckIsReply must return at least three parts:
                                // name, quoted text, body. Otherwise the raw text is kept.
                                if (item.Message.IndexOf("☹") != -1)
                                {
                                    var replyParts = App._common.CheckIsReply(item.Message);
                                    if (replyParts != null && replyParts.Length > 2)
                                    {
                                        item.IsReply = true;
                                        item.FullNameReply = replyParts[0];
                                        item.TextReply = replyParts[1];
                                        item.Message = replyParts[2];
                                    }
                                }
                            }
                            else if (item.MessageType == "1" || item.MessageType == "2")
                            {
                                // Server media paths are relative, so the portal base address is
                                // added before display.
                                item.Message = "http://portal.example/App/website/" + item.Message;
                            }
                            else if (item.MessageType == "4")
                            {
                                item.Message = "http://portal.example/App/website/" + item.Message;
                                // The file name is the text after the last '/', for example
                                // ".../up/a.pdf" gives "a.pdf".
                                item.fileName = item.Message.Substring(item.Message.LastIndexOf("/") + 1);
                            }
                            // For a page returned as r1 (newest), r2, r3, inserting each at 0
                            // gives r3, r2, r1 above the rows already shown, so the order stays
                            // oldest first.
                            CurrencyList.Insert(0, item);
                        }
                        IsLoading = false;
                        IsHaveData = true;
                    }
                    else
                    {
                        IsHaveData = false;
                    }

                }
                // Also reached when IsHaveData was false, so the loading indicator never stays on.
                IsLoading = false;

            }
            catch (Exception)
            {
                IsLoading = false;
            }
        });
        /// <summary>
        /// The cache key is the user ID and the group ID, so user 3 with group 5 gets the key
        /// "3_5_Chat".
        /// </summary>
        private async void CallCacheAsync()
        {
            try
            {
                // IsLoadingInit covers only the cache read; the server sync runs after it is
                // cleared.
                IsLoadingInit = true;
                // Akavache throws KeyNotFoundException when nothing is cached. In that case the
                // catch loads from the server and scrolls to the end, because no cached list was
                // shown.
                var fromRealm = await BlobCache.LocalMachine.GetObject<ObservableCollection<ListMessageDetail>>($"{IDCurrent}_{Item.groupId}_Chat");
                // The cached list takes the place of the empty list from the constructor.
                CurrencyList = fromRealm;
                if (CurrencyList?.Count > 0)
                {
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                }
                IsLoadingInit = false;
                // With cached data already on screen, the server sync runs without scrolling, so
                // the user's position is kept.
                Device.BeginInvokeOnMainThread(() =>
                  {
                      // DongBo is async void, so this posts its start to the main thread and
                      // returns before the server answers.
                      DongBo();
                  });
            }
            catch (KeyNotFoundException)
            {
                // DongBo returns at its first await, so IsLoadingInit is cleared before the server
                // list arrives.
                DongBo(scroll: true);
                IsLoadingInit = false;
            }
        }
        private async void DongBo(bool scroll = false)
        {
            try
            {
                var rs = await GetMessageOnServer();
                if (rs != null)
                {
                    // The server result replaces the whole list, which drops local-only entries
                    // such as messages still uploading or not yet sent.
                    CurrencyList = rs;
                    if (scroll) GoBottom?.Execute(CurrencyList.LastOrDefault());
                    // Opening and syncing the screen counts as reading the group, so the unread
                    // state is reset on the server and in Realm.
                    UpdateMessageUnRead();
                    // Only the server list is cached, so the next open first shows this list,
                    // without any local-only entries.
                    await BlobCache.LocalMachine.InsertObject($"{IDCurrent}_{Item.groupId}_Chat", rs);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Fetches the latest page (offset 0) and reverses it into oldest-first order. It returns
        /// null when the server has nothing or the call fails, and callers then keep their current
        /// list.
        /// </summary>
        public async Task<ObservableCollection<ListMessageDetail>> GetMessageOnServer()
        {
            try
            {
                ObservableCollection<ListMessageDetail> data = new ObservableCollection<ListMessageDetail>();
                // Offset 0 asks for the newest page; LoadMoreMessage continues from 50.
                var result = await ChatsDb.GetListMessageByUserID(IDCurrent, donviID, 0, Item.groupId, Item?.groupCode, 0);
                if (result?.Count > 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        // Only the newest message (index 0 before reversal) keeps its viewer count
                        // and read flag; older ones are shown with zero.
                        if (i > 0)
                        {
                            result[i].ViewerNumber = 0;
                        }
                        else if (result[i].ViewerNumber > 0)
                        {
                            // The newest message with at least one reader is shown as seen; IsSeem
                            // is not set on the others.
                            result[i].IsSeem = true;
                        }
                        // Same avatar, date, side and type handling as in LoadMoreMessage, so
                        // cached, synced and paged rows look the same.
                        result[i].Avatar = "http://portal.example/App/website/" + result[i].Avatar?.Replace("~", "");
                        result[i].IsGroup = true;
                        result[i].IsShowDelete = true;
                        result[i].StrDate = result[i].CreateDate.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
                        if (result[i].senderID == IDCurrent)
                        {
                            result[i].IsIncoming = true;
                        }
                        else
                        {
                            result[i].IsIncoming = false;
                        }
                        if (result[i].MessageType == "0")
                        {
                            if (result[i].Message.IndexOf("☹") != -1)
                            {
                                var replyParts = App._common.CheckIsReply(result[i].Message);
                                if (replyParts != null && replyParts.Length > 2)
                                {
                                    result[i].IsReply = true;
                                    result[i].FullNameReply = replyParts[0];
                                    result[i].TextReply = replyParts[1];
                                    result[i].Message = replyParts[2];
                                }
                            }
                        }
                        else if (result[i].MessageType == "1" || result[i].MessageType == "2")
                        {
                            result[i].Message = "http://portal.example/App/website/" + result[i].Message;
                        }
                        else if (result[i].MessageType == "4")
                        {
                            result[i].Message = "http://portal.example/App/website/" + result[i].Message;
                            result[i].fileName = result[i].Message.Substring(result[i].Message.LastIndexOf("/") + 1);
                        }
                        // Inserting at 0 reverses the server order, so the newest message ends up
                        // last.
                        data.Insert(0, result[i]);
                    }
                    // A full result allows LoadMoreMessage to page further; an empty one stops it.
                    IsHaveData = true;
                    return data;
                }
                IsHaveData = false;
                return null;
            }
            catch (Exception)
            {
                Debugger.Break();
                return null;
            }

        }
        private void InitHub()
        {
            // The handler stays attached to the app-wide client until Destroy removes it.
            App._client.OnReLoadData += _client_OnReLoadData;
        }
        /// <summary>
        /// Realtime read receipt: the reader is added only to the last message. Viewer holds "id,"
        /// entries, so the trailing comma stops 1 from matching 12.
        /// </summary>
        void _client_OnReLoadData(string text, long groupId, long userId)
        {
            // Read events for other groups are ignored.
            if (groupId == Item.groupId)
            {
                var lastObject = CurrencyList?.LastOrDefault();
                if (lastObject == null)
                    return;
                // Example: with Viewer "4,7," a read by user 9 gives "4,7,9," and one more viewer,
                // while a second read by 7 changes nothing.
                var userDoc = userId + ",";
                var viewer = lastObject.Viewer;
                if (!string.IsNullOrEmpty(viewer))
                {
                    if (viewer.Contains(userDoc) == false)
                    {
                        lastObject.IsSeem = true;
                        lastObject.Viewer += userDoc;
                        lastObject.ViewerNumber += 1;
                    }
                }
                else
                {
                    lastObject.IsSeem = true;
                    lastObject.Viewer = userDoc;
                    lastObject.ViewerNumber = 1;
                }
            }
        }
        private void RegisterMessageCenter()
        {
            // Incoming push message for this screen. It is handled whether or not IsBusy is set,
            // since IsBusy belongs to the user's own actions.
            MessagingCenter.Subscribe<objdata>(this, "sendMessage_CV", (listItem) =>
            {
                {
                    // groupId arrives as a string and is compared with the current group's ID
                    // turned into a string.
                    if (this.Item.groupId.ToString() == listItem.groupId)
                    {

                        var filename = "";
                        // temp is assigned but not read afterwards; a thumbnail is requested for
                        // videos, but its result is not used here.
                        ImageSource temp = "";
                        if (listItem.imgFlag == "4")
                        {
                            // For a file message the name is the text after the last '/' of its
                            // URL.
                            filename = listItem.text.Substring(listItem.text.LastIndexOf("/") + 1);
                        }
                        else if (listItem.imgFlag == "2")
                        {
                            DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(listItem.text, 1L);
                        }
                        var IsReply = false;
                        var FullName_Reply = "";
                        var TextReply = "";
                        // A reply arrives as name ☹ quoted text ☹ body and is split the same way
                        // as stored history.
                        if (listItem.text.IndexOf("☹") != -1)
                        {
                            var replyParts = App._common.CheckIsReply(listItem.text);
                            if (replyParts != null && replyParts.Length > 2)
                            {
                                IsReply = true;
                                FullName_Reply = replyParts[0];
                                TextReply = replyParts[1];
                                // This changes text on the received objdata itself, so it holds
                                // only the body from here on.
                                listItem.text = replyParts[2];
                            }
                        }
                        // The entry has no MessageID or senderID, so a long press on it has no
                        // delete option and delete targets ID 0.
                        var newMessage = new ListMessageDetail
                        {
                            Message = listItem.text,
                            CreateDate = DateTime.Now,
                            Avatar = listItem.avatar,
                            MessageType = listItem.imgFlag,
                            StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            FullName = listItem.fullName,
                            fileName = filename,
                            IsIncoming = false,
                            IsReply = IsReply,
                            FullNameReply = FullName_Reply,
                            TextReply = TextReply,
                            IsGroup = true,
                        };
                        CurrencyList.Add(newMessage);
                        var lastItem = CurrencyList[CurrencyList.Count() - 1];
                        // Set on the list's last entry, which is the message just added.
                        lastItem.FlagReceiMessage = true;
                        GoBottom?.Execute(lastItem);
                        // The screen is open, so a new message counts as read right away.
                        UpdateMessageUnRead();
                    }
                }

            });
        }

        public async void getDanhBa()
        {
            try
            {
                // The contacts are cached under the user name. When the key is missing, Akavache
                // throws, the catch runs and DanhBas stays as it was.
                DanhBas = await BlobCache.LocalMachine.GetObject<List<DanhBaObject>>($"{App._appSetting.UserName}_DanhBa");
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        /// <param name="imgFlag">0 text, 1 hinh</param> 
        /// <param name="tbody">noi dung</param>
        private async void sendMessage(string imgFlag, string tbody, ListMessageDetail entry)
        {
            try
            {
                // The notification title is a type title for media, or the typed text for a text
                // message.
                string title = App._common.GetTitleByImgFlag(imgFlag);
                title = title == "" ? TextMessage : title;
                if (!string.IsNullOrEmpty(listIdString))
                {
                    if (listIdString.LastIndexOf(IDCurrent + ",") == -1)
                    {
                        SoLuong = SoLuong + 1;
                        // When this returns null, SendMessageLast is not called and the entry
                        // keeps no MessageID and no failed flag.
                        var valueGroup = await ChatsDb.CheckUserInGroup(Item.groupId, IDCurrent, donviID);
                        // This branch checks for null only, while the one below also rejects an
                        // empty string.
                        if (valueGroup != null)
                        {
                            listIdString = valueGroup;
                            SendMessageLast(imgFlag, tbody, title, entry);
                        }
                    }
                    else
                    {
                        SendMessageLast(imgFlag, tbody, title, entry);
                    }
                }
                else
                {
                    SoLuong = SoLuong + 1;
                    var valueGroup = await ChatsDb.CheckUserInGroup(Item.groupId, IDCurrent, donviID);
                    if (!string.IsNullOrEmpty(valueGroup))
                    {
                        listIdString = valueGroup;
                        SendMessageLast(imgFlag, tbody, title, entry);
                    }
                }
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Sends the text or a relative media path to the group and records the server message ID
        /// on the list entry.
        /// </summary>
        private async void SendMessageLast(string imgFlag, string tbody, string title, ListMessageDetail entry)
        {
            try
            {
                ClassFirebase classFirebase = new ClassFirebase();
                classFirebase.notification = new objNotifis();
                classFirebase.data = new objdata();

                if (imgFlag == "0" && IsShowReply)
                {
                    // The reply body is rebuilt from TextMessage, not tbody, so it must run before
                    // TextMessage is cleared below.
                    tbody = FullName_Reply + "☹" + TextCopy + "☹" + TextMessage;
                    IsShowReply = false;
                    classFirebase.data.isReplay = "1";
                }
                classFirebase.notification.body = title;
                classFirebase.notification.title = fullNameCurrent;
                classFirebase.notification.sound = "default";
                // Media push payloads carry the full portal URL, while the server stores only the
                // relative path.
                classFirebase.data.text = imgFlag != "0" ? "http://portal.example/App/website/" + tbody : tbody;
                classFirebase.data.imgFlag = imgFlag;
                classFirebase.data.userID = IDCurrent.ToString();
                classFirebase.data.fullName = fullNameCurrent;
                classFirebase.data.avatar = urlAvatarCurrent;
                classFirebase.data.groupId = this.Item.groupId.ToString();
                classFirebase.data.groupCode = this.Item.groupCode;
                classFirebase.data.groupName = Item.groupName;
                classFirebase.data.flagGroup = this.Item.FlagIDGroup.ToString();
                classFirebase.data.logout = "No";
                // Text is cleared before the server call is awaited, so the box is empty while the
                // insert is in progress.
                if (imgFlag == "0") TextMessage = "";
                // A one-to-one chat (groupId 0) is not sent from this screen; the message is only
                // marked failed so it can be resent.
                if (Item.groupId != 0)
                {
                    // chat trong nhóm...
                    var checkGroup = await ChatsDb.InsertMessageInGroup(IDCurrent, donviID, IDCurrent, listIdString, tbody, imgFlag, Item.groupId, Item.groupCode, classFirebase);
                    if (checkGroup != null)
                    {
                        // The server ID makes the entry deletable through the long-press sheet.
                        entry.MessageID = checkGroup.MessageID;
                        entry.IsShowDelete = true;
                        // The conversation row gets the icon chosen from the group code and ID.
                        var avatarImage = App._common.GetIconGroup(Item.groupCode, Item.groupId);
                        var objectNew = new TinNhanLichSu
                        {
                            message = title,
                            imgFlag = Convert.ToInt32(imgFlag),
                            senderid = IDCurrent,
                            receiverid = Item.senderid.ToString(),
                            Avatar = avatarImage,
                            FullName = Item.FullName,
                            groupId = Item.groupId,
                            createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            groupCode = Item.groupCode,
                            groupName = Item.groupName,
                            FlagIDGroup = Item.FlagIDGroup,
                            NotExist = 1,
                            messageid = checkGroup.MessageID,
                            Metatitles = !string.IsNullOrEmpty(Item.FullName) ? App._common.RemoveUnicode(Item.FullName) : "",
                        };
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                // The upsert keeps one conversation row per primary key and moves
                                // this group's last message into it.
                                _realm.Add(objectNew, true);
                            });
                        });
                    }
                    else
                    {
                        // The server refused or failed: the entry is marked failed so SendAgain
                        // can retry it.
                        entry.sended = true;
                    }
                }
                else
                {
                    entry.sended = true;
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Loads the linked case for the group code and shows the matching panel. Long summaries
        /// are cut to 200 characters, adding "..." where the code does so.
        /// </summary>
        private async void GetDetails()
        {
            try
            {
                // Filled only for group code "3"; other codes pass an empty string to
                // checkGroupInfo.
                string listUserId = "";
                switch (Item.groupCode)
                {
                    case "1":
                        {
                            // The panel flag is set before the await, so the panel shows its
                            // loading state until the data arrives.
                            IsChiTietCD = true;
                            var result = await DashBoardMainDb.ChiDao_Detail(Item.FlagIDGroup.ToString());
                            if (result != null)
                            {
                                // Example: a 250-character trichYeu becomes its first 200
                                // characters plus "...", 203 in all.
                                if (result.trichYeu?.Length > 200) result.trichYeu = result.trichYeu.Substring(0, 200) + "...";
                                if (result.noiDung?.Length > 200) result.noiDung = result.noiDung.Substring(0, 200) + "...";
                                ChiTiet_ChiDao = result;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "3":
                        {
                            IsChiTietHS = true;
                            var result = await DashBoardMainDb.GetChiTietHoSo(Item.FlagIDGroup.ToString());
                            if (result != null)
                            {
                                if (result.danhSachQuaTrinh?.Count > 0)
                                {
                                    foreach (var item in result.danhSachQuaTrinh)
                                    {
                                        // Each handler adds "id,", so two steps by handlers 4 and
                                        // 9 give "4,9,".
                                        listUserId += item.nguoiXuLyId + ",";
                                    }
                                }
                                ChiTietHS = result;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "5":
                        {
                            IsChiTietVP = true;
                            // Several results can come back; only the first is shown.
                            var result = await PhanAnhVPTTDb.ChiTietViPham(Item.FlagIDGroup.ToString(), null);
                            if (result?.Count > 0)
                            {
                                ChiTietVP = result.FirstOrDefault();
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "12":
                        {
                            IsChiTietPAHS = true;
                            var result = await DashBoardMainDb.ThongKePhanAnhHoSo_ChiTiet(Item.FlagIDGroup.ToString());
                            if (result != null)
                            {
                                ChiTietPAHS = result;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "13":
                        {
                            IsChiTietKNTC = true;
                            var result = await quanLyVanBanDb.ThongKeKhieuNaiToCao_ChiTiet(Item.FlagIDGroup.ToString());
                            if (result != null)
                            {
                                if (result.TrichYeu?.Length > 200) result.TrichYeu = result.TrichYeu.Substring(0, 200) + "...";
                                KNTC_Detail = result;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "14":
                        {
                            IsChiTietDatDai = true;
                            var result = await DashBoardMainDb.ThongKeDatDaiDetail(Item.FlagIDGroup);
                            if (result != null)
                            {
                                ChiTiet_DatDai = result;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "15":
                        {
                            // No server call: the panel shows the group name as its title.
                            IsLoadingDetail = false;
                            IsChiTieu = true;
                            this.List_ChiTieu = new ListChiTieu()
                            {
                                TenChiTieu = Item.groupName
                            };
                        }
                        break;
                    case "16":
                        {
                            IsLoadingDetail = false;
                            // groupName for code "16" must hold at least five ☹-separated parts;
                            // fewer throw IndexOutOfRange, which the catch handles, and
                            // checkGroupInfo is then skipped.
                            var arr = Item.groupName.Split('☹');
                            IsNhiemVu = true;
                            List_NhiemVu = new ListNhiemVu()
                            {
                                TenNhiemVu = arr[0],
                                NoiDungPhanHoi = arr[1],
                                ThoiHanBaoCao = arr[2],
                                NgayNopBaoCao = arr[3],
                                NoiDungThucHien = arr[4],
                            };
                        }
                        break;
                    case "17":
                        {
                            IsChiTietGV = true;
                            var result = await DashBoardMainDb.ThongKe_GiaoViecChiTiet(Item.FlagIDGroup.ToString());
                            if (result != null)
                            {
                                ChiTietGV = result;
                                if (result.NoiDungGiaoViec?.Length > 200)
                                {
                                    result.IsXemThem = true;
                                    result.noiDungRutGon = result.NoiDungGiaoViec.Substring(0, 200);
                                    result.TextXemThem = " ...[Xem thêm]";
                                }
                                else
                                {
                                    result.noiDungRutGon = result.NoiDungGiaoViec;
                                }
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "18": // vb dieu hanh
                        {
                            // Here the panel flag is set only when a result exists, while the
                            // loading state is cleared either way.
                            var result = await App.QLVanBanDb.GetDetailVanBan(Item.FlagIDGroup.ToString());
                            if (result != null)
                            {
                                IsVanBan = true;
                                this.DetailVBD = result;
                            }
                            IsLoadingDetail = false;
                        }
                        break;
                    case "20":
                        {
                            IsChiTietQLXD = true;
                            // For this code the page title is replaced with a fixed text instead
                            // of the group name.
                            this.Title = "Trao đổi xây dựng";
                            var result = await traCuuPhanAnhVPXDDb.ChiTietPhanAnh(Item.FlagIDGroup);
                            if (result != null)
                            {
                                // The stored file list is split on "@" and each part gets the
                                // portal base address.
                                result.ListURLFilePhanAnh = App._common.SplitStringToListFile(result.UrlFilePhanAnh, new[] { "@" }, "http://portal.example/App/website/");
                                ChiTietQLXD = result;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    default:
                        // Unknown codes show no panel and only clear the loading state.
                        IsLoadingDetail = false;
                        break;
                }
                // For group code "3" this passes the handler IDs as "id," entries, so the server
                // can include them in the group.
                checkGroupInfo(listUserId);
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        private async void checkGroupInfo(string listUserId)
        {
            try
            {
                // The group's code, linked record ID, unit and extra user IDs are all sent. The
                // result holds the member ID string and the member count.
                var result = await ChatsDb.GetAllInfoGroup(IDCurrent, Item.groupId,
                           Item.groupCode, Item.FlagIDGroup.ToString(), Item.donviID, listUserId);
                if (result != null)
                {
                    // Runs both from OnNavigationAsync and from GetDetails, so the call that
                    // finishes last sets these values.
                    listIdString = result.ListUserID;
                    SoLuong = result.SoLuong;
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        private async Task Image_Up(string path)
        {
            // The placeholder shows the local path until the list is reloaded from the server; it
            // has no senderID, so UpdateMessageUnRead treats it as someone else's message.
            CurrencyList.Add(new ListMessageDetail
            {
                Message = path,
                CreateDate = DateTime.Now,
                Avatar = urlAvatarCurrent,
                StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                IsIncoming = true,
                MessageType = "1",
                IsGroup = true
            });

            GoBottom?.Execute(CurrencyList.LastOrDefault());
            // Upload path before sending: on failure this image's list entry is marked failed.
            var entry = CurrencyList.LastOrDefault();
            var value = await fileServices.UploadFile(path, "ChatImg_", false);
            if (!string.IsNullOrEmpty(value))
            {
                // "~" is removed from the server path, and the relative result is what sendMessage
                // sends.
                var url = value.Replace("~", "");
                sendMessage("1", url, entry);
            }
            else
            {
                entry.sended = true;
            }
        }
        private async Task Video_Up(string path)
        {
            string _folderNew;
            try
            {
                // New output path for the compressed copy; the original file is not changed.
                _folderNew = CreateDirectoryHelper.CreateNewVideoPath();
                CurrencyList.Add(new ListMessageDetail
                {
                    Message = path,
                    CreateDate = DateTime.Now,
                    Avatar = urlAvatarCurrent,
                    StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                    IsIncoming = true,
                    MessageType = "2",
                    IsGroup = true
                });
                GoBottom?.Execute(CurrencyList.LastOrDefault());
                var entry = CurrencyList.LastOrDefault();
                // Compression and upload run without being awaited, so Video_Up returns as soon as
                // the placeholder is shown, and its catch does not cover errors inside this task.
                Task.Run(async () =>
                {
                    if (await DependencyService.Get<IMobileFeature>().CompressVideo(path, _folderNew))
                    {
                        // The compressed copy is uploaded, not the picked file.
                        var value = await fileServices.UploadFile(_folderNew, "ChatVideo_", true);
                        if (!string.IsNullOrEmpty(value))
                        {
                            // The upload result is trimmed by one character at each end before
                            // use, for example "\"/v/a.mp4\"" becomes "/v/a.mp4".
                            var url = value.Substring(1, value.Length - 2);
                            sendMessage("2", url, entry);
                        }
                        else
                        {
                            entry.sended = true;
                        }
                    }
                    else
                    {
                        entry.sended = true;
                    }
                });
            }
            catch (Exception exc)
            {
                // Covers only the steps before the background task starts.
                Console.WriteLine("Exception choosing Video: " + exc.ToString());
                IsBusy = false;
            }
        }

        private async void sendFile()
        {
            try
            {
                FileData fileData = await CrossFilePicker.Current.PickFile();
                // A cancelled pick clears IsBusy and ends without adding anything.
                if (fileData == null) { IsBusy = false; return; } // user canceled file picking
                // A file with no data adds no message and shows nothing.
                if (fileData.DataArray != null && fileData.DataArray.Length > 0)
                {
                    // Size limit check; the message shown on failure states 30 MB.
                    if (App._common.CheckFileSize(fileData.DataArray))
                    {
                        var currentTime = DateTime.Now;
                        CurrencyList.Add(new ListMessageDetail
                        {
                            Message = fileData.FilePath,
                            CreateDate = currentTime,
                            Avatar = urlAvatarCurrent,
                            StrDate = currentTime.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            IsIncoming = true,
                            MessageType = "4",
                            fileName = fileData.FileName,
                            IsGroup = true,
                        });
                        GoBottom?.Execute(CurrencyList.LastOrDefault());
                        var entry = CurrencyList.LastOrDefault();
                        var value = await fileServices.UploadFileByte(fileData.FileName, fileData.DataArray);
                        if (!String.IsNullOrEmpty(value))
                        {
                            // The upload result is trimmed by one character at each end, as in
                            // Video_Up. The entry gets the full URL so tap-to-download matches the
                            // portal address, and the server gets the relative path.
                            var url = "http://portal.example/App/website/" + value.Substring(1, value.Length - 2);
                            entry.Message = url;
                            sendMessage("4", value.Substring(1, value.Length - 2), entry);
                        }
                        else
                        {
                            entry.sended = true;
                        }
                    }
                    else
                        App._common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");
                }
                IsBusy = false;
            }
            catch (Exception exc)
            {
                Console.WriteLine("Exception choosing file: " + exc.ToString());
                IsBusy = false;
            }
        }
        /// <summary>
        /// Delete acts on the messageID saved by the last long press. Only the first matching entry
        /// is marked deleted, and only after the server returns a non-empty result.
        /// </summary>
        private async void FnDeleteMessage()
        {
            try
            {
                // The sheet closes before the confirmation, so a cancel leaves nothing open.
                IsModalCopy = false;
                var result = await App._common.Confirm("Cảnh báo", "Tin nhắn này sẽ bị xóa vĩnh viễn khỏi cuộc trò chuyện. Bạn có muốn xóa?", "Đồng ý", "Hủy");
                if (result)
                {
                    var rs = await ChatsDb.DeleteMessage(Item.groupId, messageID, donviID, IDCurrent);
                    if (!string.IsNullOrEmpty(rs))
                    {
                        for (int i = 0; i < CurrencyList.Count; i++)
                        {
                            if (CurrencyList[i].MessageID == messageID)
                            {
                                // The entry stays in the list and only its IsDelete flag changes.
                                CurrencyList[i].IsDelete = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        private async void UpdateMessageUnRead()
        {
            try
            {
                var object_lastModel = CurrencyList?.LastOrDefault();
                if (object_lastModel != null)
                {
                    // The sender of the last message decides whether a read signal is sent.
                    long? userSended = object_lastModel.senderID;
                    await ChatsDb.UpdateMessageUnRead(IDCurrent, donviID, Item.groupId);
                    // A realtime read signal goes out only when the last message came from someone
                    // else; the server unread count is reset either way.
                    if (userSended != IDCurrent)
                    {
                        if (App._client.IsConnectedOrConnecting)
                        {
                            // The signal names only the group and the current user; the receiving
                            // side adds that user to its last message's Viewer.
                            var data = new DataRealtime() { loai = "CHAT", Id = 0, groupId = Item.groupId, list = "", userId = IDCurrent, donviId = 0 };
                            App._client.RealTimeToServer(data);
                        }
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The conversation row is looked up and changed on the main thread, where
                        // the other Realm writes in this class run.
                        var getGroupId = _realm.All<TinNhanLichSu>()
                                .Where(x => x.groupId == Item.groupId).FirstOrDefault();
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
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Builds the "seen by" list from the "id," string. Each ID is parsed with long.Parse, so a
        /// non-numeric part throws. The current user is added when not already in the list.
        /// </summary>
        void OpenViewer(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The busy indicator covers the rebuild of the list.
                IsLoadingInit = true;
                ListViewer = new ObservableCollection<DanhBaObject>();
                if (!string.IsNullOrEmpty(text))
                {
                    // Example: text "4,7," with contacts 4 and 9 and current user 9 gives contact
                    // 4 and then the current user, so SLTitle is 2; 7 is skipped because no
                    // contact matches.
                    var getIDUser = text.Split(',');
                    if (DanhBas?.Count > 0)
                    {
                        foreach (var item in getIDUser)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                var temp = long.Parse(item);
                                foreach (var item2 in DanhBas)
                                {
                                    if (item2.UserId == temp)
                                    {
                                        ListViewer.Add(item2);
                                    }
                                }
                            }
                        }
                    }
                    if (!text.Contains(IDCurrent + ","))
                    {
                        ListViewer.Add(new DanhBaObject { FullName = fullNameCurrent, UrlImage = urlAvatarCurrent });
                    }
                }
                // Empty text leaves the list empty and the count 0, without adding the current
                // user.
                SLTitle = ListViewer.Count;
                TitleModal = "Thành viên đã xem";
                IsLoadingInit = false;
            });
        }
        private async void GetListUserInGroup()
        {
            try
            {
                var result = await ChatsDb.GetListUserByGroupId_ListUser(IDCurrent, donviID, Item.groupId);
                if (result?.Count > 0)
                {
                    // The count from this list replaces any count from checkGroupInfo, whichever
                    // finishes later.
                    SoLuong = result.Count;
                    foreach (var item in result)
                    {
                        // The creator is the member whose Id equals idFlag.
                        if (item.Id == item.idFlag) item.isCreate = true;
                        item.TenPhongBan = item.TenChucVu + " - " + item.TenPhongBan;
                        item.UrlImage = "http://portal.example/App/website/" + item.Avatar?.Replace("~", "");
                    }
                }
                if (result != null)
                {
                    // A non-null empty result still replaces the list, and EventGoThanhVien then
                    // does nothing because the count is 0.
                    _listViewer_temp = new ObservableCollection<DanhBaObject>(result);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Removes the subscription and the event handler added in the constructor, so a closed
        /// page stops receiving pushes and read updates.
        /// </summary>
        public override void Destroy()
        {
            MessagingCenter.Unsubscribe<objdata>(this, "sendMessage_CV");
            App._client.OnReLoadData -= _client_OnReLoadData;
            base.Destroy();
        }
    }
}
