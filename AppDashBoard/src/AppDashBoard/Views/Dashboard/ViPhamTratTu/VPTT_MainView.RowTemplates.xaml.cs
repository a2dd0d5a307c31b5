/*
 * Builds the row layouts for two lists on this page in code: a per-unit row template and a
 * per-violation-type row. Both place a name label in a star-width column and counts in fixed-width
 * columns to its right. Each count comes from CreateCountCell, which reads the number from the
 * row's data item and colours it with TrangThaiColorConverter. Tapping a count runs a command from
 * the view model behind listDonVi, with the tapped row's item as the parameter.
 */
using AppDashBoard.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ViPhamTratTu
{
    public partial class VPTT_MainView : ContentPage
    {
        /// <summary>
        /// One violation-type row: its name, then records (BB) and decisions (QD), each in time and overdue.
        /// </summary>
        private View CreateLoaiVPItem()
        {
            var grid = new Grid { Margin = new Thickness(8, 5, 8, 5) };
            // The name column takes whatever width is left after the four 50-unit count columns,
            // so long names wrap instead of pushing the counts off screen.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < 4; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            var name = new Label { VerticalOptions = LayoutOptions.Center };
            name.SetBinding(Label.TextProperty, "TenLoaiViPham");
            name.SetDynamicResource(VisualElement.StyleProperty, "LabelNormal");
            // No position is given, so the name lands in column 0, row 0.
            grid.Children.Add(name);
            // The column indices 1 to 4 must match the four fixed-width columns added above.
            grid.Children.Add(CreateCountCell("ConHanBb", "ch", "BindingContext.GoDanhSach_LoaiVP_BB_CH"), 1, 0);
            grid.Children.Add(CreateCountCell("QuaHanBb", "qh", "BindingContext.GoDanhSach_LoaiVP_BB_QH"), 2, 0);
            grid.Children.Add(CreateCountCell("ConhanQd", "ch", "BindingContext.GoDanhSach_LoaiVP_QD_CH"), 3, 0);
            grid.Children.Add(CreateCountCell("QuaHanQd", "qh", "BindingContext.GoDanhSach_LoaiVP_QD_QH"), 4, 0);
            return grid;
        }

        private DataTemplate LoadDonViTemplate()
        {
            // The factory runs once for each row the list creates, so each row gets its own grid,
            // labels and gesture recognizers.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(8, 5, 8, 5)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // This one-unit-high row holds only the separator line drawn under each unit.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });

                var lblFullName = new Label
                {
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center
                };
                lblFullName.SetBinding(Label.TextProperty, "FullName");
                lblFullName.SetDynamicResource(VisualElement.StyleProperty, "LabelNormal");
                grid.Children.Add(lblFullName);

                var stackConHan = CreateCountCell("ConHan", "ch", "BindingContext.GoDanhSach_DonVi_CH");
                Grid.SetColumn(stackConHan, 1);
                grid.Children.Add(stackConHan);

                var stackQuaHan = CreateCountCell("QuaHan", "qh", "BindingContext.GoDanhSach_DonVi_QH");
                Grid.SetColumn(stackQuaHan, 2);
                grid.Children.Add(stackQuaHan);

                var border = new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                border.SetDynamicResource(VisualElement.BackgroundColorProperty, "BorderBottom");
                Grid.SetRow(border, 1);
                // The separator spans all three columns so it runs under the name and both counts.
                Grid.SetColumnSpan(border, 3);
                grid.Children.Add(border);

                return grid;
            });
        }

        private StackLayout CreateCountCell(string path, string colorParameter, string commandPath)
        {
            var stack = new StackLayout();

            var tap = new TapGestureRecognizer();
            // The command path is resolved against listDonVi, not the row, so "BindingContext.X"
            // reaches the list's own binding context, where the GoDanhSach commands live.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: listDonVi));
            // The "." path passes the row's whole data item, so the command can tell which row was
            // tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            stack.GestureRecognizers.Add(tap);

            var label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40
            };
            label.SetBinding(Label.TextProperty, path);
            // The text and the colour share one path, so the converter sees the same count that is
            // shown. The "ch" or "qh" parameter lets in-time and overdue columns be coloured
            // differently.
            label.SetBinding(Label.TextColorProperty, new Binding(path, converter: new TrangThaiColorConverter(), converterParameter: colorParameter));
            label.SetDynamicResource(Label.FontSizeProperty, "SizeTitle_DB");
            stack.Children.Add(label);

            return stack;
        }
    }
}
