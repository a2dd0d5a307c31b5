/*
 * Builds the dashboard's top card carousel in code and places it in the frmChuong frame that the
 * XAML defines. The constructor creates two CarouselItem cards. Each card has a DataTemplate whose
 * factory draws one 50-unit row: an icon and a name on the left, then three coloured figures read
 * from the page's Dashboard_MainViewModel. Those figures are copied as plain text when a card's
 * content is created, so the view model must already be the page's BindingContext at that point.
 * LoadChiTieuTemplate builds the same row shape, but binds to each item's own name, dxl, ch and qh
 * and takes its tap command from listChiTieu's context.
 */
using AppDashBoard.Helpers;
using AppDashBoard.Interface;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.Dashboard;
using FFImageLoading.Forms;
using PanCardView;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard_MainView : ContentPage
    {
        /// <summary>
        /// The order of steps matters here. The carousel is built first, then InitializeComponent
        /// loads the XAML, and only after that is the carousel placed in frmChuong. Building the
        /// items does not read BindingContext yet; the casts inside each template run later, when
        /// the carousel asks a template for content.
        /// </summary>
        public Dashboard_MainView()
        {
		
			          // The first card shows name, ch, qh and tm. Its template lambda is a closure
			          // over the page, so BindingContext inside it is the page's context, not the
			          // CarouselItem's.
			          var targetInsight = new CarouselItem()
            {
                Title = "Số liệu kế hoạch năm 2022",
                Subtitle = "Thông tin hoạt động.",
                Description = "Số liệu kế hoạch vốn của năm 2022",
                ContentTemplate = new DataTemplate(() =>
                {
                    // The four star columns at 2:1:1:1 split the width into fifths. A 400-unit
                    // row, for example, gives 160 to the name and 80 to each figure. The single
                    // row is fixed at 50 units high.
                    Grid grid = new Grid()
                    {
                        RowSpacing = 0,
                        ColumnDefinitions = {
                            new ColumnDefinition() {Width= new GridLength(2, GridUnitType.Star)},
                            new ColumnDefinition() {Width= new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition() {Width= new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition() {Width= new GridLength(1, GridUnitType.Star)}
                        },
                        RowDefinitions = {
                            new RowDefinition() {Height=new GridLength(50)}
                        },
                        GestureRecognizers = { new TapGestureRecognizer()
                        {
                            Command = new Command(()=>{
                            }),
                        CommandParameter = "6"
                        } }

                    };
                    // The icon and name sit side by side, and the horizontal padding of 5 keeps
                    // them off the grid's left edge.
                    StackLayout stackLayout = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(5, 0),
                        Spacing = 0,
                        Children = {
                            new Image()
                            {
                                // The image is loaded by file name from the platform's bundled
                                // resources, and every row shown in this file uses the same file.
                                Source=ImageSource.FromFile("ChiTieuHuyenXa.png"),
                                HeightRequest=32,
                                WidthRequest=32,
                                VerticalOptions=LayoutOptions.CenterAndExpand,
                            },
                            new Label()
                            {
                                Style=(Style)Application.Current.Resources["LabelNormal"],
                                VerticalTextAlignment=TextAlignment.Center,
                                Text=((Dashboard_MainViewModel)BindingContext).name
                            }
                        }
                    };
                    // It is added without a column or row, so the grid places it at column 0, row
                    // 0, which is the wide 2-star column.
                    grid.Children.Add(stackLayout);
                    // Each figure label is assigned once from the view model with no binding, so
                    // later changes to ch, qh or tm do not refresh the card. A null BindingContext
                    // makes the member access throw, and a context of another type makes the cast
                    // throw.
                    grid.Children.Add(new Label()
                    {
                        TextColor = (Color)Application.Current.Resources["ColorGreen"],
                        FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Text = ((Dashboard_MainViewModel)BindingContext).ch
                    }, 1, 0);
                    // The resource casts unbox, so ColorPrimaryHome must be stored as a Color and
                    // SizeTitle_DB as a double. A key missing from the application resources makes
                    // the indexer throw.
                    grid.Children.Add(new Label()
                    {
                        TextColor = (Color)Application.Current.Resources["ColorPrimaryHome"],
                        FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Text = ((Dashboard_MainViewModel)BindingContext).qh
                    }, 2, 0);
                    // This is column 3, the rightmost; EndAndExpand pushes the number to the right
                    // edge of its fifth of the row.
                    grid.Children.Add(new Label()
                    {
                        TextColor = (Color)Application.Current.Resources["ColorRed"],
                        FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Text = ((Dashboard_MainViewModel)BindingContext).tm
                    }, 3, 0);

                    // Wraps the row in a padded stack with a 1-unit BoxView under it, drawn in the
                    // BorderBottom colour as a divider. Spacing 0 keeps the divider flush with the
                    // row.
                    return new StackLayout()
                    {

                        Padding = new Thickness(5, 0),
                        Spacing = 0,
                        Children = { grid,
                        new BoxView()
                                    {
                                        HeightRequest=1,
                                        BackgroundColor=(Color)Application.Current.Resources["BorderBottom"],
                                                HorizontalOptions= LayoutOptions.FillAndExpand
                                                    } }
                    };
                })
            };

            // The item list is fixed at these two cards and is set once here.
            PanCardView.CarouselView carouselView = new PanCardView.CarouselView()
            {
                ItemsSource = new List<CarouselItem>
                {
                    targetInsight,
                    new CarouselItem() {
                        Title="Số liệu thực hiện kế hoạch đầu tư công 2022",
                        Subtitle = "Thông tin KHĐT công 2022.",
                        Description="Số liệu thực hiện kế hoạch đầu tư công 2022",
                        ContentTemplate=new DataTemplate(  ()=> {

                            // The second card uses the same 2:1:1:1 grid but shows dxl, ch and qh.
                            // Compared with the first card, ch and qh move one column to the right
                            // and tm is not shown.
                            Grid grid = new Grid()
                            {
                                RowSpacing = 0,
                                ColumnDefinitions = {
                            new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) },
                            new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
                            },
                                RowDefinitions =
                            {
                                new RowDefinition {Height=new GridLength(50)}
                            },
                                GestureRecognizers = { new TapGestureRecognizer()
                                {
                                    Command = new Command(()=>{
                                    }),
                                    CommandParameter = "6"
                                } }
                            };
                            // Here the left cell is added with an explicit column 0, row 0, the
                            // same cell the first card gets by default.
                            grid.Children.Add(new StackLayout()
                            {
                                Spacing = 0,
                                Orientation = StackOrientation.Horizontal,
                                Padding = new Thickness(5, 0),
                                Children = {
                                new Image()
                                {
                                    Source=ImageSource.FromFile("ChiTieuHuyenXa.png"),
                                    HeightRequest=32,
                                    WidthRequest=32,
                                    VerticalOptions=LayoutOptions.CenterAndExpand,
                                },
                                new Label()
                                    {
                                        Style=(Style)Application.Current.Resources["LabelNormal"],
                                        VerticalTextAlignment=TextAlignment.Center,
                                        Text=((Dashboard_MainViewModel)BindingContext).name
                                    }
                                }
                                        }

                        , 0, 0);
                            // dxl takes the green first figure column.
                            grid.Children.Add(new Label()
                            {
                                TextColor = (Color)Application.Current.Resources["ColorGreen"],
                                FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Text = ((Dashboard_MainViewModel)BindingContext).dxl
                            }, 1, 0);
                            grid.Children.Add(new Label()
                            {
                                TextColor = (Color)Application.Current.Resources["ColorPrimaryHome"],
                                FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Text = ((Dashboard_MainViewModel)BindingContext).ch,

                            }, 2, 0);
                            grid.Children.Add(new Label()
                            {
                                TextColor = (Color)Application.Current.Resources["ColorRed"],
                                FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Text = ((Dashboard_MainViewModel)BindingContext).qh
                            }, 3, 0);
                            // This uses the same padded stack and BorderBottom divider as the
                            // first card, so both cards look alike.
                            return new StackLayout()
                            {
                                Padding = new Thickness(5, 0),
                                Spacing = 0,
                                Children = { grid, new BoxView {
                                    HeightRequest=1,
                                            BackgroundColor=(Color)Application.Current.Resources["BorderBottom"],
                                                    HorizontalOptions= LayoutOptions.FillAndExpand
                                } }
                            };
                        })
                    }
                }
            };
            // Sets a fixed height of 110 units for the whole carousel, whatever height each card's
            // template content takes.
            carouselView.HeightRequest = 110;
            // InitializeComponent loads the XAML and assigns its named elements, so frmChuong can
            // only be used after this call.
            InitializeComponent();
            // Replaces whatever content the frame had in XAML with the carousel.
            frmChuong.Content = carouselView;
        }

        /// <summary>
        /// Builds one list row like the carousel cards, but with live bindings. Each label follows
        /// the row's own BindingContext, so the values refresh when the item raises property
        /// changes. The object return type fits the Func&lt;object&gt; that a DataTemplate
        /// constructor takes.
        /// </summary>
        private object LoadChiTieuTemplate()
        {
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            // The command is bound through listChiTieu, so it comes from the GoChiTieuByDonVi
            // property of that element's BindingContext rather than from the row item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoChiTieuByDonVi", source: listChiTieu));
            // The parameter binds to donviID on the tapped row's own context, so every row passes
            // its own donviID to the one shared command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "donviID");

            // Uses the same 2:1:1:1 columns and 50-unit row as the carousel cards. The bound tap
            // gesture is attached to the whole grid, so a tap anywhere in the row fires it.
            Grid grid = new Grid()
            {
                RowSpacing = 0,
                ColumnDefinitions = {
                    new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = {
                    new RowDefinition() { Height = new GridLength(50) }
                },
                GestureRecognizers = { tapGesture }
            };

            Label nameLabel = new Label()
            {
                Style = (Style)Application.Current.Resources["LabelNormal"],
                VerticalTextAlignment = TextAlignment.Center
            };
            // Bindings here go by property name, so the row item's shape decides what each label
            // shows.
            nameLabel.SetBinding(Label.TextProperty, "name");
            // Unlike the carousel rows, this stack sets no padding or spacing, so the layout
            // defaults apply.
            grid.Children.Add(new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                    new Image()
                    {
                        Source = ImageSource.FromFile("ChiTieuHuyenXa.png"),
                        HeightRequest = 32,
                        WidthRequest = 32,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    },
                    nameLabel
                }
            }, 0, 0);

            Label dxlLabel = new Label()
            {
                TextColor = (Color)Application.Current.Resources["ColorGreen"],
                FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // Columns 1 to 3 hold dxl, ch and qh, in the same order and colours as the carousel's
            // second card.
            dxlLabel.SetBinding(Label.TextProperty, "dxl");
            grid.Children.Add(dxlLabel, 1, 0);

            Label chLabel = new Label()
            {
                TextColor = (Color)Application.Current.Resources["ColorPrimaryHome"],
                FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            chLabel.SetBinding(Label.TextProperty, "ch");
            grid.Children.Add(chLabel, 2, 0);

            Label qhLabel = new Label()
            {
                TextColor = (Color)Application.Current.Resources["ColorRed"],
                FontSize = (double)Application.Current.Resources["SizeTitle_DB"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            qhLabel.SetBinding(Label.TextProperty, "qh");
            grid.Children.Add(qhLabel, 3, 0);

            // Adds the same 1-unit BorderBottom divider under the row as the carousel cards use.
            return new StackLayout()
            {
                Padding = new Thickness(5, 0),
                Spacing = 0,
                Children = { grid,
                    new BoxView()
                    {
                        HeightRequest = 1,
                        BackgroundColor = (Color)Application.Current.Resources["BorderBottom"],
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    } }
            };
        }

        /// <summary>
        /// Leaves back handling to ContentPage; returning its result keeps the default back
        /// navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            
            return base.OnBackButtonPressed();
        }
    }
}
