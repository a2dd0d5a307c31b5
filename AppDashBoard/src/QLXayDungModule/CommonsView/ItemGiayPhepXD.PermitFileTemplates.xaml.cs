/*
 * Builds the item templates that list a building permit's downloadable files, each row showing a
 * green download icon and then the file name, indented 40 units. The two factory methods share one
 * builder and differ only in the tap handler they attach. Each tapped row passes its own bound
 * item to that handler. The icon font is looked up first in this view's resources, then in the
 * application's.
 */
using System;
using QLXayDungModule.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Platform;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGiayPhepXD : ContentView
    {
        private DataTemplate CreateGiayPhepFileTemplate()
        {
            return CreateFileTemplate(XemFileGiayPhep_Tapped);
        }

        private DataTemplate CreateBanVeFileTemplate()
        {
            return CreateFileTemplate(XemFileBanVe_Tapped);
        }

        private DataTemplate CreateFileTemplate(EventHandler tappedHandler)
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(40, 0, 0, 0) };

                var tap = new TapGestureRecognizer();
                tap.Tapped += tappedHandler;
                // Binding "." makes the whole bound item the CommandParameter, so the handler can
                // tell which file was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tap);

                // The fixed 20-unit column holds the icon, and the star column gives the file name
                // all the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "cloud_download",
                    FontFamily = FindResourceString("MaterialIcons"),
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
                // The bound item is shown through GetFileNameConverter rather than as it is.
                fileName.SetBinding(Label.TextProperty, new Binding(".", converter: new GetFileNameConverter()));
                grid.Children.Add(fileName);

                return grid;
            });
        }

        /// <summary>
        /// Returns null when neither dictionary holds the key, so the icon label keeps the default
        /// font.
        /// </summary>
        private string FindResourceString(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return ToResourceString(value);
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return ToResourceString(value);
            return null;
        }

        private static string ToResourceString(object value)
        {
            // OnPlatform<string> converts implicitly to the value for the running platform. Any
            // other value that is not a string yields null.
            if (value is OnPlatform<string> onPlatform)
                return onPlatform;
            return value as string;
        }
    }
}
