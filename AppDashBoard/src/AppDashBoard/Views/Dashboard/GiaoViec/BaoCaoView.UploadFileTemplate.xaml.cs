/*
 * Builds in code the row shown for each attached file: a grid holding an icon, the bound file
 * name, an upload spinner and a delete icon. Each row's binding context is a file item, while its
 * two tap commands come from the binding context of listfile. FindResource resolves the name
 * label's style, looking in the page's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class BaoCaoView : ContentPage
    {
        /// <summary>
        /// Page resources win over application ones for the same key; a key found in neither falls
        /// to the application dictionary indexer, which throws instead of returning null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private object LoadFileItemTemplate()
        {
            var grid = new Grid();
            // Column 0 sizes to the icon, column 1 takes the remaining width for the name, and
            // columns 2 and 3 are fixed at 25 units each.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });

            var fileIcon = new Label
            {
                Text = "\uE226",
                FontSize = 25,
                FontFamily = (string)GetResource("MaterialIcons"),
                TextColor = Color.Red,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // No column is set, so the icon lands in column 0.
            grid.Children.Add(fileIcon);

            var fileName = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindResource("TitleLabel")
            };
            fileName.SetBinding(Label.TextProperty, "FileName");
            Grid.SetColumn(fileName, 1);
            var openTap = new TapGestureRecognizer();
            // The row's own context is the file item, so the command is read from listfile's
            // binding context; "." passes the tapped item as the parameter.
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
            // Both properties follow IsUpload, so the spinner shows and runs only while that item
            // is uploading.
            uploading.SetBinding(VisualElement.IsVisibleProperty, "IsUpload");
            uploading.SetBinding(ActivityIndicator.IsRunningProperty, "IsUpload");
            Grid.SetColumn(uploading, 2);
            grid.Children.Add(uploading);

            var deleteIcon = new Label
            {
                Text = "\uE888",
                FontSize = 25,
                FontFamily = (string)GetResource("MaterialIcons"),
                TextColor = Color.Red,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(deleteIcon, 3);
            var deleteTap = new TapGestureRecognizer();
            // Same pattern as the open tap: DeleteFile is taken from listfile's context and
            // receives the row's item.
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteFile", source: listfile));
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            deleteIcon.GestureRecognizers.Add(deleteTap);
            grid.Children.Add(deleteIcon);

            return grid;
        }
    }
}
