/*
 * Builds the view used for each row of a list by binding three item properties into a single-row
 * grid. The stt text sits in the left column, the textIcon glyph sits inside a small bordered
 * frame in the middle, and the chuThich text sits in the wide right column. The icon font comes
 * from the MaterialIcons resource.
 */
using Syncfusion.XForms.ProgressBar;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.Views.LichCongTac.DuyetLich
{
    public partial class DanhSachSachDuyetLichView : ContentPage
    {

        /// <summary>
        /// Each read of this property creates a new DataTemplate, and the template calls
        /// CreateDuyetLichItemView once per rendered item, so no two rows share controls.
        /// </summary>
        private DataTemplate DuyetLichItemTemplate => new DataTemplate(CreateDuyetLichItemView);

        private View CreateDuyetLichItemView()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Star widths split the row 1:1:3; a 500-unit-wide row gives 100, 100 and 300 units.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var sttLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            sttLabel.SetBinding(Label.TextProperty, "stt");
            Grid.SetColumn(sttLabel, 0);
            grid.Children.Add(sttLabel);

            var iconFrame = new Frame
            {
                CornerRadius = 6f,
                HasShadow = false,
                Padding = new Thickness(0d),
                BorderColor = Color.Black,
                HeightRequest = 30d,
                WidthRequest = 40d,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Only the frame gets a column; the icon label is its content, so it needs none.
            Grid.SetColumn(iconFrame, 1);

            var iconLabel = new Label
            {
                FontSize = 25d,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            iconLabel.SetBinding(Label.TextProperty, "textIcon");

            object fontFamily;
            // Page resources are checked first, and application resources only if the page has no
            // entry and an application exists. If neither has the key, fontFamily stays null and
            // the label keeps the default font.
            if (!Resources.TryGetValue("MaterialIcons", out fontFamily) && Application.Current != null)
                Application.Current.Resources.TryGetValue("MaterialIcons", out fontFamily);
            iconLabel.FontFamily = fontFamily as string;

            iconFrame.Content = iconLabel;
            grid.Children.Add(iconFrame);

            var chuThichLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            chuThichLabel.SetBinding(Label.TextProperty, "chuThich");
            Grid.SetColumn(chuThichLabel, 2);
            grid.Children.Add(chuThichLabel);

            return grid;
        }
    }
}
