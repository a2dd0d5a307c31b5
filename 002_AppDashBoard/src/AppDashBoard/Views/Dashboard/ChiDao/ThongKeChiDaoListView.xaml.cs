using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.HanhDong.ChiThiCongViec;
using AppDashBoard.ViewModels.Menu;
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
            var templateLoader = new xn { root = this };
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, list, grid, layout, this };
            list.ItemTemplate = itemTemplate;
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

        private sealed partial class xn
        {
            internal object[] parentValues;
            internal ThongKeChiDaoListView root;
        }
    }
}
