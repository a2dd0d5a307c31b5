/*
 * Builds in code the row template for a list of attached files: each row shows the attach_file
 * glyph and the item's name. Tapping the name runs the page view model's TapTinDinhKiem command.
 * The icon font is looked up first in the page's resources, then in the application's.
 */
using AppDashBoard.Models;
using Syncfusion.SfProgressBar.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecListView : ContentPage
    {
        #region Constructor
        #endregion

        #region Templates
        private DataTemplate CreateTapTinDinhKiemTemplate()
        {
            // The factory runs once per row, so each row gets its own grid, labels and tap
            // gesture.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var iconLabel = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindResource("MaterialIcons") as string
                };
                grid.Children.Add(iconLabel);

                var nameLabel = new Label();
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, "name");

                var tapGesture = new TapGestureRecognizer();
                // Binding with source this reads the command from the page's BindingContext,
                // because the row's own BindingContext is the file item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TapTinDinhKiem", source: this));
                // The path "." passes the row's file item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                nameLabel.GestureRecognizers.Add(tapGesture);
                grid.Children.Add(nameLabel);

                return grid;
            });
        }

        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            // Page resources take precedence; application resources are only checked when the page
            // lacks the key.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
        #endregion
    }
}
