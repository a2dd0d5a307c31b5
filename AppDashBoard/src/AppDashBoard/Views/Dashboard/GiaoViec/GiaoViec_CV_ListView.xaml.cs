/*
 * Builds the task-list page entirely in code. A search box, a no-result view, a paged list with an
 * infinite-scroll behavior, and two loading indicators sit in one grid. A copy modal is layered
 * over that grid in an AbsoluteLayout. Every binding path resolves against the page's
 * BindingContext. The two resize handlers exist because the list recycles cells with uneven rows,
 * and on iOS each cell must re-measure when its content changes size.
 */
using System;
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_CV_ListView : ContentPage
    {
        /// <summary>
        /// Assigned once in InitializeComponent and kept as a field so the page can reach the list
        /// after construction.
        /// </summary>
        private ListView listGiaoViec;

        public GiaoViec_CV_ListView()
        {
            InitializeComponent();
        }
        private void forceUpdateGrid(object sender, EventArgs e)
        {
            // On iOS, rows in a list with uneven rows keep their first measured height, so the
            // owning ViewCell must be told to re-measure when this grid's size changes.
            if (Device.RuntimePlatform == "iOS")
            {
                // Solution and more details here : https://github.com/xamarin/Xamarin.Forms/issues/7128
                (((Element)(sender as Grid)).Parent.Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }
        /// <summary>
        /// The label sits one level shallower than the grid, so four Parent hops reach the
        /// ViewCell; changing the row template's nesting breaks both casts.
        /// </summary>
        private void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // Solution and more details here : https://github.com/xamarin/Xamarin.Forms/issues/7128
                (((Element)(sender as Label)).Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }

        /// <summary>
        /// The modal is added after the grid, so it draws above it. Its 1.08 proportional height
        /// stretches it 8% past the layout's bottom edge.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Danh sách giao việc";

            var refreshItem = new ToolbarItem();
            refreshItem.SetValue(MenuItem.IconProperty, (FileImageSource)"ic_refresh_white.png");
            refreshItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
            ToolbarItems.Add(refreshItem);

            var rootLayout = new AbsoluteLayout();

            var mainGrid = new Grid
            {
                RowSpacing = 0d,
                Style = (Style)Application.Current.Resources["GridVPTT"]
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0d, 0d, 1d, 1d));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var searchInput = new TimKiem_InputView { HeightRequest = 55d };
            searchInput.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            mainGrid.Children.Add(searchInput);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            mainGrid.Children.Add(noResultView);

            listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            listGiaoViec.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListData");
            Grid.SetRow(listGiaoViec, 2);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());

            listGiaoViec.ItemTemplate = new DataTemplate(CreateGiaoViecCell);
            mainGrid.Children.Add(listGiaoViec);

            var loadingInitView = new ActivityView { Margin = new Thickness(0d) };
            Grid.SetRow(loadingInitView, 2);
            loadingInitView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            loadingInitView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(loadingInitView);

            var loadingMoreView = new Activity_ListView();
            Grid.SetRow(loadingMoreView, 3);
            loadingMoreView.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            mainGrid.Children.Add(loadingMoreView);

            rootLayout.Children.Add(mainGrid);

            var modalCopy = new ModalCopy
            {
                BackgroundColor = Color.FromRgba(144, 144, 144, 192)
            };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0d, 0d, 1d, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }

        private sealed partial class GiaoViecItemTemplate
        {
            /// <summary>
            /// Template, list, grid, root layout and page, in this order.
            /// </summary>
            internal object[] parentValues;
            internal GiaoViec_CV_ListView root;
        }
    }
}
