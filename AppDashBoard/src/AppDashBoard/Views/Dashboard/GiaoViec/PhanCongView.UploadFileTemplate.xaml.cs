/*
 * Builds, in code, the row template for the page's file list. Each row shows an icon, the item's
 * FileName, a spinner while IsUpload is true, and a delete icon. Row controls bind to the file
 * item, but both tap commands bind through listfile, so they reach the commands on that control's
 * BindingContext and pass the tapped item as parameter. Fonts and styles come from
 * GetStaticResource, which checks the page's resources before the application's.
 */
using AppDashBoard.Models;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class PhanCongView : ContentPage
    {

        /// <summary>
        /// Returns a template rather than a view, so the factory runs once per row and each row
        /// gets its own controls and gesture recognizers.
        /// </summary>
        private DataTemplate CreateFileItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // Columns are: icon sized to content, name taking the remaining width, then two
                // fixed 25-unit cells for the spinner and the delete icon.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });

                var fileIcon = new Label
                {
                    Text = "\uE226",
                    FontSize = 25,
                    FontFamily = (string)GetStaticResource("MaterialIcons"),
                    TextColor = Color.Red,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // No Grid.SetColumn call here, so the icon stays in the default column 0.
                grid.Children.Add(fileIcon);

                var fileName = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = (Style)GetStaticResource("TitleLabel")
                };
                fileName.SetBinding(Label.TextProperty, "FileName");
                Grid.SetColumn(fileName, 1);
                var openTap = new TapGestureRecognizer();
                // The row's BindingContext is the file item, so the command is taken from
                // listfile's BindingContext instead; the "." path hands the whole item to the
                // command.
                openTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemFile", source: listfile));
                openTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                fileName.GestureRecognizers.Add(openTap);
                grid.Children.Add(fileName);

                var uploading = new ActivityIndicator
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Color = Color.Green
                };
                // Visibility and running state share IsUpload, so the spinner is hidden and
                // stopped together when the flag clears.
                uploading.SetBinding(VisualElement.IsVisibleProperty, "IsUpload");
                uploading.SetBinding(ActivityIndicator.IsRunningProperty, "IsUpload");
                Grid.SetColumn(uploading, 2);
                grid.Children.Add(uploading);

                var deleteIcon = new Label
                {
                    Text = "\uE888",
                    FontSize = 25,
                    FontFamily = (string)GetStaticResource("MaterialIcons"),
                    TextColor = Color.Red,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetColumn(deleteIcon, 3);
                var deleteTap = new TapGestureRecognizer();
                // Same pattern as the name tap: DeleteFile comes from the list's context and
                // receives the row item.
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteFile", source: listfile));
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteIcon.GestureRecognizers.Add(deleteTap);
                grid.Children.Add(deleteIcon);

                return grid;
            });
        }

        private object GetStaticResource(string key)
        {
            // Page resources win when both dictionaries define the key. A key found in neither
            // yields null, which the callers' casts pass on as a null font family or style.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return AppDashBoard.Views.Chats.ChatFont.Value(value);
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return AppDashBoard.Views.Chats.ChatFont.Value(value);
            return null;
        }

    }
}
