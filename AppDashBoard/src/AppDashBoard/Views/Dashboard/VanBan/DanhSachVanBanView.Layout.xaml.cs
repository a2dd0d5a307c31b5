/*
 * Builds the document-list page in code and binds its controls to properties and commands of the
 * page's binding context. A horizontal strip of four tab buttons, shown only while IsPhuluc is
 * true, sends "1" to "4" through ClickModule. Below it, the empty-result view and the loader share
 * row 1, the list fills row 2 and a load-more indicator sits in row 3. Each row cell comes from
 * LoadItemTemplate and reaches the page's commands through the list.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Extensions;
using AppDashBoard.ViewModels.Dashboard.VanBan;
using Acr.UserDialogs;
using AppDashBoard.Interfaces;
using Plugin.FileManager;
using FFImageLoading.Forms;
using AppDashBoard.Converters;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.CustomCell.Partial;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    public partial class DanhSachVanBanView : ContentPage
    {
        private Button btnxuly;
        private Button btnphoihop;
        private Button btntheodoi;
        private Button btndauxuly;
        /// <summary>
        /// Kept as a field so that row cells, whose own binding context is a single item, can bind
        /// to commands on the list's BindingContext.
        /// </summary>
        private ListView list;

        /// <summary>
        /// The modal overlay is added to the AbsoluteLayout after the grid, so it draws over the
        /// whole page while IsModalCopy is true.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Danh sách văn bản";

            var rootLayout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(rootLayout, true);

            var mainGrid = new Grid { RowSpacing = 0 };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var tabFrame = new Frame { Padding = new Thickness(0) };
            tabFrame.SetBinding(IsVisibleProperty, "IsPhuluc");

            var tabScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Padding = new Thickness(5)
            };

            var tabGrid = new Grid { Padding = new Thickness(0) };
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });

            btnxuly = new Button
            {
                StyleId = "btnxuly",
                Text = "Xử lý",
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                CommandParameter = "1"
            };
            btnxuly.SetBinding(Button.CommandProperty, "ClickModule");
            btnxuly.Clicked += Xuly_Clicked;
            tabGrid.Children.Add(btnxuly);

            btnphoihop = new Button
            {
                StyleId = "btnphoihop",
                Text = "Phối hợp",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                TextColor = Color.White,
                CommandParameter = "2"
            };
            Grid.SetColumn(btnphoihop, 1);
            btnphoihop.SetBinding(Button.CommandProperty, "ClickModule");
            btnphoihop.Clicked += btnphoihop_Clicked;
            tabGrid.Children.Add(btnphoihop);

            btntheodoi = new Button
            {
                StyleId = "btntheodoi",
                Text = "Theo dõi",
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                CommandParameter = "3"
            };
            Grid.SetColumn(btntheodoi, 2);
            btntheodoi.SetBinding(Button.CommandProperty, "ClickModule");
            btntheodoi.Clicked += btntheodoi_Clicked;
            tabGrid.Children.Add(btntheodoi);

            btndauxuly = new Button
            {
                StyleId = "btndauxuly",
                Text = "Đã xử lý",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                TextColor = Color.White,
                CommandParameter = "4"
            };
            Grid.SetColumn(btndauxuly, 3);
            btndauxuly.SetBinding(Button.CommandProperty, "ClickModule");
            btndauxuly.Clicked += btndauxuly_Clicked;
            tabGrid.Children.Add(btndauxuly);

            tabScroll.Content = tabGrid;
            tabFrame.Content = tabScroll;
            mainGrid.Children.Add(tabFrame);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            mainGrid.Children.Add(noResultView);

            var loadingView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(loadingView, 1);
            loadingView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            loadingView.SetBinding(IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(loadingView);

            list = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "list",
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent
            };
            list.SetBinding(ListView.ItemsSourceProperty, "DanhSachVanBan");
            Grid.SetRow(list, 2);
            list.SetBinding(IsVisibleProperty, "IsHaveData");
            list.Behaviors.Add(new InfiniteScrollBehavior());
            list.ItemTemplate = new DataTemplate(LoadItemTemplate);
            mainGrid.Children.Add(list);

            var loadingMoreView = new Activity_ListView();
            Grid.SetRow(loadingMoreView, 3);
            loadingMoreView.SetBinding(IsVisibleProperty, "IsLoading");
            mainGrid.Children.Add(loadingMoreView);

            rootLayout.Children.Add(mainGrid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }

        /// <summary>
        /// One document row: numbers, summary, dates, source and state, then the actions the view
        /// model offers for it (detail on tap; finish, processing note, forward).
        /// </summary>
        private object LoadItemTemplate()
        {
            var stack = new StackLayout { Padding = new Thickness(10, 5), Spacing = 2 };
            void Line(string path, string format)
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
                stack.Children.Add(label);
            }
            Line("SoDen", "Số đến: {0}");
            Line("SoVanBan", "Số văn bản: {0}");
            Line("TrichYeu", "{0}");
            // A date is formatted day first; for example, 5 March 2024 shows as 05/03/2024.
            Line("NgayDen", "Ngày đến: {0:dd/MM/yyyy}");
            Line("HanXuLy", "Hạn xử lý: {0:dd/MM/yyyy}");
            Line("TenNoiPhatHanh", "Nơi phát hành: {0}");
            Line("TrangThai", "Trạng thái: {0}");
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoChiTiet", source: list));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            stack.GestureRecognizers.Add(tap);
            var actions = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var (text, command) in new[] { ("Kết thúc", "goXuLyKetThuc"), ("Nội dung xử lý", "goNhapNoiDungXL"), ("Chuyển", "goChuyenVanBan") })
            {
                var button = new Button { Text = text };
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext." + command, source: list));
                // The "." path passes the row's own item to the command.
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                actions.Children.Add(button);
            }
            stack.Children.Add(actions);
            return new ViewCell { View = stack };
        }
    }
}
