/*
 * Builds the directive list page in code: a grid stacks an empty-result view, a loading indicator,
 * an infinite-scrolling ListView bound to DanhSachChiDao and a footer loading view, and a
 * ModalCopy overlay is layered above it. Each row comes from CreateThongKeChiDaoCell, whose tap
 * and button reach page commands through the ListView's BindingContext rather than the row item.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao
{
    // Màn hình các chỉ đạo
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeChiDaoListView : ContentPage
    {
        /// <summary>
        /// Kept as a field so the item template loader can receive the same ListView instance
        /// through parentValues.
        /// </summary>
        private ListView list;

        public ThongKeChiDaoListView()
        {
            // The code-built InitializeComponent assigns the list field before ItemTemplate is
            // set, so the cells created later can use it as their binding source.
            InitializeComponent();
        }

        /// <summary>
        /// Builds the page in code; the overlay is added after the grid so it draws on top of the
        /// list.
        /// </summary>
        private void InitializeComponent()
        {
            var homeItem = new ToolbarItem { Icon = "ic_home_white_filled.png" };
            homeItem.SetBinding(MenuItem.CommandProperty, "GoHomeCommand");
            ToolbarItems.Add(homeItem);

            var layout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(layout, true);

            var grid = new Grid
            {
                RowSpacing = 0,
                Style = (Style)Application.Current.Resources["GridVPTT"]
            };
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var emptyView = new KhongCoKetQuaView();
            Grid.SetRow(emptyView, 1);
            emptyView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            grid.Children.Add(emptyView);

            var loadingView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(loadingView, 1);
            loadingView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            loadingView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            grid.Children.Add(loadingView);

            list = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent
            };
            list.SetBinding(ListView.ItemsSourceProperty, "DanhSachChiDao");
            Grid.SetRow(list, 2);
            list.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            list.Behaviors.Add(new InfiniteScrollBehavior());
            list.ItemTemplate = new DataTemplate(CreateThongKeChiDaoCell);
            grid.Children.Add(list);

            var moreLoadingView = new Activity_ListView();
            Grid.SetRow(moreLoadingView, 3);
            moreLoadingView.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            grid.Children.Add(moreLoadingView);

            layout.Children.Add(grid);

            var modalCopy = new ModalCopy { BackgroundColor = Color.FromHex("#C0909090") };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeTap);
            layout.Children.Add(modalCopy);

            Content = layout;
        }

        /// <summary>
        /// One directive row: number and source, content, deadline, state and annotation; a tap
        /// opens the directive (the list's GoChiTiet with the row).
        /// </summary>
        private ViewCell CreateThongKeChiDaoCell()
        {
            var stack = new StackLayout { Padding = new Thickness(10, 5), Spacing = 2 };
            // Each call appends a label to the stack, so the order of the calls below is the
            // top-to-bottom order of the lines.
            Label Line(string path, string format)
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
                stack.Children.Add(label);
                return label;
            }
            Line("SoDen", "Số đến: {0}");
            Line("NoiPhatHanh", "Nơi phát hành: {0}");
            Line("NoiDung", "{0}");
            // The date is formatted as two-digit day, two-digit month, then four-digit year.
            Line("HanXuLy", "Hạn xử lý: {0:dd/MM/yyyy}");
            Line("TrangThai", "Trạng thái: {0}");
            Line("ButPhe", "Bút phê: {0}");
            var tap = new TapGestureRecognizer();
            // The row's own BindingContext is its item, so the command path starts from the
            // ListView to reach GoChiTiet.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoChiTiet", source: list));
            // "." hands the row item itself to the command.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            stack.GestureRecognizers.Add(tap);
            // The row's annotate button (the list's goChuyenVanBan with the row, as in ThongKeChiDaoListView.OtherAppApprovals's cell).
            var annotate = new Button { Text = "\uF378", FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["IonIcons"], FontSize = 24 };
            annotate.SetBinding(Button.CommandProperty, new Binding("BindingContext.goChuyenVanBan", source: list));
            annotate.SetBinding(Button.CommandParameterProperty, new Binding("."));
            stack.Children.Add(annotate);
            return new ViewCell { View = stack };
        }
    }
}
