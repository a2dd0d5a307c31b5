/*
 * Builds this page's layout in code around the listGiaoViec list that InitializeComponent creates
 * from XAML. Search, refresh and tab settings go on the SearchPage base, and an AbsoluteLayout
 * stacks two layers: a three-row grid with the list and its loading and empty-result views, then a
 * full-screen copy overlay. Every visible state comes from bindings to view-model properties such
 * as IsHaveData, IsLoadingInit, IsLoading and IsModalCopy. The two forceUpdate handlers walk up
 * from the tapped view to its ViewCell and resize it, but only on iOS.
 */
using System;
using AppDashBoard.Controls;
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	public partial class GiaoViecDBCView : SearchPage
	{
        public GiaoViecDBCView()
        {
            // The XAML holds the list and its row template; the page around it is built in code.
            InitializeComponent();
            // Must run after InitializeComponent, because the layout reuses the listGiaoViec
            // instance that the XAML creates.
            InitializeLayout();
        }

        private void InitializeLayout()
        {
            // Clears the XAML-built content before listGiaoViec is placed into the new grid below.
            Content = null;
            Title = "Công việc đã báo cáo";
            SetValue(SearchPage.IconSearchProperty, "search.png");
            SetValue(SearchPage.SearchPlaceHolderTextProperty, "Nhập nội dung tìm kiếm");
            SetBinding(SearchPage.SearchCommandProperty, new Binding("TimKiemCommand"));
            SetValue(SearchPage.IconToolbar1Property, "ic_refresh_white.png");
            SetBinding(SearchPage.Toolbar1Property, new Binding("GoCapNhat"));
            SetValue(SearchPage.IsTabProperty, true);

            var layout = new AbsoluteLayout();

            var grid = new Grid { RowSpacing = 0 };
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            // With all flags proportional, bounds of (0, 0, 1, 1) make the grid fill the whole
            // AbsoluteLayout.
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.SetDynamicResource(VisualElement.StyleProperty, "GridVPTT");
            // Row 0 holds the empty-result view, row 1 the list and its first-load spinner, and
            // row 2 the paging indicator.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var noResult = new KhongCoKetQuaView();
            // The inverting converter shows this view only when IsHaveData is false, while the
            // list binds the same flag directly, so the two are never visible together.
            noResult.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            grid.Children.Add(noResult);

            listGiaoViec.HasUnevenRows = true;
            listGiaoViec.SeparatorVisibility = SeparatorVisibility.None;
            listGiaoViec.SelectionMode = ListViewSelectionMode.None;
            listGiaoViec.SetBinding(ListView.ItemsSourceProperty, new Binding("ListData"));
            Grid.SetRow(listGiaoViec, 1);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData"));
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());

            grid.Children.Add(listGiaoViec);

            var activityInit = new ActivityView { Margin = new Thickness(0) };
            // Shares row 1 with the list and is added after it, so it draws on top while
            // IsLoadingInit is true.
            Grid.SetRow(activityInit, 1);
            activityInit.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsLoadingInit"));
            activityInit.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingInit"));
            grid.Children.Add(activityInit);

            var activityList = new Activity_ListView();
            Grid.SetRow(activityList, 2);
            activityList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            grid.Children.Add(activityList);

            layout.Children.Add(grid);

            // An alpha of 192 out of 255 makes the grey overlay about 75% opaque.
            var modalCopy = new ModalCopy
            {
                BackgroundColor = Color.FromRgba(144, 144, 144, 192)
            };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsModalCopy"));
            // A proportional height of 1.08 makes the overlay 8% taller than the layout, so it
            // reaches past the bottom edge.
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            // A tap anywhere on the overlay runs ClickCloseModalCopy.
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
            modalCopy.GestureRecognizers.Add(closeModalTap);
            layout.Children.Add(modalCopy);

            // The page content is assigned only after the whole tree has been built.
            Content = layout;
        }

        #region forceUpdate
        void forceUpdateGrid (object sender, EventArgs e)
        {
            if(Device.RuntimePlatform == Device.iOS)
            {
                // Only iOS needs the cell resized by hand when content changes. The grid sits five
                // levels below its ViewCell, so the cast yields null and throws if the cell layout
                // changes depth.
                var _thisTemplate = ((sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell);
                _thisTemplate.ForceUpdateSize();
            }
        }
        void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The label sits four levels below its ViewCell; this count must track the
                // template's nesting.
                var _thisTemplate = ((sender as Label).Parent.Parent.Parent.Parent as ViewCell);
                _thisTemplate.ForceUpdateSize();
            }
        }
        #endregion forceUpdate

        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// Set after the DataTemplate is built, because the template itself is one of the
            /// values.
            /// </summary>
            internal object[] parentValues;
            internal GiaoViecDBCView root;
        }
	}
}
