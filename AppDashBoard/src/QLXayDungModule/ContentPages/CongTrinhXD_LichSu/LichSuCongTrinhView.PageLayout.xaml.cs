/*
 * Builds the page in code: two list grids, each shown only when TapActive selects its tab and its
 * loading flag is false.
 */
namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
	using System;
	using Xamarin.Forms;
	using AppDashBoard.Extensions;
	using Xamarin.Essentials;
	using Autofac;

	using QLXayDungModule.CommonsView;
	using AppDashBoard.Utils;

	public partial class LichSuCongTrinhView : ContentPage
	{
		private CollectionView giayphepxd;
		private CollectionView phananhs;
		private StackLayout stackContainFilter;
		/// <summary>
		/// Starts hidden at scale zero; its close event shares the overlay's tap handler.
		/// </summary>
		private Template_ListFile _lstFile;


		private void InitializeComponent()
		{
			Title = "Công trình xây dựng";

			var layout = new RelativeLayout();

			var tabbedView = new TabbedView
			{
				HeightRequest = 50,
				TextTap1 = "Sai phép",
				TextTap2 = "Không phép"
			};
			tabbedView.SetBinding(TabbedView.TapActiveProperty, new Binding("TapActive"));
			RelativeLayout.SetWidthConstraint(tabbedView, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetXConstraint(tabbedView, Constraint.Constant(0));
			RelativeLayout.SetYConstraint(tabbedView, Constraint.Constant(5));
			((System.Collections.Generic.ICollection<View>)layout.Children).Add(tabbedView);

			var timKiem = new TimKiem_InputView
			{
				HeightRequest = 55
			};
			timKiem.SetBinding(TimKiem_InputView.TappedTimKiemProperty, new Binding("TimKiemCommand"));
			RelativeLayout.SetWidthConstraint(timKiem, Constraint.RelativeToParent(parent => parent.Width - 10));
			RelativeLayout.SetXConstraint(timKiem, Constraint.Constant(5));
			RelativeLayout.SetYConstraint(timKiem, Constraint.Constant(60));
			((System.Collections.Generic.ICollection<View>)layout.Children).Add(timKiem);

			// Danh sách giấy phép xây dựng (tab 1)
			var gridGiayPhep = new Grid
			{
				IsVisible = false
			};
			RelativeLayout.SetWidthConstraint(gridGiayPhep, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(gridGiayPhep, Constraint.RelativeToParent(parent => parent.Height - 115));
			RelativeLayout.SetYConstraint(gridGiayPhep, Constraint.Constant(115));
			var triggerGiayPhep = new MultiTrigger(typeof(Grid));
			triggerGiayPhep.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
			triggerGiayPhep.Conditions.Add(new BindingCondition { Binding = new Binding("TapActive"), Value = "1" });
			triggerGiayPhep.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
			gridGiayPhep.Triggers.Add(triggerGiayPhep);

			var emptyGiayPhep = new EmptyDataView
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Text = "Không tìm thấy dữ liệu"
			};
			emptyGiayPhep.SetBinding(EmptyDataView.RefreshCommandProperty, new Binding("RefreshCommand"));
			emptyGiayPhep.SetBinding(EmptyDataView.IsShowProperty, new Binding("IsHaveData", converter: (IValueConverter)Application.Current.Resources["daoNguocBool"]));
			gridGiayPhep.Children.Add(emptyGiayPhep);

			giayphepxd = new CollectionView
			{
				StyleId = "giayphepxd",
				ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5 }
			};
			giayphepxd.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData"));
			giayphepxd.SetBinding(ItemsView.ItemsSourceProperty, new Binding("GiayPhepXayDungGetLst_Results"));
			giayphepxd.SetBinding(ItemsView.RemainingItemsThresholdProperty, new Binding("ItemThreshold"));
			giayphepxd.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("ItemThresholdReachedCommand"));
			giayphepxd.ItemTemplate = CreateGiayPhepXayDungTemplate();
			gridGiayPhep.Children.Add(giayphepxd);
			((System.Collections.Generic.ICollection<View>)layout.Children).Add(gridGiayPhep);

			// Danh sách phản ánh (tab 2)
			var gridPhanAnh = new Grid
			{
				IsVisible = false
			};
			RelativeLayout.SetWidthConstraint(gridPhanAnh, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(gridPhanAnh, Constraint.RelativeToParent(parent => parent.Height - 115));
			RelativeLayout.SetYConstraint(gridPhanAnh, Constraint.Constant(115));
			var triggerPhanAnh = new MultiTrigger(typeof(Grid));
			triggerPhanAnh.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInitPhanAnh"), Value = "False" });
			triggerPhanAnh.Conditions.Add(new BindingCondition { Binding = new Binding("TapActive"), Value = "2" });
			triggerPhanAnh.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
			gridPhanAnh.Triggers.Add(triggerPhanAnh);

			var emptyPhanAnh = new EmptyDataView
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Text = "Không tìm thấy dữ liệu"
			};
			emptyPhanAnh.SetBinding(EmptyDataView.RefreshCommandProperty, new Binding("RefreshPhanAnhCommand"));
			emptyPhanAnh.SetBinding(EmptyDataView.IsShowProperty, new Binding("IsHaveDataPhanAnh", converter: (IValueConverter)Application.Current.Resources["daoNguocBool"]));
			gridPhanAnh.Children.Add(emptyPhanAnh);

			phananhs = new CollectionView
			{
				StyleId = "phananhs",
				ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5 }
			};
			phananhs.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveDataPhanAnh"));
			RelativeLayout.SetWidthConstraint(phananhs, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(phananhs, Constraint.RelativeToParent(parent => parent.Height));
			phananhs.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PhanAnhVPXD_TraCuu_Results"));
			phananhs.SetBinding(ItemsView.RemainingItemsThresholdProperty, new Binding("ItemThreshold_PhanAnh"));
			phananhs.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("ItemThresholdReached_PhanAnhCommand"));
			phananhs.ItemTemplate = new DataTemplate(() => new LichSuItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
			gridPhanAnh.Children.Add(phananhs);
			((System.Collections.Generic.ICollection<View>)layout.Children).Add(gridPhanAnh);

			// Thanh đang tải
			var flexLoading = new FlexLayout
			{
				BackgroundColor = (Color)Application.Current.Resources["ColorGreen"],
				Padding = new Thickness(0, 5),
				Direction = FlexDirection.Row,
				JustifyContent = FlexJustify.Center,
				AlignItems = FlexAlignItems.End,
				HeightRequest = 30
			};
			flexLoading.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
			RelativeLayout.SetWidthConstraint(flexLoading, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetYConstraint(flexLoading, Constraint.RelativeToParent(parent => parent.Height - 30));
			flexLoading.Children.Add(new ActivityIndicator
			{
				Margin = new Thickness(5, 0),
				WidthRequest = 20,
				IsRunning = true,
				Color = Color.White
			});
			flexLoading.Children.Add(new Label
			{
				Style = (Style)Application.Current.Resources["LabelBold"],
				TextColor = Color.White,
				Text = "Đang tải dữ liệu..."
			});
			((System.Collections.Generic.ICollection<View>)layout.Children).Add(flexLoading);

			// Lớp phủ
			stackContainFilter = new StackLayout
			{
				StyleId = "stackContainFilter",
				IsVisible = false
			};
			RelativeLayout.SetWidthConstraint(stackContainFilter, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(stackContainFilter, Constraint.RelativeToParent(parent => parent.Height));
			stackContainFilter.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorTransparentBlack");
			var tapClose = new TapGestureRecognizer();
			tapClose.Tapped += TappedCloseXuLy_TappedView;
			stackContainFilter.GestureRecognizers.Add(tapClose);
			((System.Collections.Generic.ICollection<View>)layout.Children).Add(stackContainFilter);

			// Danh sách tập tin
			_lstFile = new Template_ListFile
			{
				StyleId = "_lstFile",
				Scale = 0,
				IsVisible = false,
				HeightRequest = 220
			};
			_lstFile.CloseViewer += TappedCloseXuLy_TappedView;
			RelativeLayout.SetXConstraint(_lstFile, Constraint.Constant(5));
			RelativeLayout.SetYConstraint(_lstFile, Constraint.RelativeToParent(parent => parent.Height * 0.5 - 150));
			RelativeLayout.SetWidthConstraint(_lstFile, Constraint.RelativeToParent(parent => parent.Width - 10));
			_lstFile.SetBinding(Template_ListFile.XemFileCommandProperty, new Binding("XemTapTinAlfrescoCommand"));
			((System.Collections.Generic.ICollection<View>)layout.Children).Add(_lstFile);

			Content = layout;
			var nameScope = new Xamarin.Forms.Internals.NameScope();
			Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
			((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("phananhs", phananhs);
		}

	}
}
