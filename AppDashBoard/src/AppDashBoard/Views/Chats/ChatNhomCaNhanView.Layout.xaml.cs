/*
 * Builds the group chat page in code: a title bar bound to the view model, a message list with a
 * template selector given incoming and outgoing text, image, video and file templates, a reply
 * preview and input bar, and hidden overlays stacked above the chat in a RelativeLayout.
 */
using System;
using AppDashBoard.Extensions;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Services;
using AppDashBoard.ViewModels.Chats;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView :CustomRenderers.KeyboardResizingAwareContentPage
    {
        private StackLayout showListUser;
        private Grid MenuContentLayout;
        private ListView LvViewChat;
        private CustomRenderers.MaterialFrame scrolBottom;
        private Label txtNumber;
        private CustomCell.Partial.ModalTapTin mdl_taptin;
        private StackLayout stackContainFilter;
        private StackLayout frameViewer;

        public ChatNhomCaNhanView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The constraint is re-evaluated at layout from the parent's width, so ParentWidth(1)
        /// fills it and ParentWidth(0) pins to the left edge.
        /// </summary>
        private static Constraint ParentWidth(double factor)
        {
            return Constraint.RelativeToParent(parent => parent.Width * factor);
        }

        private static Constraint ParentHeight(double factor)
        {
            return Constraint.RelativeToParent(parent => parent.Height * factor);
        }

        /// <summary>
        /// Later rootLayout children draw above earlier ones, so overlays added after
        /// MenuContentLayout cover the chat when visible.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = (Color)Application.Current.Resources["Color_Bg_Chat"];

            // Navigation bar title
            var titleGrid = new Grid { RowSpacing = 0 };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var backLayout = new StackLayout { WidthRequest = Device.RuntimePlatform == Device.iOS ? 20 : 0 };
            Grid.SetRowSpan(backLayout, 2);
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "GoBack");
            backLayout.GestureRecognizers.Add(backTap);
            titleGrid.Children.Add(backLayout);

            showListUser = new StackLayout { Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetColumn(showListUser, 1);
            var listUserTap = new TapGestureRecognizer();
            listUserTap.SetBinding(TapGestureRecognizer.CommandProperty, "EventGoThanhVien");
            listUserTap.Tapped += eventShowListUser;
            showListUser.GestureRecognizers.Add(listUserTap);

            var titleLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 18,
                LineBreakMode = LineBreakMode.NoWrap,
                Margin = new Thickness(0)
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            showListUser.Children.Add(titleLabel);

            var memberCountLabel = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0),
                TextColor = Color.White
            };
            memberCountLabel.SetBinding(Label.TextProperty, "SoLuong", stringFormat: "{0} thành viên");
            showListUser.Children.Add(memberCountLabel);
            titleGrid.Children.Add(showListUser);

            NavigationPage.SetTitleView(this, titleGrid);

            var moreMenuItem = new ToolbarItem
            {
                Icon = "ic_moremenu_white.png",
                Priority = 0,
                Order = ToolbarItemOrder.Primary
            };
            moreMenuItem.Clicked += closedModal;
            moreMenuItem.SetBinding(MenuItem.CommandProperty, "OnClicked");
            ToolbarItems.Add(moreMenuItem);

            // Message templates
            var chatIncoming = new DataTemplate(LoadChatIncomingTemplate);
            Resources.Add("ChatIncoming", chatIncoming);
            var chatOutgoing = new DataTemplate(LoadChatOutgoingTemplate);
            Resources.Add("ChatOutgoing", chatOutgoing);
            var chatIncomingImage = new DataTemplate(LoadChatIncomingImageTemplate);
            Resources.Add("ChatIncoming_Image", chatIncomingImage);
            var chatOutgoingImage = new DataTemplate(LoadChatOutgoingImageTemplate);
            Resources.Add("ChatOutcoming_Image", chatOutgoingImage);
            var chatIncomingVideo = new DataTemplate(LoadChatIncomingVideoTemplate);
            Resources.Add("ChatIncoming_Video", chatIncomingVideo);
            var chatOutgoingVideo = new DataTemplate(LoadChatOutgoingVideoTemplate);
            Resources.Add("ChatOutcoming_Video", chatOutgoingVideo);
            var chatIncomingFile = new DataTemplate(LoadChatIncomingFileTemplate);
            Resources.Add("ChatIncoming_File", chatIncomingFile);
            var chatOutgoingFile = new DataTemplate(LoadChatOutgoingFileTemplate);
            Resources.Add("ChatOutcoming_File", chatOutgoingFile);

            var messageTemplateSelector = new CustomCell.ChatTemplateSelector
            {
                incomingDataTemplate = chatIncoming,
                outgoingDataTemplate = chatOutgoing,
                incomingDataTemplate_img = chatIncomingImage,
                outgoingDataTemplate_img = chatOutgoingImage,
                incomingDataTemplate_video = chatIncomingVideo,
                outgoingDataTemplate_video = chatOutgoingVideo,
                incomingDataTemplate_file = chatIncomingFile,
                outgoingDataTemplate_file = chatOutgoingFile
            };
            Resources.Add("MessageTemplateSelector", messageTemplateSelector);

            var rootLayout = new RelativeLayout();
            CompressedLayout.SetIsHeadless(rootLayout, true);

            // Main chat area
            MenuContentLayout = new Grid { Padding = new Thickness(0, 10, 0, 0), RowSpacing = 0 };
            RelativeLayout.SetXConstraint(MenuContentLayout, ParentWidth(0));
            RelativeLayout.SetYConstraint(MenuContentLayout, ParentHeight(0));
            RelativeLayout.SetWidthConstraint(MenuContentLayout, ParentWidth(1));
            RelativeLayout.SetHeightConstraint(MenuContentLayout, ParentHeight(1));
            var hideKeyboardTap = new TapGestureRecognizer();
            hideKeyboardTap.Tapped += Hide_KeyBoard;
            MenuContentLayout.GestureRecognizers.Add(hideKeyboardTap);
            MenuContentLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            MenuContentLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MenuContentLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            LvViewChat = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                BackgroundColor = (Color)Application.Current.Resources["Color_Bg_Chat"],
                IsPullToRefreshEnabled = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = messageTemplateSelector,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            LvViewChat.SetBinding(ListView.RefreshCommandProperty, "LoadMoreMessage");
            LvViewChat.ItemTapped += LvViewChat_ItemTapped;
            LvViewChat.SetBinding(ListView.ItemsSourceProperty, "CurrencyList");
            LvViewChat.ItemAppearing += LvViewChat_ItemAppearing;
            LvViewChat.SetBinding(ListView.IsRefreshingProperty, "IsLoading");
            MenuContentLayout.Children.Add(LvViewChat);

            scrolBottom = new CustomRenderers.MaterialFrame
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 5, 15),
                IsVisible = false,
                VerticalOptions = LayoutOptions.End,
                HasShadow = false,
                CornerRadius = 27,
                BorderColor = Color.FromHex("#E2E6E9"),
                Padding = new Thickness(5)
            };
            scrolBottom.SetValue(CustomRenderers.MaterialFrame.ElevationProperty, 8f);
            Grid.SetRow(scrolBottom, 0);
            var scrollBottomTap = new TapGestureRecognizer();
            scrollBottomTap.Tapped += GoScrollBottom;
            scrolBottom.GestureRecognizers.Add(scrollBottomTap);

            var scrollBottomContent = new StackLayout { WidthRequest = 45, HeightRequest = 45, Spacing = 0 };
            txtNumber = new Label
            {
                Text = "0",
                IsVisible = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            scrollBottomContent.Children.Add(txtNumber);
            scrollBottomContent.Children.Add(new Image
            {
                Source = "ic_scrolldown.png",
                WidthRequest = 20,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            scrolBottom.Content = scrollBottomContent;
            MenuContentLayout.Children.Add(scrolBottom);

            var loadingView = new ActivityView { VerticalOptions = LayoutOptions.Center };
            loadingView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            loadingView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            MenuContentLayout.Children.Add(loadingView);

            // Reply preview and input bar
            var inputLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(inputLayout, 1);

            var replyFrame = new Frame { HasShadow = false, Padding = new Thickness(10, 5) };
            replyFrame.SetBinding(VisualElement.IsVisibleProperty, "IsShowReply");

            var replyGrid = new Grid { RowSpacing = 0 };
            replyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            replyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            replyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            replyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var replyNameLabel = new Label
            {
                FontSize = 14,
                Style = (Style)Application.Current.Resources["LabelBold"]
            };
            replyNameLabel.SetBinding(Label.TextProperty, "FullName_Reply");
            replyGrid.Children.Add(replyNameLabel);

            var replyTextLabel = new Label
            {
                FontSize = (double)Application.Current.Resources["SizeSmall"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            replyTextLabel.SetBinding(Label.TextProperty, "TextCopy");
            Grid.SetRow(replyTextLabel, 1);
            replyGrid.Children.Add(replyTextLabel);

            var closeReplyLabel = new Label
            {
                Text = "close",
                FontFamily = ChatFont.Name(Application.Current.Resources["MaterialIcons"]),
                FontSize = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(closeReplyLabel, 1);
            Grid.SetRowSpan(closeReplyLabel, 2);
            var closeReplyTap = new TapGestureRecognizer();
            closeReplyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            closeReplyLabel.GestureRecognizers.Add(closeReplyTap);
            replyGrid.Children.Add(closeReplyLabel);

            replyFrame.Content = replyGrid;
            inputLayout.Children.Add(replyFrame);

            var chatInputBar = new CustomCell.Partial.ChatInputBarView();
            chatInputBar.ChooseFile += click_Chonfile;
            chatInputBar.HideModalFile += click_HideModalFile;
            inputLayout.Children.Add(chatInputBar);
            MenuContentLayout.Children.Add(inputLayout);

            mdl_taptin = new CustomCell.Partial.ModalTapTin { IsVisible = false };
            Grid.SetRow(mdl_taptin, 2);
            mdl_taptin.HideModalFile += click_HideModalFile;
            MenuContentLayout.Children.Add(mdl_taptin);

            ((System.Collections.Generic.ICollection<View>)rootLayout.Children).Add(MenuContentLayout);

            // Dimmed overlay
            stackContainFilter = new StackLayout
            {
                IsVisible = false,
                BackgroundColor = Color.FromHex("#C0808080")
            };
            RelativeLayout.SetWidthConstraint(stackContainFilter, ParentWidth(1));
            RelativeLayout.SetHeightConstraint(stackContainFilter, ParentHeight(1));
            var closeViewerTap = new TapGestureRecognizer();
            closeViewerTap.Tapped += closedModalViewer;
            stackContainFilter.GestureRecognizers.Add(closeViewerTap);
            ((System.Collections.Generic.ICollection<View>)rootLayout.Children).Add(stackContainFilter);

            var modalOptionRight = new CustomCell.Partial.ModalOptionRight
            {
                BackgroundColor = Color.FromHex("#C0808080")
            };
            modalOptionRight.SetBinding(VisualElement.IsVisibleProperty, "IsModalRight");
            RelativeLayout.SetXConstraint(modalOptionRight, ParentWidth(0));
            RelativeLayout.SetYConstraint(modalOptionRight, ParentHeight(0));
            RelativeLayout.SetWidthConstraint(modalOptionRight, ParentWidth(1));
            RelativeLayout.SetHeightConstraint(modalOptionRight, ParentHeight(1));
            ((System.Collections.Generic.ICollection<View>)rootLayout.Children).Add(modalOptionRight);

            var modalCopy = new CustomCell.Partial.ModalCopy
            {
                BackgroundColor = Color.FromHex("#C0909090")
            };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            RelativeLayout.SetXConstraint(modalCopy, ParentWidth(0));
            RelativeLayout.SetYConstraint(modalCopy, ParentHeight(0));
            RelativeLayout.SetWidthConstraint(modalCopy, ParentWidth(1));
            RelativeLayout.SetHeightConstraint(modalCopy, ParentHeight(1.08));
            var closeCopyTap = new TapGestureRecognizer();
            closeCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeCopyTap);
            ((System.Collections.Generic.ICollection<View>)rootLayout.Children).Add(modalCopy);

            // Media viewer
            frameViewer = new StackLayout
            {
                IsVisible = false,
                BackgroundColor = Color.Transparent
            };
            RelativeLayout.SetXConstraint(frameViewer, ParentWidth(0));
            RelativeLayout.SetYConstraint(frameViewer, ParentHeight(0.12));
            RelativeLayout.SetWidthConstraint(frameViewer, ParentWidth(1));
            RelativeLayout.SetHeightConstraint(frameViewer, ParentHeight(0.94));
            frameViewer.Children.Add(new Frame
            {
                Padding = new Thickness(5),
                BackgroundColor = Color.FromHex("#FAFAFA"),
                CornerRadius = 20,
                Content = new CustomCell.Partial.ModalViewer()
            });
            ((System.Collections.Generic.ICollection<View>)rootLayout.Children).Add(frameViewer);

            Content = rootLayout;
        }
        
    }
}
