using System;
using System.Collections.Generic;
using AppDashBoard.Controller;
using System.Timers;
using AppDashBoard.Model;
using AppDashBoard.Views.Popup;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using AppDashBoard.Helpers.Service;
using MaterialButton = Xamarin.Forms.Button;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.IO;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using CarouselView.FormsPlugin.Abstractions;
using AppDashBoard.Views.ListAddress;
using Xamarin.Essentials;
using System.Linq;
using AppDashBoard.Helpers;
using AppDashBoard.Views.KhoHang;
using Acr.UserDialogs;
using Realms;
using AppDashBoard.Views.DanhGiaCongViecView;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : CustomRenderers.KeyboardResizingAwareContentPage
    {
        Command loadViewMoreComand, reLoadData;
        ChatModel selectedItemChatCongViec;
        TimerInput timerInputTextChatCongViec;
        string IsChatNhom, NguoiThucHien,
            folderAudio = App.GetFolderSaveAudioChatCongViec;
        double _animationTime = 200, originalHeight, widthText;
        bool _isRequestData, _animating, loadThemDateTimeTime, IsScrollMax, _isActive, IsChatCaNhan, isHideMenuDocument;
        Command SendChatCommand;
        BindingContextConversation bindingContextLogin;
        SendMessageForJsClass sendMessageForPageLogin;
        NotifyConversationClass sendConversationPageLogin;
        DateNowClass DateNow;
        int danhGiaCongViec;
        /// <summary>
        /// Builds the chat page for a task conversation or a one-to-one chat; isChat selects the
        /// one-to-one case, and NguoiThucHien is the other participant's id, which may be null
        /// until the list setter fills it from CreatorName.
        /// </summary>
        public ChatCongViecView(string TenChat, bool isChat, string NguoiThucHien)
        {
            InitializeComponent();

            IsChatCaNhan = isChat;

            PushNotification.GetPushNotification(null, null).SetShowNotification();

            Title = TenChat;
            this.NguoiThucHien = NguoiThucHien;
            sendMessageForPageLogin = new SendMessageForJsClass();
            sendConversationPageLogin = new NotifyConversationClass();
            BoxEntryMessage.SendMessageForJsEvent += sendMessageForPageLogin.SendMessageForJsEvent;
            timerInputTextChatCongViec = new TimerInput();
            // This check runs before BindingContext is assigned, so it only acts when lbView
            // already carries its own ChatModel. KetQua 1 or 2 disables typing in the group case,
            // and in the one-to-one case hides the chat grid and disables its toolbar item.
            if (lbView.BindingContext is ChatModel md)
                if (md.KetQua == 1 || md.KetQua == 2)
                {
                    if (!IsChatCaNhan)
                        BoxEntryMessage.IsEnabled = false;
                    else
                    {
                        grdChat.IsVisible = false;
                        ToolbarItemChat.IsEnabled = false;
                    }
                }

            // The binding context has to exist before anything touches
            // bindingContextLogin.viewModel; the list and conversationId setters dereference it
            // without a null check.
            BindingContext = bindingContextLogin = new BindingContextConversation();
            CheckMessageWhenDowload();

            carbarMessage.RefreshCommand = new Command(() =>
            {
                Reload();
            });
            // Typing notices are sent only when the input timer fires, not on every keystroke, so
            // one burst of typing produces one notice.
            timerInputTextChatCongViec.TimeEndEvent += TimerInputTextChatCongViec_TimeEndEvent;
            DateNow = new DateNowClass();
            DateNow.timer.Start();
        }

        /// <summary>
        /// Runs when the input timer ends. An empty editor only hides the top view and sends
        /// nothing. Otherwise it replaces the shared outgoing message with a typing notice and
        /// pushes it.
        /// </summary>
        private void TimerInputTextChatCongViec_TimeEndEvent(object sender, object e)
        {
            if (BoxEntryMessage.Text.Length == 0)
            {
                topView.IsVisible = false;
                return;
            }
            var st = new MessageForJsClass
            {
                ActionType = AppConstants.actionType.TypeSteed,
                Key = App.KeyPress.KeyPressCongViec,
                ChatType = AppConstants.ChatType.groupToPrivate,
                Id = App.tbEmployee.EmployeeID,
                Fullname = App.tbEmployee.FullName,
                NguoiNhan = NguoiThucHien,
            };
            // This overwrites the object created in the constructor, so the RoomID set by the
            // conversationId setter is not carried into the typing notice. The editor's
            // SendMessageForJsEvent stays wired to the earlier instance.
            sendMessageForPageLogin = st;

            startSignalR();
        }

        string pathSave;
        /// <summary>
        /// The path is built once per page from the temp folder and the employee's connection id,
        /// then reused. The message is sent only while the client reports the app as running, and
        /// the connection is reloaded first if it was closed. Send failures are swallowed, but the
        /// message is written to the file either way.
        /// </summary>
        public async void startSignalR()
        {
            if (pathSave == null)
                pathSave = $"{Path.GetTempPath()}{App.tbEmployee.ConnectionID}";
            if (App.Client.IsRunningApp)
            {
                if (App.Client.IsClosed())
                    await App.Client.LoadData(pathSave, null);
                try
                {
                    string st = sendMessageForPageLogin.SetValueToJSon();
                    await App.Client.Invoke(st);
                }
                catch { }
            }
            // This runs even when the app is not running or the send threw, so the file always
            // holds the last message this page tried to send.
            SaveDataFile(pathSave);
        }

        /// <summary>
        /// The write is posted to the main thread, so it happens after this method returns. The
        /// file is overwritten each time, leaving one JSON line. The explicit Close is redundant
        /// inside the using block but does no harm.
        /// </summary>
        void SaveDataFile(string pathSave)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                using (StreamWriter sw = new StreamWriter(pathSave))
                {
                    sw.WriteLine(sendMessageForPageLogin.SetValueToJSon());

                    sw.Close();
                }
            });
        }
        /// <summary>
        /// Hides the top view about one second after typing starts. The flag makes calls that
        /// arrive during the delay return at once, so only one hide is pending. The finally block
        /// clears the flag even if setting visibility throws.
        /// </summary>
        async void HideMenuDocument()
        {
            try
            {
                if (isHideMenuDocument)
                    return;

                isHideMenuDocument = true;

                await Task.Delay(1000);
                topView.IsVisible = false;
            }
            finally
            {
                isHideMenuDocument = false;
            }
        }
        /// <summary>
        /// On each edit the top view is shown and a delayed hide is scheduled. The typing timer is
        /// restarted so the notice fires only after input pauses. A failure to start the timer is
        /// ignored so it cannot break text entry.
        /// </summary>
        private void BoxEntryMessage_OnEditorTextChangedEvent(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue.Length == 0)
            {
                topView.IsVisible = false;
                return;
            }
            topView.IsVisible = true;
            HideMenuDocument();
            try
            {
                timerInputTextChatCongViec.starTimerInput();
            }
            catch { }
        }

        #region CheckConversationExist
        /// <summary>
        /// KetQua 1, 2 and 3 mark a task conversation. 1 and 2 are read-only, 3 is writable, and 2
        /// also hides the interaction menu. The short delay lets getRoomID's enabling of
        /// btnMenuTuongTac happen first so the hide wins. Any other nonzero value returns with no
        /// change. Only 0 goes on to the private-chat path.
        /// </summary>
        async Task CheckState(ChatModel md)
        {
            if (md.KetQua == 1)
            {
                BoxEntryMessage.IsEnabled = false;
                IsChatNhom = AppConstants.ChatType.groupToGroup;
                await getRoomID(md);
            }
            else if (md.KetQua == 2)
            {
                BoxEntryMessage.IsEnabled = false;
                IsChatNhom = AppConstants.ChatType.groupToGroup;
                await getRoomID(md);
                await Task.Delay(100);
                btnMenuTuongTac.IsVisible = false;
            }
            else if (md.KetQua == 3)
            {
                BoxEntryMessage.IsEnabled = true;
                IsChatNhom = AppConstants.ChatType.groupToGroup;
                await getRoomID(md);
            }
            // Only KetQua 0 reaches the private path. Its order matters: the private-conversation
            // check sets whether the editor is enabled before the private conversation is posted.
            if (md.KetQua != 0)
                return;
            // Message text width leaves 70 units of the screen for the avatar column and padding.
            // For example, a 360-wide screen gives 290.
            widthText = App.GetWidth() - 70;
            lblMessageContent.FontSize = 14;
            await getEmployNameChat();
            IsChatNhom = AppConstants.ChatType.groupToPrivate;
            await getConversationID();
        }
        /// <summary>
        /// Posts the group conversation for a task. The user list holds the current employee alone
        /// when no partner is known, or otherwise the employee, EmployeeID1 and the creator,
        /// comma-separated. ManageID ties the room to the task. On 404 or 401 it shows a message
        /// and leaves the menu and realtime flag untouched.
        /// </summary>
        async Task getRoomID(ChatModel cvItemItem)
        {
            if (_ChatController == null)
                _ChatController = new ChatController();
            roomParams = new QLCV_Conversation();
            roomParams.Type = AppConstants.ChatType.groupToGroup;
            if (NguoiThucHien == null)
                roomParams.UserList = App.tbEmployee.EmployeeID.ToString();
            else
            {

                // Ids are concatenated as-is, so a null EmployeeID1 or CreatedBy leaves an empty
                // slot, for example "5,,7".
                roomParams.UserList = App.tbEmployee.EmployeeID.ToString() + "," + cvItemItem.EmployeeID1 + "," + cvItemItem.CreatedBy;
                roomParams.GroupName = Title;
            }
            roomParams.ManageID = cvItemItem.ChatCongViecID.ToString();
            message = await _ChatController.PostConversation(roomParams);
            if (message.MessageCode == 404)
            {
                MessageBox.Show("Không tìm thấy dữ liệu !");
                return;
            }
            else if (message.MessageCode == 401)
            {
                MessageBox.Show("Token hết hạn !");
                return;
            }
            isOpenSignalR = true;
            btnMenuTuongTac.IsEnabled = true;
            DataNotRows.IsVisible = true;
            return;
        }
        /// <summary>
        /// Checks whether a private conversation exists between the current employee and
        /// NguoiThucHien. 404 or 1 enables typing, 0 disables it, and 401 reports an expired token
        /// and leaves the editor unchanged.
        /// </summary>
        async Task getEmployNameChat()
        {
            roomParams = new QLCV_Conversation();
            roomParams.Type = "private";
            // A null NguoiThucHien here gives a list with a trailing comma, for example "5,".
            roomParams.UserList = App.tbEmployee.EmployeeID + "," + NguoiThucHien;

            if (_ChatController == null)
                _ChatController = new ChatController();

            message = await _ChatController.CheckConversationPrivate(roomParams.UserList);
            if (message.MessageCode == 404 || message.MessageCode == 1)
            {
                BoxEntryMessage.IsEnabled = true;
                return;
            }
            if (message.MessageCode == 401)
            {
                MessageBox.Show("Token hết hạn !");
                return;
            }
            else if (message.MessageCode == 0)
            {
                BoxEntryMessage.IsEnabled = false;
            }
            return;
        }
        /// <summary>
        /// Creates or fetches the private conversation. With no partner the user list is the
        /// current employee alone. Errors only show a message; the result is kept in message and
        /// not otherwise used here.
        /// </summary>
        async Task getConversationID()
        {
            roomParams = new QLCV_Conversation();
            if (NguoiThucHien == null)
                roomParams.UserList = App.tbEmployee.EmployeeID.ToString();
            else
                roomParams.UserList = App.tbEmployee.EmployeeID.ToString() + "," + NguoiThucHien;
            roomParams.Type = AppConstants.ChatType.groupToPrivate;
            if (_ChatController == null)
                _ChatController = new ChatController();

            message = await _ChatController.PostConversation(roomParams);
            if (message.MessageCode == 404)
            {
                MessageBox.Show("Không tìm thấy dữ liệu !");
                return;
            }
            else if (message.MessageCode == 401)
            {
                MessageBox.Show("Token hết hạn !");
                return;
            }
            return;
        }
        #endregion

        #region Reload
        void CheckMessageWhenDowload()
        {
            reLoadData = new Command(Reload);
        }
        /// <summary>
        /// Pull-to-refresh only deletes the local conversation record. The RemoveConversation task
        /// is not awaited, so the refresh command returns before the delete finishes.
        /// </summary>
        void Reload()
        {
            RemoveConversation();
        }
        #endregion
        /// <summary>
        /// Adds a local record for the conversation only if none exists with that id, so calling it
        /// twice never creates duplicates. Name and Type take whatever NguoiThucHien and IsChatNhom
        /// hold at call time.
        /// </summary>
        public async Task saveConversation(string ConversationID)
        {
            var env = DependencyService.Get<IEnvironment>();
            using (var realm = Realm.GetInstance(env.GetRealmPath()))
            {
                var value = realm.Find<QLCV_Conversation>(ConversationID);
                if (value != null)
                    return;
                realm.Write(() =>
                {
                    QLCV_Conversation checkListDetail = new QLCV_Conversation()
                    {
                        ConversationID = ConversationID,
                        Name = NguoiThucHien,
                        Type = IsChatNhom,
                    };
                    realm.Add(checkListDetail);
                });
            }
        }
        #region ctorchat
        IEnumerable<ChatModel> _list;
        /// <summary>
        /// Setting the list publishes it to the view model and picks a driving item. While no
        /// conversation id is known, that is the first item with KetQua 3, otherwise just the first
        /// item. CheckState is started without awaiting, so the setter returns before the server
        /// calls finish.
        /// </summary>
        public IEnumerable<ChatModel> list
        {
            set
            {
                // _list is assigned before the null test below, so that test sees the new value.
                // With a non-null value, saveConversation is never reached here.
                _list = value;

                bindingContextLogin.viewModel.ListChat = value;
                ChatModel cvItemItem = null;
                if (checkhaveRealdData)
                {
                    // Where throws on a null value, so the list must never be set to null.
                    cvItemItem = value.Where(s => s.KetQua == 3).FirstOrDefault();
                    if (cvItemItem != null && _list == null)
                    {
                        saveConversation(cvItemItem.RoomID);
                    }
                }
                else
                {
                    cvItemItem = value.FirstOrDefault();
                }

                if (cvItemItem != null)
                {
                    // The first item only supplies the room id and partner name when they are
                    // still unset; values set from outside are kept.
                    if (conversationId == null)
                        conversationId = cvItemItem.RoomID;
                    if (NguoiThucHien == null)
                        NguoiThucHien = cvItemItem.CreatorName;
                    bindingContextLogin.IsLoading = false;
                    CheckState(cvItemItem);
                }
                isHaveItem = false;
            }
        }
        async Task RemoveConversation()
        {
            var env = DependencyService.Get<IEnvironment>();
            using (var realm = Realm.GetInstance(env.GetRealmPath()))
            {
                var conversation = realm.Find<QLCV_Conversation>(conversationId);
                if (conversation == null)
                    return;
                realm.Write(() =>
                {
                    realm.Remove(conversation);
                });
            }
        }
        bool checkhaveRealdData;
        bool isHaveItem;
        string _conversationId;
        /// <summary>
        /// Null marks the conversation as still unknown, so the next list assignment will look for
        /// a KetQua 3 item. A real id is passed to the outgoing message and the view model. If
        /// messages are already loaded it stops there. Otherwise it sets up the empty-room state
        /// and clears the unknown flag, and it sets the theme colour only when the id was known
        /// from the start.
        /// </summary>
        public string conversationId
        {
            get
            {
                return _conversationId;
            }
            set
            {
                _conversationId = value;
                if (value == null)
                {
                    checkhaveRealdData = true;
                    return;
                }
                // sendMessageForPageLogin must already exist before this runs, which the
                // constructor guarantees.
                sendMessageForPageLogin.RoomID = value;
                bindingContextLogin.viewModel.RoomID = value;
                // Count() enumerates the sequence again, so a lazy list may be evaluated more than
                // once.
                if (_list != null && _list.Count() > 0)
                    return;
                bindingContextLogin.viewModel.RoomID = value;
                bindingContextLogin.viewModel.EmployName = App.tbEmployee.FullName;


                if (checkhaveRealdData == true || isHaveItem)
                {
                    checkhaveRealdData = false;
                    return;
                }
                DependencyService.Get<IEnvironment>().SetMainSmailColor(yourBlogShares.BackgroundColor);
            }
        }

        IChatController _ChatController;
        public IChatController ChatController
        {
            set
            {
                _ChatController = value;
            }
        }
        QLCV_Conversation roomParams;
        public QLCV_Conversation RoomParams
        {
            set
            {
                roomParams = value;
            }
        }
        string conversationName;
        public string ConversationName
        {
            set
            {
                conversationName = value;
            }
        }
        #endregion

        /// <summary>
        /// Looks up the page resources first, then the application resources. It returns null when
        /// the key is missing, so the callers' `as` casts give a null converter or font instead of
        /// throwing.
        /// </summary>
        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// The thumbnail is a fixed 80x80 image centred by proportional position. The play overlay
        /// is sized at half the layout in both directions, so it scales with the cell.
        /// </summary>
        AbsoluteLayout CreateVideoClipLayout()
        {
            var layout = new AbsoluteLayout();
            layout.Children.Add(new CachedImage
            {
                Source = "VideoClip.png",
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                CacheType = FFImageLoading.Cache.CacheType.Memory,
            }, new Rectangle(0.5, 0.5, 80, 80), AbsoluteLayoutFlags.PositionProportional);
            layout.Children.Add(new CachedImage
            {
                CacheType = FFImageLoading.Cache.CacheType.All,
                Source = "icon_play_overlay.png",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            }, new Rectangle(0.5, 0.5, 0.5, 0.5), AbsoluteLayoutFlags.All);
            return layout;
        }

        /// <summary>
        /// On iOS the tap and long-tap handlers sit on the frame: a gesture recognizer for tap and
        /// the effect for long-tap. Both bind to commands on LvViewChat's context, because a cell's
        /// own context is the message.
        /// </summary>
        Frame CreateIosVideoFrame()
        {
            var frame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                Padding = new Thickness(5),
                CornerRadius = 5,
                Content = CreateVideoClipLayout()
            };
            frame.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            frame.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            frame.GestureRecognizers.Add(tapGestureRecognizer);
            frame.Effects.Add(new TappedAndLongTappedEffect());
            return frame;
        }

        /// <summary>
        /// On Android both tap and long-tap go through the effect on the inner layout, each with
        /// the message as parameter; no gesture recognizer is added.
        /// </summary>
        Frame CreateAndroidVideoFrame()
        {
            var content = CreateVideoClipLayout();
            content.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            content.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
            content.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            content.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
            content.Effects.Add(new TappedAndLongTappedEffect());

            return new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                Padding = new Thickness(5),
                CornerRadius = 5,
                Content = content
            };
        }

        DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                var dataTemplate = new Grid
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition{ Height = GridLength.Auto},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition{ Width = new GridLength(40, GridUnitType.Absolute) },
                    },
                };

                var activityView = new ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                };
                // The spinner runs and shows while IsShowDelete is false, so it appears as an
                // in-progress indicator.
                activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsShowDelete", converter: new DaoNguocBoolConverter());
                activityView.SetBinding(VisualElement.IsVisibleProperty, "IsShowDelete", converter: new DaoNguocBoolConverter());

                var messageContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        activityView
                    }
                };
                // The video content shows only for messages that are not deleted. The deleted
                // notice below binds to the same IsDelete without inverting, so exactly one of the
                // two is visible.
                messageContent.SetBinding(VisualElement.IsVisibleProperty, "IsDelete", converter: FindResource("daoNguocBool") as IValueConverter);
                if (Device.RuntimePlatform == Device.iOS)
                    messageContent.Children.Add(CreateIosVideoFrame());
                else if (Device.RuntimePlatform == Device.Android)
                    messageContent.Children.Add(CreateAndroidVideoFrame());

                var deletedFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5),
                    CornerRadius = 10,
                    Content = new Label
                    {
                        Text = "Tin nhắn này đã bị xóa",
                        FontAttributes = FontAttributes.Italic,
                        TextColor = Color.Gray
                    }
                };
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");

                var viewerLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11,
                };
                // The seen count is shown only when the checkCount converter allows it; the text
                // reads, for example, "3 người đã xem". A tap runs the ViewerMessage command and
                // also the eventShowListUser handler.
                viewerLabel.SetBinding(VisualElement.IsVisibleProperty, "ViewerNumber", converter: FindResource("checkCount") as IValueConverter);
                viewerLabel.SetBinding(Label.TextProperty, "ViewerNumber", stringFormat: "{0} người đã xem");
                var viewerTapGestureRecognizer = new TapGestureRecognizer();
                viewerTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: LvViewChat));
                viewerTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                viewerTapGestureRecognizer.Tapped += eventShowListUser;
                viewerLabel.GestureRecognizers.Add(viewerTapGestureRecognizer);

                var resendIcon = new Label
                {
                    Text = "refresh",
                    FontFamily = FindResource("MaterialIcons") as string,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35,
                };
                Grid.SetColumn(resendIcon, 1);
                var resendTapGestureRecognizer = new TapGestureRecognizer();
                resendTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: LvViewChat));
                resendTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                resendIcon.GestureRecognizers.Add(resendTapGestureRecognizer);

                var resendView = new TappedViewAnimation
                {
                    Content = resendIcon
                };
                // The resend icon and the error text both bind visibility straight to sended, so
                // they appear and disappear together.
                resendView.SetBinding(VisualElement.IsVisibleProperty, "sended", BindingMode.TwoWay);

                var errorLabel = new Label
                {
                    TextColor = Color.Red,
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = " Lỗi! Gửi lại.",
                };
                errorLabel.SetBinding(VisualElement.IsVisibleProperty, "sended", BindingMode.TwoWay);
                // The info row uses columns 0, 1, 2 and 4. Column 3 stays empty and sizes to zero
                // because it is Auto.
                Grid.SetColumn(errorLabel, 2);

                var dateLabel = new Label
                {
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                Grid.SetColumn(dateLabel, 4);
                dateLabel.SetBinding(Label.TextProperty, "StrDate");

                var infoGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                    },
                    Children =
                    {
                        viewerLabel,
                        resendView,
                        errorLabel,
                        dateLabel
                    }
                };
                Grid.SetRow(infoGrid, 1);

                dataTemplate.Children.Add(new Grid
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition{ Height = GridLength.Auto},
                        new RowDefinition{ Height = GridLength.Auto}
                    },
                    Children =
                    {
                        messageContent,
                        deletedFrame,
                        infoGrid
                    }
                });

                // The avatar sits bottom-aligned in the 40-wide second column. Its bottom margin
                // of 24 lifts it above the info row, so it lines up with the message bubble.
                var avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 0, 24),
                    CacheType = FFImageLoading.Cache.CacheType.Memory,
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LoadingPlaceholder = "profile.png",
                    Transformations =
                    {
                        new CircleTransformation
                        {
                            BorderSize = 3,
                            BorderHexColor = "#FFFFFF"
                        }
                    }
                };
                Grid.SetColumn(avatar, 1);
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                dataTemplate.Children.Add(avatar);

                return new ViewCell { View = dataTemplate };
            });
        }
    }

}
