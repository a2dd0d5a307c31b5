/*
 * Builds the visual row for one land-parcel item in a list on LapBienBanView. The row holds three
 * numeric entry fields bound to the item's SoThua, SoTo and DienTich properties, plus a delete
 * button. The owning page is found among parentValues. That page is used to reach the delete
 * command on the "thuadatview" element's binding context and to look up resources at page level
 * before falling back to the application.
 */
using AppDashBoard.Extensions;
using Newtonsoft.Json;
using QLXayDungModule.Models;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    public partial class LapBienBanView : ContentPage
    {
        private sealed partial class ThuaDatItemTemplate
        {
            /// <summary>
            /// The object chain the template was created within; it may be null, in which case no
            /// owning page is found.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // When there is no page, the delete binding gets a null source and resources come
                // only from the application dictionary.
                var page = parentValues?.OfType<LapBienBanView>().FirstOrDefault();

                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    RowSpacing = 0
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The three star columns split the width left over after the fixed 35-unit column
                // reserved for the button.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

                var soThua = new EntryInsideFrame();
                Grid.SetColumn(soThua, 0);
                // The row's binding context is the parcel item, so these paths resolve against its
                // properties.
                soThua.SetBinding(EntryInsideFrame.TextProperty, new Binding("SoThua"));
                soThua.SetValue(EntryInsideFrame.PlaceholderProperty, "Số thửa");
                soThua.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Numeric);
                grid.Children.Add(soThua);

                var soTo = new EntryInsideFrame();
                Grid.SetColumn(soTo, 1);
                soTo.SetBinding(EntryInsideFrame.TextProperty, new Binding("SoTo"));
                soTo.SetValue(EntryInsideFrame.PlaceholderProperty, "Số tờ");
                soTo.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Numeric);
                grid.Children.Add(soTo);

                var dienTich = new EntryInsideFrame();
                Grid.SetColumn(dienTich, 2);
                dienTich.SetBinding(EntryInsideFrame.TextProperty, new Binding("DienTich"));
                dienTich.SetValue(EntryInsideFrame.PlaceholderProperty, "Diện tích");
                dienTich.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Numeric);
                grid.Children.Add(dienTich);

                var xoaButton = new ImageButton();
                Grid.SetColumn(xoaButton, 3);
                // The command is taken from the named element's BindingContext because the row's
                // own context is the item; binding "." passes that item so the command knows which
                // parcel to remove.
                xoaButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.XoaThuaDatCommand", source: page?.FindByName<object>("thuadatview")));
                xoaButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                xoaButton.BackgroundColor = Color.Transparent;
                xoaButton.Source = new FontImageSource
                {
                    Glyph = "\uE14C",
                    Color = (Color)FindResource(page, "ColorRed"),
                    FontFamily = (OnPlatform<string>)FindResource(page, "MaterialIcons"),
                    Size = 20
                };
                grid.Children.Add(xoaButton);

                return grid;
            }

            private static object FindResource(LapBienBanView page, string key)
            {
                // Only the page's own dictionary is checked; parent elements are skipped.
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out var value))
                    return value;
                // A key missing from the application resources throws here.
                return Application.Current.Resources[key];
            }
        }
    }
}
