/*
 * Builds the page's view tree in code: a RelativeLayout holds the result list, the empty-state
 * view, the loading bar, a dimmed overlay, the filter panel, the search bar, the handling panel,
 * the detail panel and the file list, with later children drawn above earlier ones. Controls bind
 * by property name to the page's BindingContext, so the view model must expose those names. The
 * overlay panels start hidden, several also at Scale 0, and the fields keep references so the
 * wired click and tap handlers can reach them.
 */
using System;
using AppDashBoard.Extensions;
using QLXayDungModule.CommonsView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    public partial class DanhSachTraCuuView : ContentPage
    {
        private DanhSachTraCuuView contentpage;
        private ToolbarItem toolbar;
        private CollectionView phananhs;
        private StackLayout stackContainFilter;
        private ScrollView filterview;
        private DatePickerInsideFrame tungay;
        private DatePickerInsideFrame denngay;
        private SearchView _searchView;
        private Frame listXuLy;
        private Frame detailXuLy;
        private Label titleDetail;
        private ContentView contentViewDetail;
        private Template_ListFile _lstFile;


        /// <summary>
        /// Callers cast the result to Color, Style or string, so each resource key must hold a
        /// value of that type, or the cast throws.
        /// </summary>
        private static object GetResource(string key)
        {
            return AppDashBoard.Views.Chats.ChatFont.Value(Application.Current.Resources[key]);
        }

        private void InitializeComponent()
        {
            contentpage = this;
            this.SetBinding(Page.TitleProperty, "Title");

            toolbar = new ToolbarItem
            {
                IsDestructive = false,
                IconImageSource = "filled.png"
            };
            toolbar.Clicked += closeFilter_Clicked;
            ToolbarItems.Add(toolbar);

            var searchItem = new ToolbarItem
            {
                IconImageSource = "search.png"
            };
            searchItem.Clicked += ShowSearch_Clicked;
            ToolbarItems.Add(searchItem);

            var layout = new RelativeLayout
            {
                BackgroundColor = (Color)GetResource("ColorBackgroundContent")
            };

            // Empty data view
            var emptyView = new EmptyDataView();
            emptyView.SetValue(EmptyDataView.TextProperty, "Không tìm thấy dữ liệu");
            emptyView.SetBinding(EmptyDataView.RefreshCommandProperty, "RefreshCommand");
            emptyView.SetValue(EmptyDataView.IsShowProperty, false);
            var emptyTrigger = new MultiTrigger(typeof(EmptyDataView));
            emptyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = false });
            emptyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = false });
            emptyTrigger.Setters.Add(new Setter { Property = EmptyDataView.IsShowProperty, Value = true });
            emptyView.Triggers.Add(emptyTrigger);
            layout.Children.Add(emptyView,
                Constraint.RelativeToParent(parent => parent.Width * 0.5 - 100),
                Constraint.RelativeToParent(parent => parent.Height * 0.5 - 50));

            // Result list
            phananhs = new CollectionView
            {
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5 }
            };
            phananhs.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            phananhs.SetBinding(ItemsView.ItemsSourceProperty, "PhanAnhVPXD_TraCuu_Results");
            phananhs.SetBinding(ItemsView.RemainingItemsThresholdProperty, "ItemThreshold");
            phananhs.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "ItemThresholdReachedCommand");
            phananhs.ItemTemplate = CreatePhanAnhItemTemplate();
            layout.Children.Add(phananhs,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            // Loading bar
            var loadingBar = new FlexLayout
            {
                BackgroundColor = (Color)GetResource("ColorGreen"),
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
                Style = (Style)GetResource("LabelBold"),
                TextColor = Color.White,
                Text = "Đang tải dữ liệu..."
            });
            layout.Children.Add(loadingBar,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height - 30),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width));

            // Dimmed overlay
            stackContainFilter = new StackLayout
            {
                IsVisible = false
            };
            stackContainFilter.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorTransparentBlack");
            var overlayTap = new TapGestureRecognizer();
            overlayTap.Tapped += TappedCloseXuLy_TappedView;
            stackContainFilter.GestureRecognizers.Add(overlayTap);
            layout.Children.Add(stackContainFilter,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            // Filter panel
            filterview = new ScrollView
            {
                BackgroundColor = Color.White,
                IsVisible = false
            };
            var filterStack = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 5
            };

            filterStack.Children.Add(new Label
            {
                Text = "Bộ lọc",
                Style = (Style)GetResource("LabelTitleQLXayDung"),
                FontSize = 24,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            });

            filterStack.Children.Add(new Label
            {
                Text = "Loại phản ánh:",
                Style = (Style)GetResource("LabelBold")
            });

            var loaiViPhamStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            loaiViPhamStack.Children.Add(CreateLoaiViPhamOption("XDKP", "Xây dựng không phép"));
            loaiViPhamStack.Children.Add(CreateLoaiViPhamOption("XDSP", "Xây dựng sai phép"));
            filterStack.Children.Add(loaiViPhamStack);

            var phuongXaPicker = new PickerInsideFrame
            {
                ItemDisplay = new Binding("TenPhuongXa")
            };
            phuongXaPicker.SetBinding(VisualElement.IsVisibleProperty, "IsShowPhuongXa");
            phuongXaPicker.SetBinding(PickerInsideFrame.ItemsProperty, "PhuongXas");
            phuongXaPicker.SetValue(PickerInsideFrame.PlaceholderProperty, "Chọn phường");
            phuongXaPicker.SetBinding(PickerInsideFrame.SelectedItemProperty, new Binding("SelectedPhuongXa", BindingMode.TwoWay));
            phuongXaPicker.SetBinding(PickerInsideFrame.IsLoadingProperty, "IsLoadingPhuongXa");
            phuongXaPicker.SetValue(PickerInsideFrame.IsDeleteProperty, true);
            filterStack.Children.Add(phuongXaPicker);

            filterStack.Children.Add(new Label
            {
                Text = "Chọn khoảng thời gian:",
                Style = (Style)GetResource("LabelBold")
            });

            var dateStack = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            tungay = new DatePickerInsideFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tungay.SetBinding(DatePickerInsideFrame.DateProperty, "TuNgay");
            tungay.SetValue(DatePickerInsideFrame.IsDateNullProperty, true);
            dateStack.Children.Add(tungay);
            denngay = new DatePickerInsideFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            denngay.SetBinding(DatePickerInsideFrame.DateProperty, "DenNgay");
            denngay.SetValue(DatePickerInsideFrame.IsDateNullProperty, true);
            dateStack.Children.Add(denngay);
            filterStack.Children.Add(dateStack);

            var tinhTrangLabel = new Label
            {
                Text = "Chọn tình trạng:",
                Style = (Style)GetResource("LabelBold")
            };
            tinhTrangLabel.SetBinding(VisualElement.IsVisibleProperty, "IsHaveTinhTrang");
            filterStack.Children.Add(tinhTrangLabel);

            var tinhTrangList = new CollectionView
            {
                HeightRequest = 220,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 3 }
            };
            tinhTrangList.SetBinding(VisualElement.IsVisibleProperty, "IsHaveTinhTrang");
            tinhTrangList.SetBinding(ItemsView.ItemsSourceProperty, "TinhTrangs");
            tinhTrangList.ItemTemplate = TinhTrangItemTemplate;
            filterStack.Children.Add(tinhTrangList);

            var filterButtons = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            var clearFilterButton = new Button
            {
                Text = "Xóa lọc",
                TextColor = Color.White,
                Padding = new Thickness(5),
                WidthRequest = 100,
                BackgroundColor = (Color)GetResource("ColorRed")
            };
            clearFilterButton.SetBinding(Button.CommandProperty, "ClearFilterCommand");
            clearFilterButton.Clicked += closeFilter_Clicked;
            filterButtons.Children.Add(clearFilterButton);
            var filterButton = new Button
            {
                Text = "Lọc",
                TextColor = Color.White,
                Padding = new Thickness(5),
                WidthRequest = 100,
                BackgroundColor = (Color)GetResource("ColorBlue")
            };
            filterButton.SetBinding(Button.CommandProperty, "FilterCommand");
            filterButton.Clicked += closeFilter_Clicked;
            filterButtons.Children.Add(filterButton);
            filterStack.Children.Add(filterButtons);

            filterview.Content = filterStack;
            layout.Children.Add(filterview,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            // Search bar
            _searchView = new SearchView
            {
                IsVisible = false,
                Padding = new Thickness(5)
            };
            _searchView.SetBinding(SearchView.SearchCommandProperty, "TimKiemCommand");
            _searchView.CancelClick += CancelSearch_Clicked;
            layout.Children.Add(_searchView,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width));

            // Handling actions panel
            listXuLy = new Frame
            {
                Scale = 0,
                IsVisible = false,
                HeightRequest = 310,
                BorderColor = Color.FromHex("#5926683B"),
                Padding = new Thickness(5),
                HasShadow = false
            };
            var xuLyStack = new StackLayout
            {
                Spacing = 10
            };
            var xuLyHeader = new StackLayout
            {
                Spacing = 5,
                HeightRequest = 35,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal
            };
            xuLyHeader.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Chức năng xử lý",
                Style = (Style)GetResource("LabelTitleQLXayDung")
            });
            var closeXuLyButton = CreateCloseButton();
            closeXuLyButton.Margin = new Thickness(0, 0, 10, 0);
            xuLyHeader.Children.Add(closeXuLyButton);
            xuLyStack.Children.Add(xuLyHeader);
            var buttonXuLy = new ViewButtonXuLy();
            buttonXuLy.TappedView += ViewButtonXuLy_TappedView;
            xuLyStack.Children.Add(buttonXuLy);
            listXuLy.Content = xuLyStack;
            layout.Children.Add(listXuLy,
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Height - 310),
                Constraint.RelativeToParent(parent => parent.Width));

            // Detail panel
            detailXuLy = new Frame
            {
                Scale = 0,
                IsVisible = false,
                BorderColor = (Color)GetResource("ColorBorder"),
                Padding = new Thickness(0),
                HasShadow = Device.RuntimePlatform != Device.iOS
            };
            var detailStack = new StackLayout
            {
                Spacing = 0
            };
            var detailHeader = new StackLayout
            {
                Spacing = 5,
                HeightRequest = 35,
                Padding = new Thickness(5),
                Orientation = StackOrientation.Horizontal
            };
            titleDetail = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("LabelTitleQLXayDung")
            };
            detailHeader.Children.Add(titleDetail);
            detailHeader.Children.Add(CreateCloseButton());
            detailStack.Children.Add(detailHeader);
            contentViewDetail = new ContentView
            {
                Padding = new Thickness(5)
            };
            detailStack.Children.Add(new ScrollView
            {
                Content = contentViewDetail
            });
            detailXuLy.Content = detailStack;
            layout.Children.Add(detailXuLy,
                Constraint.Constant(5),
                Constraint.RelativeToParent(parent => parent.Height * 0.05),
                Constraint.RelativeToParent(parent => parent.Width - 10),
                Constraint.RelativeToParent(parent => parent.Height * 0.8));

            // Attached files
            _lstFile = new Template_ListFile
            {
                Scale = 0,
                IsVisible = false,
                HeightRequest = 220
            };
            _lstFile.CloseViewer += TappedCloseFile_TappedView;
            _lstFile.SetBinding(Template_ListFile.XemFileCommandProperty, "XemTapTinAlfrescoCommand");
            layout.Children.Add(_lstFile,
                Constraint.Constant(5),
                Constraint.RelativeToParent(parent => parent.Height * 0.5 - 150),
                Constraint.RelativeToParent(parent => parent.Width - 10));

            Content = layout;
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("contentpage", this);
        }

        /// <summary>
        /// The option sends its code as the command parameter. Both DataTriggers compare the bound
        /// MaLoaiVP with that code, so only the matching option turns blue with white text. For
        /// example, if MaLoaiVP is "XDSP", only the second option is highlighted.
        /// </summary>
        private View CreateLoaiViPhamOption(string maLoaiVP, string text)
        {
            var option = new TappedViewAnimation();
            option.SetBinding(TappedViewAnimation.CommandProperty, "SelectedMaLoaiVPCommand");
            option.SetValue(TappedViewAnimation.CommandParameterProperty, maLoaiVP);

            var frame = new Frame
            {
                Padding = new Thickness(5),
                HasShadow = false,
                BackgroundColor = Color.White
            };
            var frameTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("MaLoaiVP"),
                Value = maLoaiVP
            };
            frameTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetResource("ColorBlue") });
            frame.Triggers.Add(frameTrigger);

            var label = new Label
            {
                Text = text
            };
            var labelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("MaLoaiVP"),
                Value = maLoaiVP
            };
            labelTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            label.Triggers.Add(labelTrigger);

            frame.Content = label;
            option.Content = frame;
            return option;
        }

        /// <summary>
        /// Every close button built here shares the overlay's tap handler, so closing a panel and
        /// tapping the dimmed background go through the same path.
        /// </summary>
        private Button CreateCloseButton()
        {
            var button = new Button
            {
                Text = "\uE5CD",
                FontFamily = (string)GetResource("MaterialIcons"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                FontSize = 20,
                Padding = new Thickness(0),
                WidthRequest = 25,
                HeightRequest = 25,
                BorderColor = Color.Gray,
                TextColor = Color.Gray,
                BorderWidth = 1
            };
            button.Clicked += TappedCloseXuLy_TappedView;
            return button;
        }
    }
}
