/*
 * Builds the task-assignment list page in code: search bar, empty-result view, infinitely
 * scrolling list and loading indicators, overlaid by copy and option modals and a return-reason
 * popup, all wired by binding names.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.ViewModels;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_TT_ListView : ContentPage
    {
        private ListView listGiaoViec;
        private CustomEditor TextNoiDung;

        /// <summary>
        /// Runs lazily for each row, after InitializeComponent has assigned listGiaoViec; each pair
        /// maps a button caption to a command name.
        /// </summary>
        private ViewCell LoadItemTemplate() => GiaoViecRowTemplate.Create(listGiaoViec,
            ("Chi tiết", "GoDetail"), ("Duyệt", "GoDuyetGiaoViec"), ("Trả lại báo cáo", "GoTraLaiGiaoViec"),
            ("Tác vụ", "GoOption"), ("Phân công", "GoPhanCongGiaoViec"));

        private void InitializeComponent()
        {
            Title = "Danh sách giao việc";

            var refreshItem = new ToolbarItem { Icon = "ic_refresh_white.png" };
            refreshItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
            ToolbarItems.Add(refreshItem);

            var rootLayout = new AbsoluteLayout();

            var mainGrid = new Grid { RowSpacing = 0 };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.Style = (Style)Application.Current.Resources["GridVPTT"];
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var searchView = new TimKiem_InputView { HeightRequest = 55 };
            searchView.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            mainGrid.Children.Add(searchView);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            mainGrid.Children.Add(noResultView);

            listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement);
            listGiaoViec.SetBinding(ListView.ItemsSourceProperty, "ListData");
            listGiaoViec.HasUnevenRows = true;
            Grid.SetRow(listGiaoViec, 2);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            listGiaoViec.SeparatorVisibility = SeparatorVisibility.None;
            listGiaoViec.SelectionMode = ListViewSelectionMode.None;
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
            listGiaoViec.ItemTemplate = new DataTemplate(LoadItemTemplate);
            mainGrid.Children.Add(listGiaoViec);

            var loadingInitView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(loadingInitView, 2);
            loadingInitView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            loadingInitView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(loadingInitView);

            var loadingMoreView = new Activity_ListView();
            Grid.SetRow(loadingMoreView, 3);
            loadingMoreView.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            mainGrid.Children.Add(loadingMoreView);

            rootLayout.Children.Add(mainGrid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var closeCopyTap = new TapGestureRecognizer();
            closeCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeCopyTap);
            rootLayout.Children.Add(modalCopy);

            var modalTacVu = new ModalTacVu();
            modalTacVu.SetBinding(VisualElement.IsVisibleProperty, "IsModalOption");
            AbsoluteLayout.SetLayoutBounds(modalTacVu, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalTacVu, AbsoluteLayoutFlags.All);
            modalTacVu.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var closeOptionTap = new TapGestureRecognizer();
            closeOptionTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalTacVu.GestureRecognizers.Add(closeOptionTap);
            rootLayout.Children.Add(modalTacVu);

            var overlay = new BoxView();
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            overlay.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");
            overlay.Opacity = 0.8;
            overlay.BackgroundColor = Color.LightGray;
            rootLayout.Children.Add(overlay);

            var returnPopup = new Frame();
            AbsoluteLayout.SetLayoutBounds(returnPopup, new Rectangle(0, 0.5, 1, 250));
            AbsoluteLayout.SetLayoutFlags(returnPopup, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            returnPopup.HasShadow = false;
            returnPopup.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");
            returnPopup.Padding = new Thickness(5);

            var popupStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };

            var headerStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            var headerLabel = new Label
            {
                Text = "Nội dung trả lại",
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };
            headerStack.Children.Add(headerLabel);

            var closeButton = new ImageButton
            {
                Source = "unlogin.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 30,
                BackgroundColor = Color.Transparent,
                CommandParameter = "close"
            };
            closeButton.SetBinding(ImageButton.CommandProperty, "PopupCommand");
            headerStack.Children.Add(closeButton);
            popupStack.Children.Add(headerStack);

            var editorFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Padding = new Thickness(5),
                BorderColor = Color.Gray
            };
            TextNoiDung = new CustomEditor();
            TextNoiDung.SetBinding(Editor.TextProperty, "NoiDungPhanHoi");
            TextNoiDung.HorizontalOptions = LayoutOptions.Fill;
            TextNoiDung.Placeholder = "Nhập nội dung trả lại";
            TextNoiDung.PlaceholderColor = Color.FromRgb(139, 139, 139);
            TextNoiDung.HeightRequest = 150;
            editorFrame.Content = TextNoiDung;
            popupStack.Children.Add(editorFrame);

            var returnButton = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                BorderColor = Color.Gray,
                HeightRequest = 35,
                WidthRequest = 100,
                Margin = new Thickness(0, 0, 20, 0),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0)
            };
            Grid.SetColumn(returnButton, 1);
            var returnTap = new TapGestureRecognizer { CommandParameter = "tuchoi" };
            returnTap.SetBinding(TapGestureRecognizer.CommandProperty, "PopupCommand");
            returnButton.GestureRecognizers.Add(returnTap);
            var returnLabel = new Label
            {
                Text = "Trả lại",
                Style = (Style)Application.Current.Resources["LabelBold"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            returnButton.Content = returnLabel;
            popupStack.Children.Add(returnButton);

            returnPopup.Content = popupStack;
            rootLayout.Children.Add(returnPopup);

            Content = rootLayout;
        }
    }
}
