/*
 * Builds the row template for the decision-handling list. Each row is a three-column grid: an
 * underlined label that shows the decision number and its suffix, followed by two icon buttons.
 * Tapping the label goes to XuLyQD_Tapped. The two buttons run SuaXuLyQDCommand and
 * XoaXuLyQDCommand from the page's BindingContext. All three hand over the row's own data item.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    public partial class LapQuyetDinhView : ContentPage
    {
        /// <summary>Row template of the decision-handling rows (XuLyLapQuyetDinhs).</summary>
        private DataTemplate CreateXuLyQDItemTemplate()
        {
            // The factory lambda runs for every row the list creates, so each row gets its own
            // controls, bindings and Tapped subscription.
            return new DataTemplate(() =>
            {
                Grid contentViewAnhBaoCao = new Grid() { RowSpacing = 0, StyleId = "item" };
                // The row's ID is passed through the converter to get the background color.
                contentViewAnhBaoCao.SetBinding(Grid.BackgroundColorProperty, new Binding("ID", converter: new Utils.BackgroundColorByIndexConverter()));
                // The star column takes whatever width the two fixed 35-unit icon columns leave: a
                // 300-wide row gives the label 230.
                contentViewAnhBaoCao.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                contentViewAnhBaoCao.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("35") });
                contentViewAnhBaoCao.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("35") });
                contentViewAnhBaoCao.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

                // The label text is built from four spans. SoQuyetDinh 12 with SufixSoQuyetDinh
                // "ABC" shows as "Số QĐ: 12/ABC".
                Label lblTenAnh = new Label { TextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Underline") };
                Grid.SetColumn(lblTenAnh, 0);
                lblTenAnh.FormattedText = new FormattedString();
                lblTenAnh.FormattedText.Spans.Add(new Span { Text = "Số QĐ: " });
                var spanSoQuyetDinh = new Span();
                spanSoQuyetDinh.SetBinding(Span.TextProperty, new Binding("SoQuyetDinh"));
                lblTenAnh.FormattedText.Spans.Add(spanSoQuyetDinh);
                lblTenAnh.FormattedText.Spans.Add(new Span { Text = "/" });
                var spanSufixSoQuyetDinh = new Span();
                spanSufixSoQuyetDinh.SetBinding(Span.TextProperty, new Binding("SufixSoQuyetDinh"));
                lblTenAnh.FormattedText.Spans.Add(spanSufixSoQuyetDinh);
                var tap_lblTenAnh = new TapGestureRecognizer();
                // Binding "." makes the row item the recognizer's CommandParameter, so
                // XuLyQD_Tapped can read it from the tap event's Parameter.
                tap_lblTenAnh.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tap_lblTenAnh.Tapped += XuLyQD_Tapped;

                lblTenAnh.GestureRecognizers.Add(tap_lblTenAnh);
                contentViewAnhBaoCao.Children.Add(lblTenAnh);


                // The casts require the "ColorRed" and "MaterialIcons" resources to hold a Color
                // and an OnPlatform<string>.
                ImageButton ibtnSuaTenAnhBaoCao = new ImageButton { Source = new FontImageSource { Glyph = "\uE150", Color = (Color)Application.Current.Resources["ColorRed"], FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialIcons"], Size = 16 }, BackgroundColor = Color.Transparent };
                Grid.SetColumn(ibtnSuaTenAnhBaoCao, 1);
                // The source is the page, so the command is looked up on the page's view model
                // rather than on the row item, which is only the parameter.
                ibtnSuaTenAnhBaoCao.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.SuaXuLyQDCommand", source: this));
                ibtnSuaTenAnhBaoCao.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                contentViewAnhBaoCao.Children.Add(ibtnSuaTenAnhBaoCao);

                ImageButton ibtnXoaTenAnhBaoCao = new ImageButton { Source = new FontImageSource { Glyph = "\uE14C", Color = (Color)Application.Current.Resources["ColorRed"], FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialIcons"], Size = 20 }, BackgroundColor = Color.Transparent };
                Grid.SetColumn(ibtnXoaTenAnhBaoCao, 2);
                ibtnXoaTenAnhBaoCao.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.XoaXuLyQDCommand", source: this));
                ibtnXoaTenAnhBaoCao.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                contentViewAnhBaoCao.Children.Add(ibtnXoaTenAnhBaoCao);


                // The grid is the root view of each generated row.
                return contentViewAnhBaoCao;
            });
        }
    }
}
