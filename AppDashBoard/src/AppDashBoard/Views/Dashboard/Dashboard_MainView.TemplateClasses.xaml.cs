/*
 * Builds, in code, the views for dashboard list items. NhacViecItemTemplate.LoadDataTemplate looks
 * through parentValues for an element named "csel_nhacviec" and binds each row's tap command to
 * that element's binding context. It then stacks a grid row, holding an icon and a formatted start
 * time, above a single-line name. VanBanTheoNguonDenItemTemplate only holds the same kind of
 * parent references, plus the owning page.
 */
using Acr.UserDialogs;
using AppDashBoard.Services;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace AppDashBoard.Views.Dashboard
{
    public partial class Dashboard_MainView : ContentPage
    {
        private sealed partial class NhacViecItemTemplate
        {
            /// <summary>
            /// Ancestors searched in order for the list element; if it is null, no search happens.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                object listSource = null;
                if (parentValues != null)
                {
                    // Entries that are not Elements are skipped, and the first one that resolves
                    // the name wins; if none does, listSource stays null.
                    foreach (object parent in parentValues)
                    {
                        Element element = parent as Element;
                        if (element == null)
                            continue;
                        listSource = element.FindByName<object>("csel_nhacviec");
                        if (listSource != null)
                            break;
                    }
                }

                StackLayout stackLayout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0)
                };

                TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                // The command lives on the list's binding context, not on the row item, so it is
                // reached through the list element found above.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand_Local", source: listSource));
                // "." passes the row's own bound item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                stackLayout.GestureRecognizers.Add(tapGesture);

                Grid grid = new Grid();
                // The Auto column shrinks to the icon, and the Star column gives the start time
                // the rest of the width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                Label iconLabel = new Label
                {
                    Text = "notifications",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = new Color(1d, 0.49803921580314636, 0d, 1d)
                };
                iconLabel.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
                // No column is set, so the icon stays in column 0.
                grid.Children.Add(iconLabel);

                Label startLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(startLabel, 1);
                startLabel.SetDynamicResource(Label.StyleProperty, "LabelBold");
                // Shows Start as hour:minute, then day/month/year.
                startLabel.SetBinding(Label.TextProperty, new Binding("Start", stringFormat: "{0:HH:mm dd/MM/yyyy}"));
                grid.Children.Add(startLabel);

                stackLayout.Children.Add(grid);

                // Keeps each row to one line and cuts long names at the end.
                Label nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                stackLayout.Children.Add(nameLabel);

                return stackLayout;
            }
        }

        private sealed partial class VanBanTheoNguonDenItemTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// Reference to the page that owns this template.
            /// </summary>
            internal Dashboard_MainView root;
        }
    }
}
