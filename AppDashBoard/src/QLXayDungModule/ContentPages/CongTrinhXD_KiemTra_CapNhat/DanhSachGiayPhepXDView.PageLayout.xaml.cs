/*
 * Builds the license list page in code, binding every control to a view model by property name. A
 * tab bar, shown when IsKiemTraCongTrinh is true, sends a tab index string through
 * TapActiveCommand. Each of the two list grids becomes visible only once IsLoadingInit is False
 * and TapActive matches that grid's index. Each list swaps with an empty-data view through an
 * inverted bool, and loads more items through its threshold command. A hidden search bar, a
 * loading strip, an add button and a file-list overlay sit on a RelativeLayout above the grid.
 */
using AppDashBoard.Commons;
using AppDashBoard.Extensions;
using QLXayDungModule.CommonsView;
using QLXayDungModule.Models;
using System;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    public partial class DanhSachGiayPhepXDView : ContentPage
    {

        private CollectionView giayphepxd;
        private CollectionView kiemtrakhongphep;
        private SearchView _searchView;
        private StackLayout stackContainFilter;
        private Template_ListFile _lstFile;

        /// <summary>
        /// The name scope set at the end registers kiemtrakhongphep, so name lookups on this page
        /// can find that list.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Thông tin giấy phép";

            var searchItem = new ToolbarItem { IconImageSource = "search.png" };
            searchItem.Clicked += ShowSearch_Clicked;
            ToolbarItems.Add(searchItem);

            var rootLayout = new RelativeLayout();
            rootLayout.BackgroundColor = (Color)GetStaticResource("ColorBackgroundContent");

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tabBar = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            tabBar.SetBinding(VisualElement.IsVisibleProperty, "IsKiemTraCongTrinh");
            tabBar.Children.Add(CreateTab("Chưa xây dựng", "1"));
            tabBar.Children.Add(CreateTab("Đang xây dựng", "2"));
            tabBar.Children.Add(CreateTab("Hoàn thiện", "3"));
            tabBar.Children.Add(CreateTab("Kiểm tra không phép", "4"));
            mainGrid.Children.Add(tabBar);

            var giayPhepGrid = new Grid { IsVisible = false };
            Grid.SetRow(giayPhepGrid, 1);
            giayPhepGrid.Triggers.Add(CreateListTrigger("1"));
            var giayPhepEmpty = new EmptyDataView
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            giayPhepEmpty.SetValue(EmptyDataView.TextProperty, "Không tìm thấy dữ liệu");
            giayPhepEmpty.SetBinding(EmptyDataView.RefreshCommandProperty, "RefreshCommand");
            giayPhepEmpty.SetBinding(EmptyDataView.IsShowProperty, new Binding("IsHaveData", converter: (IValueConverter)GetStaticResource("daoNguocBool")));
            giayPhepGrid.Children.Add(giayPhepEmpty);
            giayphepxd = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5 },
                ItemTemplate = new DataTemplate(LoadGiayPhepItemTemplate)
            };
            giayphepxd.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            giayphepxd.SetBinding(ItemsView.ItemsSourceProperty, "GiayPhepXayDungGetLst_Results");
            giayphepxd.SetBinding(ItemsView.RemainingItemsThresholdProperty, "ItemThreshold");
            giayphepxd.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "ItemThresholdReachedCommand");
            giayPhepGrid.Children.Add(giayphepxd);
            mainGrid.Children.Add(giayPhepGrid);

            var khongPhepGrid = new Grid { IsVisible = false };
            Grid.SetRow(khongPhepGrid, 1);
            khongPhepGrid.Triggers.Add(CreateListTrigger("2"));
            var khongPhepEmpty = new EmptyDataView
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            khongPhepEmpty.SetValue(EmptyDataView.TextProperty, "Không tìm thấy dữ liệu");
            khongPhepEmpty.SetBinding(EmptyDataView.RefreshCommandProperty, "RefreshKhongPhepCommand");
            khongPhepEmpty.SetBinding(EmptyDataView.IsShowProperty, new Binding("IsHaveDataKhongPhep", converter: (IValueConverter)GetStaticResource("daoNguocBool")));
            khongPhepGrid.Children.Add(khongPhepEmpty);
            kiemtrakhongphep = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5 },
                ItemTemplate = new DataTemplate(LoadKhongPhepItemTemplate)
            };
            kiemtrakhongphep.SetBinding(VisualElement.IsVisibleProperty, "IsHaveDataKhongPhep");
            kiemtrakhongphep.SetBinding(ItemsView.ItemsSourceProperty, "KiemTraKhongPhepLst");
            kiemtrakhongphep.SetBinding(ItemsView.RemainingItemsThresholdProperty, "ItemThresholdKhongPhep");
            kiemtrakhongphep.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "ItemThreshold_KhongPhepReachedCommand");
            khongPhepGrid.Children.Add(kiemtrakhongphep);
            mainGrid.Children.Add(khongPhepGrid);

            rootLayout.Children.Add(mainGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var loadingBar = new FlexLayout
            {
                BackgroundColor = (Color)GetStaticResource("ColorGreen"),
                Padding = new Thickness(0, 5),
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.Center,
                AlignItems = FlexAlignItems.End,
                HeightRequest = 30
            };
            loadingBar.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            loadingBar.Children.Add(new ActivityIndicator
            {
                Margin = new Thickness(5, 0),
                WidthRequest = 20,
                IsRunning = true,
                Color = Color.White
            });
            loadingBar.Children.Add(new Label
            {
                Style = (Style)GetStaticResource("LabelBold"),
                TextColor = Color.White,
                Text = "Đang tải dữ liệu..."
            });
            rootLayout.Children.Add(loadingBar,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height - 30),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width));

            _searchView = new SearchView { IsVisible = false };
            _searchView.SetBinding(SearchView.SearchCommandProperty, "TimKiemCommand");
            _searchView.CancelClick += CancelSearch_Clicked;
            _searchView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(5));
            rootLayout.Children.Add(_searchView,
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => 0),
                Constraint.RelativeToParent(parent => parent.Width));

            var addButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                CornerRadius = 30,
                Padding = new Thickness(5),
                Source = new FontImageSource
                {
                    Glyph = "\uE145",
                    FontFamily = (OnPlatform<string>)GetStaticResource("MaterialIcons"),
                    Color = Color.White
                }
            };
            addButton.SetBinding(ImageButton.CommandProperty, "KiemTraXayDungKPCommand");
            var addButtonFrame = new Frame
            {
                BackgroundColor = (Color)GetStaticResource("ColorBlue"),
                CornerRadius = 30,
                Padding = new Thickness(0),
                Content = addButton
            };
            var addButtonView = new ContentView { IsVisible = false, Content = addButtonFrame };
            var addButtonTrigger = new MultiTrigger(typeof(ContentView));
            addButtonTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsKiemTraCongTrinh"), Value = "True" });
            addButtonTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            addButtonView.Triggers.Add(addButtonTrigger);
            rootLayout.Children.Add(addButtonView,
                Constraint.RelativeToParent(parent => parent.Width - 70),
                Constraint.RelativeToParent(parent => parent.Height - 90),
                Constraint.RelativeToParent(parent => 60),
                Constraint.RelativeToParent(parent => 60));

            stackContainFilter = new StackLayout { IsVisible = false };
            stackContainFilter.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorTransparentBlack");
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += TappedCloseXuLy_TappedView;
            stackContainFilter.GestureRecognizers.Add(closeTap);
            rootLayout.Children.Add(stackContainFilter,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            _lstFile = new Template_ListFile { Scale = 0, IsVisible = false, HeightRequest = 220 };
            _lstFile.CloseViewer += TappedCloseXuLy_TappedView;
            _lstFile.SetBinding(Template_ListFile.XemFileCommandProperty, "XemTapTinAlfrescoCommand");
            rootLayout.Children.Add(_lstFile,
                Constraint.RelativeToParent(parent => 5),
                Constraint.RelativeToParent(parent => parent.Height * 0.5 - 150),
                Constraint.RelativeToParent(parent => parent.Width - 10));

            Content = rootLayout;
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("kiemtrakhongphep", kiemtrakhongphep);
        }

        private object LoadGiayPhepItemTemplate() => CreateGiayPhepItemTemplate().CreateContent();

        /// <summary>
        /// Hands this page to the template through parentValues, so the template's items can reach
        /// the page.
        /// </summary>
        private object LoadKhongPhepItemTemplate() => new KhongPhepItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        private Frame CreateTab(string text, string tabIndex)
        {
            var tabLine = new BoxView
            {
                Margin = new Thickness(0),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = (Color)GetStaticResource("ColorGreen"),
                IsVisible = false
            };
            // The underline shows only while TapActiveTemp equals this tab's index, for example
            // "3" for the third tab.
            var activeTrigger = new DataTrigger(typeof(BoxView)) { Binding = new Binding("TapActiveTemp"), Value = tabIndex };
            activeTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            tabLine.Triggers.Add(activeTrigger);

            var tabContent = new StackLayout { Spacing = 0, Padding = new Thickness(0) };
            tabContent.Children.Add(new Label
            {
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End
            });
            tabContent.Children.Add(tabLine);

            var tab = new Frame
            {
                HasShadow = Device.RuntimePlatform == Device.Android,
                CornerRadius = 0,
                Padding = new Thickness(0),
                Content = tabContent
            };
            var tabTap = new TapGestureRecognizer { CommandParameter = tabIndex };
            tabTap.SetBinding(TapGestureRecognizer.CommandProperty, "TapActiveCommand");
            tab.GestureRecognizers.Add(tabTap);
            return tab;
        }

        private static MultiTrigger CreateListTrigger(string tabIndex)
        {
            var trigger = new MultiTrigger(typeof(Grid));
            // Both conditions must hold, and their values are compared as strings such as "False"
            // and "1".
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding("TapActive"), Value = tabIndex });
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }

        private static object GetStaticResource(string key)
        {
            // Reads the application-level dictionary, not this page's own resources.
            return Application.Current.Resources[key];
        }
    }
}
