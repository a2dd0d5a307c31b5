/*
 * Builds, in code, the row templates for two bindable lists on the page and fills the header
 * labels of embedded views from localized resources. The constructor first loads the XAML, then
 * attaches a DataTemplate to thuadatview whose rows edit SoThua, SoTo and DienTich and offer a
 * delete button, then a wider template to xulyview whose rows add two more buttons. Row buttons do
 * not handle taps themselves: they reach commands on the list's BindingContext and pass their own
 * row item, so choosing or removing a row is left to whatever object is bound to that list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QLXayDungModule.Helper.TelerikControl;
using App.Resources;
using QLXayDungModule.Model.CapPhepXD;
using App.AppResources;
using QLXayDungModule.Model.CongTrinh_KienTra;
using QLVanBan_Model.ChiDaoDieuHanh;
using QLXayDungModule.ViewModel.KiemTraCongTrinh;
using QLXayDungModule.Model;

using QLXayDungModule.Popups.GPXD;
using QLXayDungModule.Popups.Options;
using QLXayDungModule.Popups.Thongtinthuadat;
using AppDashBoard.Api.DanhMuc;
using AppDashBoard.Api;
using AppDashBoard.Api.Xuly;
using AppDashBoard.Popup.Utils;
using AppDashBoard.Popup.Option;
using PanCardView.Processors;
using Xamarin.Essentials;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KiemTraCongTrinhView : ContentPage
    {
        public KiemTraCongTrinhView()
        {
            // Must run first because it creates the named XAML elements (thuadatview,
            // giayphepview, xulyview, _lstFile) that every later statement uses; before this call
            // those fields are null.
            InitializeComponent();

            // The factory lambda runs once for each item the layout shows, so every row gets its
            // own Grid, entries and converters; the row's BindingContext is its item, which is why
            // plain paths like "SoThua" resolve against it.
            BindableLayout.SetItemTemplate(this.thuadatview, new DataTemplate(() =>
            {
                // Three equal star columns share what is left after the fixed 35-unit button
                // column; on a 400-unit row, minus 5 units of padding on each side, the three
                // entries split about 355 units before column spacing.
                var section = new Grid
                {
                    Padding = new Thickness(5),
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("35")}
                    }
                };

                var entryS1 = new AppDashBoard.Extensions.EntryInsideFrame();
                entryS1.SetValue(Grid.ColumnProperty, 0);
                entryS1.SetBinding(AppDashBoard.Extensions.EntryInsideFrame.TextProperty, "SoThua");
                entryS1.SetValue(AppDashBoard.Extensions.EntryInsideFrame.PlaceholderProperty, "Số thửa");
                // The numeric keyboard only shapes on-screen input; the bound text is not checked
                // here.
                entryS1.SetValue(AppDashBoard.Extensions.EntryInsideFrame.KeyboardProperty, new KeyboardTypeConverter().ConvertFromInvariantString("Numeric"));

                var entryS2 = new AppDashBoard.Extensions.EntryInsideFrame();
                entryS2.SetValue(Grid.ColumnProperty, 1);
                entryS2.SetBinding(AppDashBoard.Extensions.EntryInsideFrame.TextProperty, "SoTo");
                entryS2.SetValue(AppDashBoard.Extensions.EntryInsideFrame.PlaceholderProperty, "Số tờ");
                entryS2.SetValue(AppDashBoard.Extensions.EntryInsideFrame.KeyboardProperty, new KeyboardTypeConverter().ConvertFromInvariantString("Numeric"));

                var entryS3 = new AppDashBoard.Extensions.EntryInsideFrame();
                entryS3.SetValue(Grid.ColumnProperty, 2);
                entryS3.SetBinding(AppDashBoard.Extensions.EntryInsideFrame.TextProperty, "DienTich");
                entryS3.SetValue(AppDashBoard.Extensions.EntryInsideFrame.PlaceholderProperty, "Diện tích");
                entryS3.SetValue(AppDashBoard.Extensions.EntryInsideFrame.KeyboardProperty, new KeyboardTypeConverter().ConvertFromInvariantString("Numeric"));

                // Colour and font family are read from the application resource dictionary each
                // time a row is built, so a missing key or a value of another type throws at that
                // point.
                var btnD = new ImageButton
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    Source = new FontImageSource
                    {
                        Glyph = "\uE14C",
                        Color = (Color)Application.Current.Resources["ColorRed"],
                        FontFamily = (string)Application.Current.Resources["MaterialIcons"],
                        Size = (double)new FontSizeConverter().ConvertFromInvariantString("25")
                    }
                };
                Grid.SetColumn(btnD, 3);
                // The row's own context is the item, so the command is looked up on thuadatview's
                // BindingContext instead; the "." parameter hands the whole row item to that
                // command, telling it which entry the tap came from.
                btnD.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.XoaThuaDatCommand", source: thuadatview));
                btnD.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));

                // Placement comes from the column values set above, so the adding order only
                // decides which child is drawn on top where they overlap.
                section.Children.Add(entryS1);
                section.Children.Add(entryS2);
                section.Children.Add(entryS3);
                section.Children.Add(btnD);

                return section;
            }));

            // The embedded giayphepview's header labels receive localized texts from AppResource2;
            // these assignments rely on InitializeComponent having created that view.
            giayphepview.ctlTieuDe.Text = AppResource2.lblttPA;
            giayphepview.lblTieuDe2.Text = AppResource2.lblttNguoiTao;
            giayphepview.lblTieuDe3.Text = AppResource2.lblttDonVi;
            giayphepview.lblTieuDe4.Text = AppResource2.lblttNgayTao;

            BindableLayout.SetItemTemplate(this.xulyview, new DataTemplate(() =>
            {
                // Two 45-unit button columns, three star columns for the entries and a 35-unit
                // delete column; the fixed columns take 125 units, so on a 400-unit row with 10
                // units of padding the entries split about 265 units before spacing.
                var section = new Grid
                {
                    Padding = new Thickness(5),
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("45")},
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("45")},
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("35")}
                    }
                };
                var btn1 = new ImageButton
                {
                    BackgroundColor = Color.Transparent,
                    Source = new FontImageSource
                    {
                        Glyph = "\uE5D2",
                        Color = (Color)Application.Current.Resources["ColorPrimary"],
                        FontFamily = (string)Application.Current.Resources["MaterialIcons"],
                        Size = (double)new FontSizeConverter().ConvertFromInvariantString("30")
                    }
                };
                Grid.SetColumn(btn1, 0);
                // Same pattern as the delete button in the first template: the command is resolved
                // on xulyview's BindingContext and receives the row item.
                btn1.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.ChonThuaDatCommand", source: xulyview));
                btn1.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));

                var btn2 = new ImageButton
                {
                    BackgroundColor = Color.Transparent,
                    Source = new FontImageSource
                    {
                        Glyph = "\uE14C",
                        Color = (Color)Application.Current.Resources["ColorRed"],
                        FontFamily = (string)Application.Current.Resources["MaterialIcons"],
                        Size = (double)new FontSizeConverter().ConvertFromInvariantString("30")
                    }
                };
                Grid.SetColumn(btn2, 1);
                // The second button targets a different command, XoaThuaDatLienQuanCommand, again
                // with the row item as its parameter.
                btn2.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.XoaThuaDatLienQuanCommand", source: xulyview));
                btn2.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));

                // Unlike the first template, these entries set the keyboard through the property
                // rather than a converter; the result is the same Numeric keyboard.
                var entryS2 = new AppDashBoard.Extensions.EntryInsideFrame { Keyboard = Keyboard.Numeric };
                Grid.SetColumn(entryS2, 2);
                entryS2.SetBinding(AppDashBoard.Extensions.EntryInsideFrame.TextProperty, "SoThua");
 
                var entryS3 = new AppDashBoard.Extensions.EntryInsideFrame { Keyboard = Keyboard.Numeric };
                Grid.SetColumn(entryS3, 3);
                entryS3.SetBinding(AppDashBoard.Extensions.EntryInsideFrame.TextProperty, "SoTo");
                entryS3.SetBinding(AppDashBoard.Extensions.EntryInsideFrame.PlaceholderProperty, "SoTo");

                var entryS4 = new AppDashBoard.Extensions.EntryInsideFrame { Keyboard = Keyboard.Numeric };
                Grid.SetColumn(entryS4, 4);
                entryS4.SetBinding(AppDashBoard.Extensions.EntryInsideFrame.TextProperty, "DienTich");

                var btnD = new ImageButton
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    Source = new FontImageSource
                    {
                        Glyph = "\uE14C",
                        Color = (Color)Application.Current.Resources["ColorRed"],
                        FontFamily = (string)Application.Current.Resources["MaterialIcons"],
                        Size = (double)new FontSizeConverter().ConvertFromInvariantString("25")
                    }
                };
                Grid.SetColumn(btnD, 5);
                // This button uses the same command name, XoaThuaDatCommand, as the first
                // template, but resolved on xulyview's context, so which object handles it depends
                // on what each list is bound to.
                btnD.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.XoaThuaDatCommand", source: xulyview));
                btnD.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));

                section.Children.Add(btn1);
                section.Children.Add(btn2);
                section.Children.Add(entryS2);
                section.Children.Add(entryS3);
                section.Children.Add(entryS4);
                section.Children.Add(btnD);

                return section;
            }));

            // Header text for the file list view, set after the templates like the other header
            // labels.
            _lstFile.ctlTieuDe.Text = AppResource2.lblttFile;
        }
    }
}
