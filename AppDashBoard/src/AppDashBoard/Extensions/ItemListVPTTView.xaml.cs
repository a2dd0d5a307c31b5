/*
 * Displays one violation-lookup record (ListTraCuuViPham) as a list card and forwards user taps to
 * commands supplied by the host. Bindable properties hold the record, two visibility flags and
 * four commands. Static change callbacks push the record's fields into named XAML elements and
 * show or hide its sections. Tap handlers pass either the whole record or a file path taken from
 * it to the matching command. IsNoiDungPhanAnh is read while the record is rendered, so it must be
 * set before ItemVPTTSource for the content block to appear.
 */
using AppDashBoard.Models;
using FFImageLoading.Forms;
using Syncfusion.SfProgressBar.XForms;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemListVPTTView : ContentView
    {
        public ItemListVPTTView()
        {
            // InitializeComponent creates the named XAML elements (lblViTri, btnXuLy, gridChuyen
            // and the rest) that the change callbacks below write to.
            InitializeComponent();
        }

        public bool IsXuLy
        {
            get { return (bool)GetValue(IsXuLyProperty); }
            set { SetValue(IsXuLyProperty, value); }
        }

        /// <summary>
        /// Mirrors a new bool value onto the visibility of lblNoiDungPA. A null value leaves the
        /// label as it was.
        /// </summary>
        private static void IsNoiDungPhanAnhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ItemListVPTTView;
            if (control != null)
            {
                if (newValue != null)
                {
                    var content = (bool)newValue;

                    control.lblNoiDungPA.IsVisible = content;
                }
            }
        }

        /// <summary>
        /// Also read by ItemVPTTSourcePropertyChanged: the report-content block is built only when
        /// this is true at the moment the record is applied.
        /// </summary>
        public bool IsNoiDungPhanAnh
        {
            get { return (bool)GetValue(IsNoiDungPhanAnhProperty); }
            set { SetValue(IsNoiDungPhanAnhProperty, value); }
        }

        /// <summary>
        /// The record shown by this card. It is also the parameter passed to the chat, detail and
        /// processing commands, and the source of the file paths used by the file-view taps.
        /// </summary>
        public ListTraCuuViPham ItemVPTTSource
        {
            get { return (ListTraCuuViPham)GetValue(ItemVPTTSourceProperty); }
            set { SetValue(ItemVPTTSourceProperty, value); }
        }

        public ICommand TappedChat
        {
            get { return (ICommand)GetValue(TappedChatProperty); }
            set { SetValue(TappedChatProperty, value); }
        }

        public ICommand TappedChiTiet
        {
            get { return (ICommand)GetValue(TappedChiTietProperty); }
            set { SetValue(TappedChiTietProperty, value); }
        }

        public ICommand TappedXuLy
        {
            get { return (ICommand)GetValue(TappedXuLyProperty); }
            set { SetValue(TappedXuLyProperty, value); }
        }

        /// <summary>
        /// Receives a file path string (FileBB, FileQD or URLBaoCaoSauXL), not the record, unlike
        /// the other three commands.
        /// </summary>
        public ICommand XemTapTinTapped
        {
            get { return (ICommand)GetValue(XemTapTinTappedProperty); }
            set { SetValue(XemTapTinTappedProperty, value); }
        }

        /// <summary>
        /// Mirrors a new bool value onto the visibility of btnXuLy. A null value changes nothing.
        /// </summary>
        private static void IsXuLyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ItemListVPTTView control)
            {
                if (newValue != null)
                {
                    bool isContent = (bool)newValue;
                    control.btnXuLy.IsVisible = isContent;
                }
            }
        }

        /// <summary>
        /// Renders a record into the card. A null value, or one that is not a ListTraCuuViPham, is
        /// ignored and the previous content stays in place. Each optional section is shown only
        /// when its text field is non-empty and is hidden otherwise, so a card reused for another
        /// record does not keep stale sections visible.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ItemListVPTTView control)
            {
                if (newValue != null)
                {
                    if (newValue is ListTraCuuViPham content)
                    {
                        control.imgURL.Source = ImagevsVideoConverter(content.URL1);
                        control.lblViTri.Text = content.ViTri;
                        control.lblTenLoaiVP.Text = content.TenLoaiViPham;
                        // A null or DateTime.MinValue time counts as missing and shows as an empty
                        // string. Otherwise the format gives hour:minute followed by
                        // day/month/year.
                        control.lblThoiGian.Text = content.ThoiGianPhanAnh == null || content.ThoiGianPhanAnh == DateTime.MinValue ? "" : content.ThoiGianPhanAnh.Value.ToString("HH:mm dd/MM/yyyy");
                        control.lblTinhTrang.Text = content.TenTinhTrang;
                        control.frameTinhTrang.BackgroundColor = TinhTrangColor(content.TinhTrangID);

                        if (!string.IsNullOrEmpty(content.SoBB))
                        {
                            string BB = content.NgayLapBB == null || content.NgayLapBB == DateTime.MinValue ? "" : "( " + content.NgayLapBB.Value.ToString("HH:mm dd/MM/yyyy") + " )";
                            control.lblSoBB.Text = "Số biên bản: " + content.SoBB + " " + BB;
                            // Sets the file label to the single character for code point 0xE226.
                            // The same character is used for the decision and report file labels.
                            control.lblfileBB.Text = char.ConvertFromUtf32(0xE226);
                            control.lblSoBB.IsVisible = true;
                            control.lblfileBB.IsVisible = true;
                        }
                        else
                        {
                            control.lblSoBB.IsVisible = false;
                            control.lblfileBB.IsVisible = false;
                        }

                        if (!string.IsNullOrEmpty(content.SoQD))
                        {
                            // The decision date is formatted without the time part, unlike the
                            // record date above.
                            string QD = content.NgayLapQD == null || content.NgayLapQD == DateTime.MinValue ? "" : "( " + content.NgayLapQD.Value.ToString("dd/MM/yyyy") + " )";
                            control.lblSoQD.Text = "Số quyết định: " + content.SoQD + " " + QD;
                            control.lblfileQD.Text = char.ConvertFromUtf32(0xE226);
                            control.lblSoQD.IsVisible = true;
                            control.lblfileQD.IsVisible = true;
                        }
                        else
                        {
                            control.lblSoQD.IsVisible = false;
                            control.lblfileQD.IsVisible = false;
                        }

                        if (!string.IsNullOrEmpty(content.NoiDungBaoCaoSauXL))
                        {
                            control.lblBaoCaoSauXL.Text = content.TenNguoiBaoCao + " - " + content.NoiDungBaoCaoSauXL;
                            control.lblfileBCSauXL.Text = char.ConvertFromUtf32(0xE226);
                            control.lblBaoCaoSauXL.IsVisible = true;
                            control.lblfileBCSauXL.IsVisible = true;
                        }
                        else
                        {
                            control.lblBaoCaoSauXL.IsVisible = false;
                            control.lblfileBCSauXL.IsVisible = false;
                        }

                        //Noi dung phan anh
                        if (!string.IsNullOrEmpty(content.NoiDungPhanAnh) && control.IsNoiDungPhanAnh)
                        {
                            var formattedString = new FormattedString();
                            // Reads SizeNormal from the application resources and casts it to
                            // double. A missing key or a value of another type throws here.
                            formattedString.Spans.Add(new Span { Text = "Nội dung phản ánh: ", FontAttributes = FontAttributes.Bold, FontSize = (double)App.Current.Resources["SizeNormal"] });
                            formattedString.Spans.Add(new Span { Text = content.NoiDungPhanAnh });
                            control.lblNoiDungPA.FormattedText = formattedString;
                            control.stlNoiDungPA.IsVisible = true;
                            control.lblNoiDungPA.IsVisible = true;
                        }
                        else
                        {
                            control.lblNoiDungPA.IsVisible = false;
                        }

                        if (!string.IsNullOrEmpty(content.NoiDungChuyen))
                        {
                            // Builds "person ( time ) - content". When the time is missing, the
                            // parentheses remain with nothing between them.
                            control.spanChuyen.Text = content.NguoiChuyen + " ( " + (content.ThoiGianChuyen == null || content.ThoiGianChuyen == DateTime.MinValue ? "" : content.ThoiGianChuyen.Value.ToString("HH:mm dd/MM/yyyy")) + " ) - " + content.NoiDungChuyen;
                            control.gridChuyen.IsVisible = true;
                        }
                        else
                        {
                            control.gridChuyen.IsVisible = false;
                        }

                        if (!string.IsNullOrEmpty(content.NoiDungPhanHoi))
                        {
                            control.spanPhanHoi.Text = content.NguoiPhanHoi + " ( " + (content.ThoiGianPhanHoi == null || content.ThoiGianPhanHoi == DateTime.MinValue ? "" : content.ThoiGianPhanHoi.Value.ToString("HH:mm dd/MM/yyyy")) + " ) - " + content.NoiDungPhanHoi;
                            control.gridPhanHoi.IsVisible = true;
                        }
                        else
                        {
                            control.gridPhanHoi.IsVisible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows btnChat once a non-null command is assigned. Setting the command back to null does
        /// not hide the button again.
        /// </summary>
        private static void TappedChatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ItemListVPTTView;
            if (control != null)
            {
                if (newValue != null)
                {
                    control.btnChat.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Maps a status id to a resource color. 1, 6, 7 and 12 give ColorBlue; 2 and 9 give
        /// ColorOrange; 3, 4, 5 and 10 give ColorGreen. Any other value, including null, gives
        /// ColorRed. For example, 9 gives orange and 8 gives red.
        /// </summary>
        private static Color TinhTrangColor(long? tinhTrangID) => tinhTrangID switch
        {
            1 => (Color)App.Current.Resources["ColorBlue"],
            6 => (Color)App.Current.Resources["ColorBlue"],
            7 => (Color)App.Current.Resources["ColorBlue"],
            12 => (Color)App.Current.Resources["ColorBlue"],
            2 => (Color)App.Current.Resources["ColorOrange"],
            9 => (Color)App.Current.Resources["ColorOrange"],
            3 => (Color)App.Current.Resources["ColorGreen"],
            4 => (Color)App.Current.Resources["ColorGreen"],
            5 => (Color)App.Current.Resources["ColorGreen"],
            10 => (Color)App.Current.Resources["ColorGreen"],
            _ => (Color)App.Current.Resources["ColorRed"]
        };

        /// <summary>
        /// Returns the placeholder image name when the url contains "mp4" anywhere; for "clip.mp4",
        /// LastIndexOf gives 5, so the placeholder is returned. Otherwise the url itself is used as
        /// the image source. For a null url the null-conditional call yields null, which is not
        /// equal to -1, so the placeholder is returned as well.
        /// </summary>
        private static string ImagevsVideoConverter(string url)
        {
            if (url?.LastIndexOf("mp4") != -1)
            {
                return "VideoClip.png";
            }
            return url;
        }

        /// <summary>
        /// Each of the three button handlers passes the whole record to its own command. It does
        /// nothing when no command is set, and CanExecute is not consulted.
        /// </summary>
        private void btnChat_Clicked(object sender, EventArgs e)
        {
            if (TappedChat != null)
            {
                TappedChat.Execute(this.ItemVPTTSource);
            }
        }

        private void btnChiTiet_Clicked(object sender, EventArgs e)
        {
            if (TappedChiTiet != null)
            {
                TappedChiTiet.Execute(this.ItemVPTTSource);
            }
        }

        private void btnXuLy_Clicked(object sender, EventArgs e)
        {
            if (TappedXuLy != null)
            {
                TappedXuLy.Execute(this.ItemVPTTSource);
            }
        }

        /// <summary>
        /// Passes FileBB to XemTapTinTapped only when a command is set and the path is non-empty.
        /// The two handlers below do the same with FileQD and URLBaoCaoSauXL.
        /// </summary>
        private void lblSoBB_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var folderPath = ItemVPTTSource.FileBB;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(folderPath))
            {
                XemTapTinTapped?.Execute(folderPath);
            }
        }

        private void lblSoQD_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var folderPath = ItemVPTTSource.FileQD;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(folderPath))
            {
                XemTapTinTapped?.Execute(folderPath);
            }
        }

        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var folderPath = ItemVPTTSource.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(folderPath))
            {
                XemTapTinTapped?.Execute(folderPath);
            }
        }
    }
}
