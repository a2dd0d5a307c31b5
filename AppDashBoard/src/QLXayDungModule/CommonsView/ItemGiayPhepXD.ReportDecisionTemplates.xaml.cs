/*
 * Builds Xamarin.Forms item templates for the file rows of two lists, one per handler. Each
 * template makes an indented grid with a download icon and the file name, and sends taps to its
 * handler with the row's item attached. The icon font is looked up in this view's resources first,
 * then in the application's.
 */
using System;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    public partial class ItemGiayPhepXD : ContentView
    {
        internal DataTemplate CreateFileBienBanTemplate()
        {
            return CreateFileTemplate(XemFileBienBan_Tapped);
        }

        internal DataTemplate CreateFileQuyetDinhTemplate()
        {
            return CreateFileTemplate(XemFileQuyetDinh_Tapped);
        }

        private DataTemplate CreateFileTemplate(EventHandler tapped)
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(40, 0, 0, 0) };

                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                // Binding "." makes the row's whole data item the CommandParameter, so the shared
                // handler can tell which file was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tap);

                // The fixed 20-unit column holds the icon, and the star column gives the name the
                // remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // If "MaterialIcons" is found in neither dictionary, FindResource returns null and
                // the font family stays null.
                var icon = new Label
                {
                    Text = "cloud_download",
                    FontFamily = (string)FindResource("MaterialIcons"),
                    TextColor = Color.Green,
                    VerticalOptions = LayoutOptions.Center
                };
                grid.Children.Add(icon);

                var fileName = new Label
                {
                    TextColor = Color.Green,
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetColumn(fileName, 1);
                // The converter turns the bound item into the text shown.
                fileName.SetBinding(Label.TextProperty, new Binding(".", converter: new GetFileNameConverter()));
                grid.Children.Add(fileName);

                return grid;
            });
        }

        private object FindResource(string key)
        {
            // This view's own resources take priority over application ones, and a key missing
            // from both returns null instead of throwing.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
