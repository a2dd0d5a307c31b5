/*
 * Builds the row template for the lstNhacViec list in code. Each row shows the item's TenLoai
 * beside three bound button texts (DangXL, ConHan, QuaHan) in fixed columns, with a thin separator
 * underneath. The ConHan and QuaHan buttons run commands found on the list's own BindingContext
 * and pass the row item as the parameter.
 */
using AppDashBoard.Converters;
using AppDashBoard.Modal;
using QLXayDungModule.Models.BaoCao;
using QLXayDungModule.Models.BaoCao.Chart;
using QLXayDungModule.Models.GiamSat;
using QLXayDungModule.Models.PhanAnh;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardMainView : ContentPage
    {
        public DashboardMainView()
        {
            // InitializeComponent creates lstNhacViec from the XAML, so the template can only be
            // assigned after it.
            InitializeComponent();
			lstNhacViec.ItemTemplate = new DataTemplate(() =>
			{
				string fontBold = (string)Application.Current.Resources["BoldFont"];

				var grid = new Grid { ColumnSpacing = 0 };
				// Column 0 takes whatever width is left after three fixed 65-unit columns, e.g. a
				// 360-wide row leaves 360 - 195 = 165 for the name.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
				// The second row is 0.5 units high and holds only the separator line.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Absolute) });

				//TenLoai
				var lblTenLoai = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					FontFamily = fontBold
				};
				lblTenLoai.SetBinding(Label.TextProperty, "TenLoai");
				// No column or row is set, so the label sits in column 0, row 0.
				grid.Children.Add(lblTenLoai);

				//DangXL
				var lblDangXL = new Button
				{
					Padding = 0,
					FontSize = 16,
					BackgroundColor = Color.Transparent,
					FontFamily = fontBold,
					TextColor = Color.Green,
				};
				Grid.SetColumn(lblDangXL, 1);
				// Unlike the other two buttons, this one gets no Command binding.
				lblDangXL.SetBinding(Button.TextProperty, "DangXL");


				//còn hạn command
				var btnQH = new Button
				{
					Padding = 0,
					FontSize = 16,
					BackgroundColor = Color.Transparent,
					FontFamily = fontBold,
					TextColor = Color.Blue
				};
				Grid.SetColumn(btnQH, 2);
				btnQH.SetBinding(Button.TextProperty, "ConHan");
				// A row's BindingContext is its item, so the source is the list itself, whose
				// BindingContext exposes the command.
				btnQH.SetBinding(Button.CommandProperty,
                    new Binding
                    {
                        Source = lstNhacViec,
                        Path = "BindingContext.Go_ListPhanAnh_CH_Command"
                    }
                );

                // Path "." passes the whole row item to the command.
                btnQH.SetBinding(Button.CommandParameterProperty,
                    new Binding
                    {
                        Path = "."
                    }
                );

                //quá hạn command
                var btnQH1 = new Button
				{
					Padding = 0,
					FontSize = 16,
					BackgroundColor = Color.Transparent,
					FontFamily = fontBold,
					TextColor = Color.Red
				};
				Grid.SetColumn(btnQH1, 3);
				btnQH1.SetBinding(Button.TextProperty, "QuaHan");
				btnQH1.SetBinding(Button.CommandProperty, new Binding { Source = lstNhacViec, Path = "BindingContext.Go_ListPhanAnh_QH_Command" });
				btnQH1.SetBinding(Button.CommandParameterProperty, new Binding { Path = "." });


				grid.Children.Add(lblDangXL);
				grid.Children.Add(btnQH);
				grid.Children.Add(btnQH1);

				var line = new BoxView
				{
					Color = Color.LightGray,
					HeightRequest = 0.5
				};
				Grid.SetRow(line, 1);
				// Spanning all four columns draws the line across the full row width.
				Grid.SetColumnSpan(line, 4);

				grid.Children.Add(line);

				// The factory runs once per row, so each row gets its own controls.
				return grid;
			});
		}
    }
}
