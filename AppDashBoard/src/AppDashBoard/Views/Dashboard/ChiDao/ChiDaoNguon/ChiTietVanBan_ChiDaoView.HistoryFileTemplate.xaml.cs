/*
 * Builds in code the row template for a list of attached files: each row shows a paperclip icon, a
 * thin grey divider and the underlined file name. Tapping the name runs a command on the list's
 * binding context and passes the row's item. Style values are looked up on the page first, then on
 * the application.
 */
using AppDashBoard.Extensions;
using AppDashBoard.ViewModels;
using FFImageLoading;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao.ChiDaoNguon
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVanBan_ChiDaoView : ContentPage
    {
        public ChiTietVanBan_ChiDaoView()
        {
            InitializeComponent();
		}

        /// <summary>
        /// Page resources win over application resources with the same key; null comes back when
        /// neither has it.
        /// </summary>
        private object GetResourceValue(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// The factory lambda runs for each row the list creates, so every row gets its own grid,
        /// labels and tap recognizer.
        /// </summary>
        private DataTemplate CreateFileItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                // Column widths: 30 units for the icon, the separator's own width, and the rest
                // for the file name.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // The font resource is stored as OnPlatform<string>, so it is cast to that type
                // first and then converted to the current platform's string.
                var icon = new Label
                {
                    Text = "attach_file",
                    FontFamily = (string)(OnPlatform<string>)GetResourceValue("MaterialIcons"),
                    TextColor = (Color)GetResourceValue("ColorPrimary"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 24
                };
                // No column is set, so the icon stays in column 0.
                grid.Children.Add(icon);

                var separator = new BoxView
                {
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromRgb(221, 221, 221)
                };
                Grid.SetColumn(separator, 1);
                grid.Children.Add(separator);

                var fileName = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = (Style)GetResourceValue("LabelNormal"),
                    TextDecorations = TextDecorations.Underline,
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetColumn(fileName, 2);
                fileName.SetBinding(Label.TextProperty, "FileName");

                var tap = new TapGestureRecognizer();
                // The row's binding context is the file item, so the command is bound through
                // ListFile to reach the list's context.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: ListFile));
                // "." passes the whole row item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                fileName.GestureRecognizers.Add(tap);
                grid.Children.Add(fileName);

                return grid;
            });
        }
	}
}
