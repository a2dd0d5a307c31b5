/*
 * Builds the task-list page in code as an AbsoluteLayout: a grid with tabs, search, empty-state
 * view and infinite-scrolling list, then modal, overlay and return popup layered above, all bound
 * by property name to the BindingContext.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.ViewModels;
using FFImageLoading.Forms;
using PanCardView.Extensions;
using PanCardView;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.CustomCell;
using AppDashBoard.Extensions;
using AppDashBoard.Converters;
using AppDashBoard.CustomRenderers;
using AppDashBoard.CustomCell.Partial;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	public partial class GiaoViec_TP_ListView : ContentPage
	{
		private ListView listGiaoViec;
		private CustomEditor TextNoiDung;

		/// <summary>
		/// Each row gets label and command-name pairs.
		/// </summary>
		private ViewCell CreateGiaoViecCell() => GiaoViecRowTemplate.Create(listGiaoViec,
			("Chi tiết", "GoDetail"), ("Duyệt", "GoDuyetGiaoViec"), ("Trả lại báo cáo", "GoTraLaiGiaoViec"),
			("Tác vụ", "GoOption"), ("Phân công", "GoPhanCongGiaoViec"), ("Báo cáo", "GoBaoCao"));


		/// <summary>
		/// Later children of rootLayout draw over earlier ones, so the overlay and popup cover the
		/// list.
		/// </summary>
		private void InitializeComponent()
		{
			Title = "Danh sách giao việc";

			var refreshItem = new ToolbarItem { Icon = "ic_refresh_white.png" };
			refreshItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
			ToolbarItems.Add(refreshItem);

			var rootLayout = new AbsoluteLayout();

			var mainGrid = new Grid
			{
				RowSpacing = 0,
				Style = (Style)Application.Current.Resources["GridVPTT"]
			};
			AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var tabbedView = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
			tabbedView.SetBinding(TabbedView.TextTap1Property, "TapName");
			tabbedView.SetBinding(TabbedView.TextTap2Property, "TapName_1");
			tabbedView.SetBinding(TabbedView.TappedCommandProperty, "ChonTap");
			// One way: the tab's own write must not reach LoaiTap before ChonTap compares it.
			tabbedView.SetBinding(TabbedView.TapActiveProperty, "LoaiTap", BindingMode.OneWay);
			mainGrid.Children.Add(tabbedView);

			var searchView = new TimKiem_InputView { HeightRequest = 55 };
			Grid.SetRow(searchView, 1);
			searchView.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
			mainGrid.Children.Add(searchView);

			var noResultView = new KhongCoKetQuaView();
			Grid.SetRow(noResultView, 2);
			noResultView.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData", converter: new DaoNguocBoolConverter());
			mainGrid.Children.Add(noResultView);

			listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
				SelectionMode = ListViewSelectionMode.None,
				ItemTemplate = new DataTemplate(CreateGiaoViecCell)
			};
			listGiaoViec.SetBinding(ListView.ItemsSourceProperty, "ListData");
			Grid.SetRow(listGiaoViec, 3);
			listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
			listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
			mainGrid.Children.Add(listGiaoViec);

			var loadingInitView = new ActivityView { Margin = new Thickness(0) };
			Grid.SetRow(loadingInitView, 3);
			loadingInitView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
			loadingInitView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
			mainGrid.Children.Add(loadingInitView);

			var loadingMoreView = new Activity_ListView();
			Grid.SetRow(loadingMoreView, 4);
			loadingMoreView.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
			mainGrid.Children.Add(loadingMoreView);

			rootLayout.Children.Add(mainGrid);

			var modalCopy = new ModalCopy { BackgroundColor = Color.FromHex("#C0909090") };
			modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
			AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
			AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
			var closeCopyTap = new TapGestureRecognizer();
			closeCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
			modalCopy.GestureRecognizers.Add(closeCopyTap);
			rootLayout.Children.Add(modalCopy);

			var modalTacVu = new ModalTacVu { BackgroundColor = Color.FromHex("#C0909090") };
			modalTacVu.SetBinding(VisualElement.IsVisibleProperty, "IsModalOption");
			AbsoluteLayout.SetLayoutBounds(modalTacVu, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(modalTacVu, AbsoluteLayoutFlags.All);
			var closeOptionTap = new TapGestureRecognizer();
			closeOptionTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
			modalTacVu.GestureRecognizers.Add(closeOptionTap);
			rootLayout.Children.Add(modalTacVu);

			var overlay = new BoxView
			{
				Opacity = 0.8,
				BackgroundColor = Color.LightGray
			};
			AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
			overlay.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");
			rootLayout.Children.Add(overlay);

			var returnPopup = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(5)
			};
			AbsoluteLayout.SetLayoutBounds(returnPopup, new Rectangle(0, 0.5, 1, 250));
			AbsoluteLayout.SetLayoutFlags(returnPopup, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
			returnPopup.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");

			var popupContent = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };

			var popupHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
			var headerLabel = new Label
			{
				Text = "Nội dung trả lại",
				FontAttributes = FontAttributes.Bold,
				FontSize = 20
			};
			popupHeader.Children.Add(headerLabel);

			var closeButton = new ImageButton
			{
				Source = "unlogin.png",
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 30,
				BackgroundColor = Color.Transparent,
				CommandParameter = "close"
			};
			closeButton.SetBinding(ImageButton.CommandProperty, "PopupCommand");
			popupHeader.Children.Add(closeButton);
			popupContent.Children.Add(popupHeader);

			var editorFrame = new Frame
			{
				HasShadow = false,
				CornerRadius = 5,
				Padding = new Thickness(5),
				BorderColor = Color.Gray
			};
			TextNoiDung = new CustomEditor
			{
				HorizontalOptions = LayoutOptions.Fill,
				Placeholder = "Nhập nội dung trả lại",
				PlaceholderColor = Color.FromHex("#8B8B8B"),
				HeightRequest = 150
			};
			TextNoiDung.SetBinding(Editor.TextProperty, "NoiDungPhanHoi");
			editorFrame.Content = TextNoiDung;
			popupContent.Children.Add(editorFrame);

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
			popupContent.Children.Add(returnButton);

			returnPopup.Content = popupContent;
			rootLayout.Children.Add(returnPopup);

			Content = rootLayout;
		}
	}
}
