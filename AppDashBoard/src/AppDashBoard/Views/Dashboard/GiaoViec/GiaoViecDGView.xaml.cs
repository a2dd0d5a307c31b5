/*
 * Builds, in code, a searchable tab page that lists assigned work items, and ties each visual
 * piece to a view-model property by its binding name. The constructor calls InitializeComponent,
 * which sets the title, search and toolbar options. It then places a grid holding the empty-result
 * view, the infinite-scrolling list and two loading indicators, with a full-screen copy modal
 * above it in an AbsoluteLayout. The two handlers make an enclosing ViewCell recompute its size on
 * iOS only.
 */
using System;
using AppDashBoard.Controls;
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GiaoViecDGView : SearchPage
	{
		private ListView listGiaoViec;

		public GiaoViecDGView ()
		{
			InitializeComponent ();
		}
		/// <summary>
		/// Climbs five parents from the sender grid to reach its ViewCell, so the climb depth must
		/// match how deep the grid sits in the cell; at any other depth the cast yields null.
		/// </summary>
		void forceUpdateGrid(Object sender, EventArgs e)
		{
			if(Device.RuntimePlatform == "iOS")
			{
				var parent = (sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell;
				parent.ForceUpdateSize();
			}
		}
		/// <summary>
		/// Same as forceUpdateGrid, but a label sits four levels below its ViewCell.
		/// </summary>
		void forceUpdateLabel(Object sender, EventArgs e)
		{
			if(Device.RuntimePlatform == "iOS")
			{
				var parent = (sender as Label).Parent.Parent.Parent.Parent as ViewCell;
				parent.ForceUpdateSize();
			}
		}
		private void InitializeComponent ()
		{
			Title = "Công việc đã giao";
			SetValue(SearchPage.IconSearchProperty, "search.png");
			SetValue(SearchPage.SearchPlaceHolderTextProperty, "Nhập nội dung tìm kiếm");
			SetBinding(SearchPage.SearchCommandProperty, new Binding("TimKiemCommand"));
			SetValue(SearchPage.IconToolbar1Property, "ic_refresh_white.png");
			SetBinding(SearchPage.Toolbar1Property, new Binding("GoCapNhat"));
			SetValue(SearchPage.IsTabProperty, true);

			var layout = new AbsoluteLayout ();

			var grid = new Grid { RowSpacing = 0 };
			AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
			grid.SetDynamicResource(VisualElement.StyleProperty, "GridVPTT");
			// Row 0 holds the empty-result view, row 1 (star) is shared by the list and the
			// first-load spinner, and row 2 holds the load-more indicator.
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var khongCoKetQua = new KhongCoKetQuaView ();
			// The inverted converter shows this view only when IsHaveData is false, while the list
			// is shown when it is true.
			khongCoKetQua.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter ()));
			grid.Children.Add(khongCoKetQua);

			listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
				SelectionMode = ListViewSelectionMode.None,
				ItemTemplate = new DataTemplate(LoadDataTemplate)
			};
			listGiaoViec.SetBinding(ListView.ItemsSourceProperty, new Binding("ListData"));
			listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData"));
			Grid.SetRow(listGiaoViec, 1);
			listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior ());
			grid.Children.Add(listGiaoViec);

			var activityView = new ActivityView { Margin = new Thickness(0) };
			Grid.SetRow(activityView, 1);
			// Sharing row 1 with the list lets this spinner cover it during the first load;
			// IsLoading drives the row 2 indicator instead.
			activityView.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsLoadingInit"));
			activityView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingInit"));
			grid.Children.Add(activityView);

			var activityListView = new Activity_ListView ();
			Grid.SetRow(activityListView, 2);
			activityListView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
			grid.Children.Add(activityListView);

			layout.Children.Add(grid);

			// Gray with alpha 192 of 255, so roughly 75% opaque.
			var modalCopy = new ModalCopy { BackgroundColor = Color.FromRgba(144, 144, 144, 192) };
			modalCopy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsModalCopy"));
			// Proportional bounds give full width and 108% of the layout's height, so the overlay
			// reaches past the bottom edge.
			AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
			AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
			var closeTap = new TapGestureRecognizer ();
			closeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
			modalCopy.GestureRecognizers.Add(closeTap);
			// Added after the grid, so it draws on top of the grid and catches taps while visible.
			layout.Children.Add(modalCopy);

			Content = layout;
		}
	}
}
