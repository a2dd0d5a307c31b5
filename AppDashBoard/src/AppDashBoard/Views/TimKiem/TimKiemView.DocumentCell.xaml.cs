/*
 * Builds, in code, the list cell for one search result: an eleven-row grid of bound text labels,
 * an attached-file list and a status bar with two icon buttons, all wrapped in a styled frame.
 * CreateVanBanCell drives the build, calling CreateInfoLabel for each text row, AttachCopyCommand
 * to route a row's taps to the list's ClickOpenModalCopy command, and CreateIconButton for the
 * chat and detail buttons. Labels and the file list bind to the item in the cell, while every
 * command binds through the listVanBan field. All styles, colors and the icon font come through
 * GetResource.
 */
namespace AppDashBoard.Views.TimKiem {
    using AppDashBoard.Converters;
    using AppDashBoard.Effects;
    using Xamarin.Forms;

    public partial class TimKiemView : ContentPage {

        /// <summary>
        /// Rows 0–9 hold the nine info labels and the file list; row 10 is the fixed-height status
        /// bar. Row indexes passed below must match this layout.
        /// </summary>
        private ViewCell CreateVanBanCell() {
            var grid = new Grid { RowSpacing = 2 };
            // Auto height lets each of the first ten rows size to its own content.
            for (int row = 0; row < 10; row++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

            // The first five labels have a 5-unit top margin; the later ones use only a 10-unit
            // horizontal margin.
            var soPhatHanhDayDu = CreateInfoLabel(0, new Thickness(10, 5, 10, 0), "SoPhatHanhDayDu", "Số phát hành đầy đủ: {0}", "LabelBold");
            soPhatHanhDayDu.TextColor = GetResource<Color>("ColorBlue");
            // Passing true binds the copy command and also adds the TappedAndLongTappedEffect
            // instance that carries those bindings.
            AttachCopyCommand(soPhatHanhDayDu, "SoPhatHanhDayDu", true);
            grid.Children.Add(soPhatHanhDayDu);

            var soKyHieuGoc = CreateInfoLabel(1, new Thickness(10, 5, 10, 0), "SoKyHieuGoc", "Số ký hiệu gốc: {0}", "LabelBold");
            soKyHieuGoc.TextColor = GetResource<Color>("ColorBlue");
            AttachCopyCommand(soKyHieuGoc, "SoKyHieuGoc", true);
            grid.Children.Add(soKyHieuGoc);

            var soPhatHanh = CreateInfoLabel(2, new Thickness(10, 5, 10, 0), "SoPhatHanh", "Số phát hành: {0}", "LabelBold");
            soPhatHanh.TextColor = GetResource<Color>("ColorBlue");
            AttachCopyCommand(soPhatHanh, "SoPhatHanh", true);
            grid.Children.Add(soPhatHanh);

            var soDenDayDu = CreateInfoLabel(3, new Thickness(10, 5, 10, 0), "SoDenDayDu", "Số văn bản: {0}", "LabelBold");
            soDenDayDu.TextColor = GetResource<Color>("ColorBlue");
            AttachCopyCommand(soDenDayDu, "SoDenDayDu", true);
            grid.Children.Add(soDenDayDu);

            var noiDungTrichYeu = CreateInfoLabel(4, new Thickness(10, 5, 10, 0), "NoiDungTrichYeu", "Nội dung trích yếu: {0}", "LabelNormal");
            AttachCopyCommand(noiDungTrichYeu, "NoiDungTrichYeu", true);
            grid.Children.Add(noiDungTrichYeu);

            var butPhe = CreateInfoLabel(5, new Thickness(10, 0), "ButPhe", "Bút phê: {0}", "LabelNormal");
            AttachCopyCommand(butPhe, "ButPhe", true);
            grid.Children.Add(butPhe);

            // This date row gets no copy command.
            var ngayVanBan = CreateInfoLabel(6, new Thickness(10, 0), "NgayVanBan", "Ngày văn bản: {0}", "LabelNormal");
            grid.Children.Add(ngayVanBan);

            var tenLoaiVanBan = CreateInfoLabel(7, new Thickness(10, 0), "TenLoaiVanBan", "Loại văn bản: {0}", "LabelNormal");
            // False binds the command and parameter properties but adds no effect instance to this
            // label.
            AttachCopyCommand(tenLoaiVanBan, "TenLoaiVanBan", false);
            grid.Children.Add(tenLoaiVanBan);

            var noiPhatHanh = CreateInfoLabel(8, new Thickness(10, 0), "NoiPhatHanh", "Nơi phát hành: {0}", "LabelNormal");
            AttachCopyCommand(noiPhatHanh, "NoiPhatHanh", false);
            grid.Children.Add(noiPhatHanh);

            var fileList = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(238, 238, 238)
            };
            // Each entry of the item's Lst_FileDinhKem becomes one child built by
            // CreateFileDinhKemCell.
            fileList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Lst_FileDinhKem"));
            Grid.SetRow(fileList, 9);
            // Visibility follows the item's IsShow value, so the file list can be hidden while its
            // items stay bound.
            fileList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShow"));
            BindableLayout.SetItemTemplate(fileList, new DataTemplate(CreateFileDinhKemCell));
            grid.Children.Add(fileList);

            // Column 0 takes all remaining width for the status text; columns 1 and 2 are 45 wide,
            // matching the 45-high row, so each button cell is square.
            var statusGrid = new Grid { RowSpacing = 0 };
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });

            var statusLabel = new Label {
                TextColor = Color.White,
                Style = GetResource<Style>("LabelBold"),
                Margin = new Thickness(10, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            statusLabel.SetBinding(Label.TextProperty, new Binding("TenTinhTrang"));
            statusGrid.Children.Add(statusLabel);

            // The text is a glyph code point drawn with the IonIcons font that CreateIconButton
            // sets.
            var chatButton = CreateIconButton(1, "\uF2B6", "BindingContext.GoChat");
            chatButton.VerticalOptions = LayoutOptions.FillAndExpand;
            statusGrid.Children.Add(chatButton);

            var detailButton = CreateIconButton(2, "\uF378", "BindingContext.GoChiTiet");
            statusGrid.Children.Add(detailButton);

            // Zero padding and corner radius let the status bar fill row 10 to the frame's edges.
            var statusFrame = new Frame {
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromRgb(129, 199, 132),
                Content = statusGrid
            };
            Grid.SetRow(statusFrame, 10);
            grid.Children.Add(statusFrame);

            var frame = new Frame {
                Style = GetResource<Style>("BoxStyle"),
                Content = grid
            };
            return new ViewCell { View = frame };
        }

        /// <summary>
        /// Both bindings use the same path: visibility goes through CheckNullConverter, and text
        /// goes through the format string, so path "SoPhatHanh" with value "12" and format "Số phát
        /// hành: {0}" shows "Số phát hành: 12".
        /// </summary>
        private Label CreateInfoLabel(int row, Thickness margin, string path, string format, string styleKey) {
            var label = new Label {
                Margin = margin,
                Style = GetResource<Style>(styleKey)
            };
            Grid.SetRow(label, row);
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: new CheckNullConverter()));
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
            return label;
        }

        private void AttachCopyCommand(Label label, string path, bool addEffect) {
            // With listVanBan as source, the path resolves against the list's own BindingContext
            // rather than the row item, so one page-level command serves every cell.
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listVanBan));
            // The parameter is the row item's value at the same path, which is the text passed to
            // the copy command.
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding(path));
            if (addEffect)
                label.Effects.Add(new TappedAndLongTappedEffect());
        }

        /// <summary>
        /// The command comes from listVanBan's BindingContext, as in AttachCopyCommand, while the
        /// parameter "." hands over the whole row item, not one field.
        /// </summary>
        private Button CreateIconButton(int column, string icon, string commandPath) {
            var button = new Button {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                Text = icon,
                FontFamily = GetResource<string>("IonIcons"),
                FontSize = 24,
                TextColor = Color.FromRgb(117, 117, 117),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromRgb(224, 224, 224)
            };
            Grid.SetColumn(button, column);
            button.SetBinding(Button.CommandProperty, new Binding(commandPath, source: listVanBan));
            button.SetBinding(Button.CommandParameterProperty, new Binding("."));
            return button;
        }

        /// <summary>
        /// If the key is found in neither dictionary, default(T) is returned, so a missing Style
        /// leaves the element's Style null.
        /// </summary>
        private T GetResource<T>(string key) {
            object value;
            // Page resources win over application resources with the same key; an OnPlatform value
            // gives this platform's value, and a value of another type throws InvalidCastException here.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value is OnPlatform<T> p ? p : (T)value;
            // Application.Current and its Resources are checked for null before the lookup.
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value is OnPlatform<T> q ? q : (T)value;
            return default(T);
        }
    }
}
