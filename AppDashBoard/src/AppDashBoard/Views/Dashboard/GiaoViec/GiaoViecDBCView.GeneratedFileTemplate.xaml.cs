/*
 * Builds one attached-file row in code: a two-column grid with an icon on the left and the bound
 * file name on the right. Tapping the name runs a command taken from an element named
 * listGiaoViec, which is found through the name scopes in parentValues.
 */
using AppDashBoard.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.Views.Dashboard.GiaoViec {
    public partial class GiaoViecDBCView : SearchPage {

        private sealed partial class GiaoViecItemTemplate {

            internal sealed partial class FileGiaoViecItemTemplate {

                internal object LoadDataTemplate() {
                    var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                    // The fixed 14-unit column holds the icon, and the star column gives the name
                    // all the remaining width.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    var icon = new Label {
                        Text = "attach_file",
                        TextColor = Color.Gray,
                        FontSize = 18,
                        VerticalOptions = LayoutOptions.Center
                    };
                    // The font is looked up by resource key at runtime, so it updates if that
                    // resource changes.
                    icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
                    grid.Children.Add(icon);

                    var nameLabel = new Label();
                    Grid.SetColumn(nameLabel, 1);
                    nameLabel.SetBinding(Label.TextProperty, "name");

                    object listGiaoViec = null;
                    // The first scope in parentValues that knows the name wins. If none does,
                    // listGiaoViec stays null.
                    foreach (var parent in parentValues) {
                        var scope = parent is BindableObject bindable ? NameScope.GetNameScope(bindable) : null;
                        var found = scope?.FindByName("listGiaoViec");
                        if (found != null) {
                            listGiaoViec = found;
                            break;
                        }
                    }

                    var tap = new TapGestureRecognizer();
                    // The command comes from the found element's binding context rather than from
                    // the file item's.
                    tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                    // "." passes the whole file item as the command parameter.
                    tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    nameLabel.GestureRecognizers.Add(tap);
                    grid.Children.Add(nameLabel);

                    return grid;
                }
            }
        }
    }
}
