/*
 * Builds, in code, the row templates for the attachment lists on the task detail page. Both
 * factories produce the same row: a narrow icon column and a stretching file-name column whose tap
 * runs a command from the list's view model. FindIconFont supplies the icon's font family each
 * time a row is created.
 */
using AppDashBoard.Models;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_DetailView : ContentPage
    {
        /// <summary>
        /// The DataTemplate lambda runs once per row, so each list item gets its own controls.
        /// </summary>
        private DataTemplate CreateFileGiaoViecTemplate()
        {
            return new DataTemplate(() =>
            {
                // The 14-unit first column holds the icon, and the star column gives the rest of
                // the width to the name.
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(14) },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                // When no icon font resource is found, FontFamily is null and the label uses the
                // default font.
                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindIconFont()
                };
                grid.Children.Add(icon);

                var name = new Label();
                Grid.SetColumn(name, 1);
                // The "name" path is resolved against the file item bound to this row.
                name.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The row's BindingContext is the file item, so the command is read from
                // listGiaoViec's BindingContext; "." passes the tapped item as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                name.GestureRecognizers.Add(tap);
                grid.Children.Add(name);

                return grid;
            });
        }

        /// <summary>
        /// Builds the same row layout and tap command as CreateFileGiaoViecTemplate.
        /// </summary>
        private DataTemplate CreateFileBaoCaoTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(14) },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindIconFont()
                };
                grid.Children.Add(icon);

                var name = new Label();
                Grid.SetColumn(name, 1);
                name.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                name.GestureRecognizers.Add(tap);
                grid.Children.Add(name);

                return grid;
            });
        }

        private string FindIconFont()
        {
            // Page resources are checked first, so a page-level "MaterialIcons" entry takes
            // precedence over the application one.
            if (Resources != null && Resources.TryGetValue("MaterialIcons", out var font))
                return AppDashBoard.Views.Chats.ChatFont.Name(font);
            if (Application.Current != null && Application.Current.Resources.TryGetValue("MaterialIcons", out font))
                return AppDashBoard.Views.Chats.ChatFont.Name(font);
            return null;
        }
    }
}
