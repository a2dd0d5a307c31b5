/*
 * Builds, in code, the item template for a reminder list: each item is a tappable stack with a
 * header row (icon plus date) and a one-line content preview. A tap sends the item to a command on
 * the binding context of csel_DanhSachNhacViec.
 */
using AppDashBoard.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard_MainView : ContentPage
    {
        private DataTemplate CreateReminderTemplate()
        {
            // The factory lambda runs once per created item, so each item gets its own views and
            // tap recognizer.
            return new DataTemplate(() =>
            {
                var stack = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0)
                };

                var tap = new TapGestureRecognizer();
                // The binding source is csel_DanhSachNhacViec because the item's own
                // BindingContext is the reminder, not the object holding the command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.XemThemCommand_NhacViec", source: csel_DanhSachNhacViec));
                // The "." path passes the whole reminder object as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                stack.GestureRecognizers.Add(tap);

                var grid = new Grid();
                // The Auto column fits the icon, and the star column gives the date all remaining
                // width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "today",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Dynamic resources pick up later changes to these resource dictionary entries.
                icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
                icon.SetDynamicResource(Label.TextColorProperty, "ColorBlue");
                grid.Children.Add(icon);

                var date = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(date, 1);
                date.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                date.SetBinding(Label.TextProperty, new Binding("NgayNhacNhoStr"));
                grid.Children.Add(date);

                stack.Children.Add(grid);

                // One line with tail truncation keeps long content from making the item taller.
                var content = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1
                };
                content.SetBinding(Label.TextProperty, new Binding("NoiDung"));
                stack.Children.Add(content);

                return stack;
            });
        }
    }
}
