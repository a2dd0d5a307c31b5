/*
 * Builds the violation statistics dashboard page entirely in code, with every value bound by name
 * against whatever BindingContext the page is given. A toolbar refresh item invokes
 * CapNhatCommand, and the top grid row shows NgayCapNhat. The second row stacks an ActivityView
 * and the data layout in the same cell: IsLoadingInit drives the activity view directly and the
 * data layout through DaoNguocBoolConverter. The data layout holds two frames, one for DonVi and
 * one for LoaiVP statistics. Each frame puts an empty-result view and its content in the same
 * cell, switched by an IsHaveData flag in the same direct and converted way.
 */
namespace AppDashBoard.Views.Dashboard.ViPhamTratTu
{
    using AppDashBoard.Converters;
    using AppDashBoard.Extensions;
    using Xamarin.Forms;

    public partial class VPTT_MainView : ContentPage
    {
        /// <summary>
        /// The DonVi rows container, filled by BindableLayout from ThongKeVPTT_DonVi; it is
        /// assigned in CreateDonViFrame.
        /// </summary>
        private StackLayout listDonVi;

        /// <summary>
        /// The LoaiVP rows container, filled by BindableLayout from ThongKeVPTT_LoaiViPham; it is
        /// assigned in CreateLoaiVPFrame.
        /// </summary>
        private StackLayout listLoaiVP;

        public VPTT_MainView()
        {
            // Everything the page shows is created here, so no control exists before this call
            // returns.
            this.InitializeComponent();
        }

        /// <summary>
        /// Application resource lookups use the indexer and a cast, so a missing key or a value of
        /// another type throws while the page is being built.
        /// </summary>
        private void InitializeComponent()
        {
            this.Title = "Thống kê vi phạm";
            this.BackgroundColor = (Color)Application.Current.Resources["BackgroundDashboard"];

            var refreshItem = new ToolbarItem
            {
                Icon = "ic_refresh_white.png",
            };
            refreshItem.SetBinding(MenuItem.CommandProperty, "CapNhatCommand");
            this.ToolbarItems.Add(refreshItem);

            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var updateTimeView = new ThoiGianCapNhatView();
            updateTimeView.SetBinding(ThoiGianCapNhatView.ThoiGianProperty, "NgayCapNhat");
            contentGrid.Children.Add(updateTimeView);

            var activityView = new ActivityView();
            Grid.SetRow(activityView, 1);
            activityView.Margin = new Thickness(0);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            contentGrid.Children.Add(activityView);

            var dataLayout = new StackLayout();
            Grid.SetRow(dataLayout, 1);
            dataLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingInit", converter: new DaoNguocBoolConverter()));

            dataLayout.Children.Add(this.CreateDonViFrame());
            dataLayout.Children.Add(this.CreateLoaiVPFrame());

            contentGrid.Children.Add(dataLayout);

            var scrollView = new ScrollView
            {
                Content = contentGrid,
            };
            this.Content = scrollView;
        }

        /// <summary>
        /// The frame's grid has a header row and a content row; the header spans all three columns
        /// and passes the two column captions to HeaderListView.
        /// </summary>
        private Frame CreateDonViFrame()
        {
            var donViFrame = new Frame
            {
                Margin = new Thickness(8, 0, 8, 20),
                Padding = new Thickness(0),
                CornerRadius = 0,
                HasShadow = false,
            };

            var donViGrid = new Grid { RowSpacing = 0 };
            donViGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            donViGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            donViGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Two fixed 65-unit columns follow the star column.
            donViGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
            donViGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });

            var donViHeader = new HeaderListView();
            Grid.SetColumnSpan(donViHeader, 3);
            donViHeader.TitleName = "THỐNG KÊ THEO ĐƠN VỊ";
            donViHeader.SetValue(HeaderListView.ConHanProperty, "Còn hạn");
            donViHeader.SetValue(HeaderListView.QuaHanProperty, "Quá hạn");
            donViGrid.Children.Add(donViHeader);

            var donViEmpty = new KhongCoKetQuaView();
            Grid.SetRow(donViEmpty, 1);
            Grid.SetColumnSpan(donViEmpty, 3);
            donViEmpty.BackgroundColor = Color.White;
            // The empty view and donViContent share row 1 and both span all columns, so
            // IsHaveData_DonVi decides which of the two occupies the cell.
            donViEmpty.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData_DonVi", converter: new DaoNguocBoolConverter()));
            donViGrid.Children.Add(donViEmpty);

            var donViContent = new StackLayout { Spacing = 0 };
            Grid.SetRow(donViContent, 1);
            Grid.SetColumnSpan(donViContent, 3);
            donViContent.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData_DonVi");

            this.listDonVi = new StackLayout();
            this.listDonVi.SetBinding(BindableLayout.ItemsSourceProperty, "ThongKeVPTT_DonVi");
            this.listDonVi.BackgroundColor = Color.White;
            // Each item in ThongKeVPTT_DonVi is rendered with the template that LoadDonViTemplate
            // returns.
            BindableLayout.SetItemTemplate(this.listDonVi, this.LoadDonViTemplate());
            donViContent.Children.Add(this.listDonVi);

            // The totals sit inside their own white layout, below the item list and inside
            // donViContent, so they are hidden together with the list when IsHaveData_DonVi is
            // false.
            var donViTotalLayout = new StackLayout { BackgroundColor = Color.White };
            var donViTotal = new TongView();
            donViTotal.SetBinding(TongView.QuaHanProperty, "QuaHanTong_DonVi");
            donViTotal.SetBinding(TongView.ConHanProperty, "ConHanTong_DonVi");
            donViTotalLayout.Children.Add(donViTotal);
            donViContent.Children.Add(donViTotalLayout);

            donViGrid.Children.Add(donViContent);

            donViFrame.Content = donViGrid;
            return donViFrame;
        }

        /// <summary>
        /// Builds a one-column grid. A custom header is in row 0, and the empty view and the
        /// content share row 1, switched by IsHaveData_LoaiVP.
        /// </summary>
        private Frame CreateLoaiVPFrame()
        {
            var loaiVPFrame = new Frame
            {
                Margin = new Thickness(8, 0, 8, 30),
                Padding = new Thickness(0),
                HasShadow = false,
            };

            var loaiVPGrid = new Grid { RowSpacing = 0 };
            loaiVPGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loaiVPGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loaiVPGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loaiVPGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loaiVPGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                BackgroundColor = (Color)Application.Current.Resources["ColorSecondary"],
            };
            headerLayout.Children.Add(new Image
            {
                Source = "ic_activity_white.png",
                WidthRequest = 24,
                HeightRequest = 24,
                Margin = new Thickness(10, 0, 0, 0),
            });
            headerLayout.Children.Add(new Label
            {
                Margin = new Thickness(8),
                Text = "THỐNG KÊ THEO LOẠI VI PHẠM",
                TextColor = (Color)Application.Current.Resources["ColorTertiary"],
            });
            loaiVPGrid.Children.Add(headerLayout);

            var loaiVPEmpty = new KhongCoKetQuaView();
            Grid.SetRow(loaiVPEmpty, 1);
            loaiVPEmpty.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData_LoaiVP", converter: new DaoNguocBoolConverter()));
            loaiVPGrid.Children.Add(loaiVPEmpty);

            var loaiVPContent = new StackLayout();
            loaiVPContent.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData_LoaiVP");
            Grid.SetRow(loaiVPContent, 1);

            var columnHeader = new Grid { Padding = new Thickness(3) };
            // The column header, the item rows and the totals all use the same five-column layout
            // (one star column and four 40-unit columns), so captions stay aligned with the
            // numbers below them.
            AddValueColumns(columnHeader);

            var bienBanLabel = new Label();
            Grid.SetColumn(bienBanLabel, 1);
            // "Biên bản" spans columns 1 and 2, which is 80 units over the ConHanTong_LoaiVP_BB
            // and QuaHanTong_LoaiVP_BB totals.
            Grid.SetColumnSpan(bienBanLabel, 2);
            bienBanLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            bienBanLabel.HorizontalTextAlignment = TextAlignment.End;
            bienBanLabel.Text = "Biên bản";
            bienBanLabel.Style = (Style)Application.Current.Resources["LabelNormal"];
            bienBanLabel.FontSize = 12;
            columnHeader.Children.Add(bienBanLabel);

            var quyetDinhLabel = new Label();
            Grid.SetColumn(quyetDinhLabel, 3);
            // "Quyết định" spans columns 3 and 4, over the two QD totals.
            Grid.SetColumnSpan(quyetDinhLabel, 2);
            quyetDinhLabel.HorizontalOptions = LayoutOptions.End;
            quyetDinhLabel.Text = "Quyết định";
            quyetDinhLabel.Style = (Style)Application.Current.Resources["LabelNormal"];
            quyetDinhLabel.FontSize = 12;
            columnHeader.Children.Add(quyetDinhLabel);

            loaiVPContent.Children.Add(columnHeader);

            this.listLoaiVP = new StackLayout();
            this.listLoaiVP.SetBinding(BindableLayout.ItemsSourceProperty, "ThongKeVPTT_LoaiViPham");
            // DataTemplate calls CreateLoaiVPItem once for each item in the bound source to create
            // that item's view.
            BindableLayout.SetItemTemplate(this.listLoaiVP, new DataTemplate(this.CreateLoaiVPItem));
            loaiVPContent.Children.Add(this.listLoaiVP);

            var totalGrid = new Grid
            {
                Padding = new Thickness(8),
                Margin = new Thickness(0),
                ColumnSpacing = 0,
            };
            AddValueColumns(totalGrid);

            // This label has no column set, so it falls in column 0, the star column.
            totalGrid.Children.Add(new Label
            {
                Text = "Tổng cộng",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)Application.Current.Resources["ColorRed"],
            });
            // The totals follow a pattern of odd columns for ConHan in ColorBlue and even columns
            // for QuaHan in ColorRed, with BB in columns 1 and 2 and QD in columns 3 and 4.
            totalGrid.Children.Add(CreateTotalLabel(1, "ConHanTong_LoaiVP_BB", "ColorBlue"));
            totalGrid.Children.Add(CreateTotalLabel(2, "QuaHanTong_LoaiVP_BB", "ColorRed"));
            totalGrid.Children.Add(CreateTotalLabel(3, "ConHanTong_LoaiVP_QD", "ColorBlue"));
            totalGrid.Children.Add(CreateTotalLabel(4, "QuaHanTong_LoaiVP_QD", "ColorRed"));

            loaiVPContent.Children.Add(totalGrid);

            loaiVPGrid.Children.Add(loaiVPContent);

            loaiVPFrame.Content = loaiVPGrid;
            return loaiVPFrame;
        }

        /// <summary>
        /// The first column takes the remaining width and the other four are fixed. Any grid that
        /// must line up with the LoaiVP captions should be given its columns through this method.
        /// </summary>
        private static void AddValueColumns(Grid grid)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
        }

        /// <summary>
        /// Creates one right-aligned total label in the given column, bound to path.
        /// </summary>
        private static Label CreateTotalLabel(int column, string path, string colorKey)
        {
            var label = new Label();
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, path);
            label.WidthRequest = 100;
            label.VerticalOptions = LayoutOptions.Center;
            // The font size is read once from SizeTitle_DB and cast to double, so the resource
            // must hold a double.
            label.FontSize = (double)Application.Current.Resources["SizeTitle_DB"];
            label.HorizontalOptions = LayoutOptions.EndAndExpand;
            label.HorizontalTextAlignment = TextAlignment.End;
            // The colour is set as a dynamic resource rather than read once, so the label follows
            // later changes to the colorKey entry.
            label.SetDynamicResource(Label.TextColorProperty, colorKey);
            return label;
        }
    }
}
