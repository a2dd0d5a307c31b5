/*
 * Builds the task-list page in code: a search bar, a no-results view, a recycling list with
 * infinite scroll and uneven rows, loading indicators, and a copy overlay. All bindings without an
 * explicit source resolve against the page's BindingContext. Row templates use listGiaoViec as
 * their binding source to reach that view model. On iOS, the tap handlers resize a cell after it
 * is tapped.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViecListView : ContentPage
    {
        /// <summary>
        /// Set in InitializeComponent; row templates bind through its BindingContext, so it must
        /// exist before any row is built.
        /// </summary>
        private ListView listGiaoViec;

        public GiaoViecListView()
        {
            // Runs the code-built InitializeComponent below, which creates every view.
            InitializeComponent();
        }

        /// <summary>
        /// Gọi lại vẽ lại view
        /// </summary>
        void forceUpdateGrid(object sender, EventArgs e)
        {
            // Only iOS needs this: a cell in a list with uneven rows keeps its old height until
            // ForceUpdateSize is called.
            if (Device.RuntimePlatform == "iOS")
            {
                // The five Parent hops match how deep the Grid sits in the item template, so
                // changing that nesting breaks the lookup.
                ViewCell viewCell = ((sender as Grid).Parent.Parent.Parent.Parent.Parent) as ViewCell;
                // Without this call the iOS cell keeps its earlier measured height.
                viewCell.ForceUpdateSize();
            }
        }

        /// <summary>
        /// Gọi lại vẽ lại view
        /// </summary>
        void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // A Label sits one level shallower than the Grid, hence four hops to its ViewCell.
                ViewCell viewCell = ((sender as Label).Parent.Parent.Parent.Parent) as ViewCell;
                viewCell.ForceUpdateSize();
            }
        }

        /// <summary>
        /// The copy overlay is added after the grid so it draws on top, and its 1.08 height makes
        /// it extend below the page's bounds.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(Page.TitleProperty, new Binding("Title"));

            var toolbarItem = new ToolbarItem();
            toolbarItem.SetBinding(MenuItem.IconProperty, "IsTextIcon");
            toolbarItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
            ToolbarItems.Add(toolbarItem);

            var layout = new AbsoluteLayout();

            var grid = new Grid { RowSpacing = 0 };
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.Style = (Style)Application.Current.Resources["GridVPTT"];
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var timKiem = new TimKiem_InputView { HeightRequest = 55 };
            timKiem.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            grid.Children.Add(timKiem);

            var khongCoKetQua = new KhongCoKetQuaView();
            Grid.SetRow(khongCoKetQua, 1);
            khongCoKetQua.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            grid.Children.Add(khongCoKetQua);

            listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement);
            listGiaoViec.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListData");
            listGiaoViec.HasUnevenRows = true;
            Grid.SetRow(listGiaoViec, 2);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            listGiaoViec.SeparatorVisibility = SeparatorVisibility.None;
            listGiaoViec.SelectionMode = ListViewSelectionMode.None;
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());

            var itemTemplate = new DataTemplate();
            var templateLoader = new GiaoViecItemTemplate
            {
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            listGiaoViec.ItemTemplate = itemTemplate;
            grid.Children.Add(listGiaoViec);

            var activity = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activity, 2);
            activity.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activity.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            grid.Children.Add(activity);

            var activityList = new Activity_ListView();
            Grid.SetRow(activityList, 3);
            activityList.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            grid.Children.Add(activityList);

            layout.Children.Add(grid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeTap);
            layout.Children.Add(modalCopy);

            Content = layout;
        }

        private sealed partial class ItemTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// Back-reference to the page, so that template code can reach page members.
            /// </summary>
            internal GiaoViecListView root;
        }
    }
}
