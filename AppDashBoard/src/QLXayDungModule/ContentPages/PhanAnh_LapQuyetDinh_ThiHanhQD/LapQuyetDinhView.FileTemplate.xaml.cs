/*
 * Builds, in code, the template for each file row: a tappable view wrapping a two-column grid with
 * a fixed-width icon glyph and an underlined file-name label bound to TenFile. Each tap runs the
 * command from the detailXuLy element's binding context with that row's item.
 */
using AppDashBoard.Extensions;
using Autofac;
using QLXayDungModule.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD {
    public partial class LapQuyetDinhView : ContentPage {
        private DataTemplate CreateFileItemTemplate() {
            return new DataTemplate(() => {
                var tappedView = new TappedViewAnimation();
                // The command comes from the named element's BindingContext because the row's own
                // BindingContext is the file item; binding "." then passes that item as the
                // parameter.
                tappedView.SetBinding(TappedViewAnimation.CommandProperty,
                    new Binding("BindingContext.ClickedCommand", source: this.FindByName<object>("detailXuLy")));
                tappedView.SetBinding(TappedViewAnimation.CommandParameterProperty, new Binding("."));

                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                object iconFont;
                // Page resources are checked first, with the application's dictionary as the
                // fallback, whose indexer throws if the key is absent there too.
                if (!Resources.TryGetValue("MaterialIcons", out iconFont))
                    iconFont = Application.Current.Resources["MaterialIcons"];

                var iconLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 20,
                    Text = "\uE226",
                    FontFamily = (string)iconFont
                };
                grid.Children.Add(iconLabel);

                var fileNameLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextDecorations = TextDecorations.Underline
                };
                // Column 1 is the star column, so the name takes all width left after the 25-unit
                // icon column.
                Grid.SetColumn(fileNameLabel, 1);
                fileNameLabel.SetBinding(Label.TextProperty, "TenFile");
                grid.Children.Add(fileNameLabel);

                tappedView.Content = grid;
                return tappedView;
            });
        }
    }
}
