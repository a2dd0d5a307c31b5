/*
 * Displays one ThongKePhanAnhHoSo_List record as a reusable card. Binding ItemHoSoSource triggers
 * a property-changed callback. That callback copies the record's fields into named child controls
 * and shows or hides the report and transfer sections by status ID. It also colours the status
 * frame from application resources. The chat and detail buttons become visible once a command is
 * bound to them, and the process button follows IsXuLy. Each button click executes its command
 * with the current item, while the report-file tap passes the report URL instead.
 */
using System;
using System.Windows.Input;
using AppDashBoard.Models.Main;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemListXuLyHoSoView : ContentView
    {
        /// <summary>
        /// Two-way bindable item; each assignment of a non-null value runs
        /// ItemHoSoSourcePropertyChanged, which rewrites the card's text, section visibility and
        /// status colour from that item.
        /// </summary>
        public static BindableProperty ItemHoSoSourceProperty = BindableProperty.Create(
                 "ItemHoSoSource", typeof(ThongKePhanAnhHoSo_List), typeof(ItemListXuLyHoSoView), default(ThongKePhanAnhHoSo_List), BindingMode.TwoWay, null,
                 ItemHoSoSourcePropertyChanged);

        /// <summary>
        /// Assigning a non-null command here reveals btnChat; the click handler then executes it
        /// with ItemHoSoSource as the parameter.
        /// </summary>
        public static readonly BindableProperty TappedChatProperty = BindableProperty.Create("TappedChat", typeof(ICommand), typeof(ItemListXuLyHoSoView), null, BindingMode.OneWay, propertyChanged: TappedChatPropertyChanged);
        public static readonly BindableProperty TappedChiTietProperty = BindableProperty.Create("TappedChiTiet", typeof(ICommand), typeof(ItemListXuLyHoSoView), null, BindingMode.OneWay, propertyChanged: TappedChiTietPropertyChanged);
        /// <summary>
        /// Unlike the chat and detail commands, this one has no change callback, because btnXuLy
        /// visibility is driven by IsXuLy instead.
        /// </summary>
        public static readonly BindableProperty TappedXuLyProperty = BindableProperty.Create("TappedXuLy", typeof(ICommand), typeof(ItemListXuLyHoSoView), null, BindingMode.OneWay);
        /// <summary>
        /// The default is false, so the callback does not fire until a different value is set, and
        /// btnXuLy keeps its initial visibility until then.
        /// </summary>
        public static readonly BindableProperty IsXuLyProperty = BindableProperty.Create("IsXuLy", typeof(bool),
                typeof(ItemListXuLyHoSoView), false, BindingMode.OneWay, propertyChanged: IsXuLyPropertyChanged);
        /// <summary>
        /// Executed with the URLBaoCaoSauXL string rather than the whole item, from
        /// lblBaoCaoSauXL_XemTepTin_Tapped.
        /// </summary>
        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create("XemTapTinTapped",
                 typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay);

        public bool IsXuLy
        {
            get { return (bool)GetValue(IsXuLyProperty); }
            set { SetValue(IsXuLyProperty, value); }
        }

        public ThongKePhanAnhHoSo_List ItemHoSoSource
        {
            get { return (ThongKePhanAnhHoSo_List)GetValue(ItemHoSoSourceProperty); }
            set { SetValue(ItemHoSoSourceProperty, value); }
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
        public ICommand XemTapTinTapped
        {
            get
            {
                return (ICommand)GetValue(XemTapTinTappedProperty);
            }
            set
            {
                SetValue(XemTapTinTappedProperty, value);
            }
        }

        public ItemListXuLyHoSoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null new value skips every step, so clearing the binding leaves the previous item's
        /// text and colours on screen.
        /// </summary>
        private static void ItemHoSoSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ItemListXuLyHoSoView)bindable;
            if (control != null && newValue != null)
            {
                var item = (ThongKePhanAnhHoSo_List)newValue;
                if (item != null)
                {
                    // The image source is replaced only when URL1 is non-empty; otherwise the
                    // control keeps whatever source it already had.
                    if (!string.IsNullOrEmpty(item.URL1))
                    {
                        control.imgURL.Source = ImagevsVideoConverter(item.URL1);
                    }
                    control.lblNoiDung.Text = $"Nội dung: {item.NoiDungPhanAnh}";
                    // The time renders as hours:minutes followed by day/month/year; a null or
                    // DateTime.MinValue timestamp gives an empty label instead of a placeholder
                    // date.
                    control.lblThoiGian.Text = (item.ThoiGianPhanAnh.HasValue && item.ThoiGianPhanAnh != DateTime.MinValue) ? item.ThoiGianPhanAnh?.ToString("HH:mm dd/MM/yyyy") : "";
                    control.lblTinhTrang.Text = item.TenTinhTrang;
                    control.spanLinhVuc.Text = item.TenLinhVuc;

                    // Status 15 shows the report section, filling in the reporter name and a fixed
                    // glyph character in lblfileBCSauXL; every other status hides that section.
                    if (Convert.ToInt32(item.TinhTrangID) == 15)
                    {
                        control.lblBaoCaoSauXL.Text = item.TenNguoiBaoCao;
                        control.lblfileBCSauXL.Text = "\uE226";
                        control.gridBaoCao.IsVisible = true;
                    }
                    else
                    {
                        control.gridBaoCao.IsVisible = false;
                    }

                    // The transfer section needs both status 7 and a non-empty NoiDungChuyen. For
                    // example, NguoiChuyen "A" with content "X" renders "A ( hh:mm dd/MM/yyyy ) -
                    // X".
                    if (Convert.ToInt32(item.TinhTrangID) == 7)
                    {
                        if (!string.IsNullOrEmpty(item.NoiDungChuyen))
                        {
                            string thoiGianChuyen = (item.ThoiGianChuyen.HasValue && item.ThoiGianChuyen != DateTime.MinValue) ? item.ThoiGianChuyen?.ToString("HH:mm dd/MM/yyyy") : "";
                            control.spanChuyen.Text = $"{item.NguoiChuyen} ( {thoiGianChuyen} ) - {item.NoiDungChuyen}";
                            control.gridChuyen.IsVisible = true;
                        }
                        else
                        {
                            control.gridChuyen.IsVisible = false;
                        }
                    }
                    else
                    {
                        control.gridChuyen.IsVisible = false;
                    }

                    // The colour choice is independent of the visibility checks above: 14 gives
                    // blue, 15 gives green, and anything else gives red.
                    control.frameTinhTrang.BackgroundColor = TinhTrangColor(item.TinhTrangID);

                }
            }
        }

        /// <summary>
        /// Colours are looked up by key in Application.Current.Resources at call time; a null ID
        /// and every ID other than 14 or 15 fall through to ColorRed.
        /// </summary>
        private static Color TinhTrangColor(long? tinhTrangID)
        {
            if (tinhTrangID != null)
            {
                if (tinhTrangID == 14)
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["ColorBlue"];
                }
                else if (tinhTrangID == 15)
                {
                    return (Color)Xamarin.Forms.Application.Current.Resources["ColorGreen"];
                }
            }
            return (Color)Xamarin.Forms.Application.Current.Resources["ColorRed"];
        }

        /// <summary>
        /// Any URL containing "mp4" anywhere, not only as an extension, is replaced by the fixed
        /// VideoClip.png image name; other URLs pass through unchanged as the image source.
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
        /// Visibility mirrors the bool in both directions, so setting IsXuLy back to false hides
        /// btnXuLy again.
        /// </summary>
        private static void IsXuLyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ItemListXuLyHoSoView)bindable;
            if (control != null && newValue != null)
            {
                var item = (bool)newValue;
                control.btnXuLy.IsVisible = item;
            }
        }

        /// <summary>
        /// This only ever shows the button; a later null command skips the block, so btnChiTiet
        /// stays visible.
        /// </summary>
        private static void TappedChiTietPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ItemListXuLyHoSoView)bindable;
            if (control != null && newValue != null)
            {
                control.btnChiTiet.IsVisible = true;
            }
        }

        /// <summary>
        /// Same rule as the detail button: btnChat appears on the first non-null command and is not
        /// hidden again here.
        /// </summary>
        private static void TappedChatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ItemListXuLyHoSoView)bindable;
            if (control != null && newValue != null)
            {
                control.btnChat.IsVisible = true;
            }
        }

        /// <summary>
        /// The click handlers skip unbound commands and pass the whole current item, so the bound
        /// command receives a ThongKePhanAnhHoSo_List. CanExecute is not consulted before Execute.
        /// </summary>
        private void btnChat_Clicked(object sender, EventArgs e)
        {
            if (TappedChat != null)
            {
                TappedChat.Execute(ItemHoSoSource);
            }
        }

        private void btnChiTiet_Clicked(object sender, EventArgs e)
        {
            if (TappedChiTiet != null)
            {
                TappedChiTiet.Execute(ItemHoSoSource);
            }
        }

        private void btnXuLy_Clicked(object sender, EventArgs e)
        {
            if (TappedXuLy != null)
            {
                TappedXuLy.Execute(ItemHoSoSource);
            }
        }

        /// <summary>
        /// URLBaoCaoSauXL is read from the current item before the checks; the command runs only
        /// when it is bound and the URL is non-empty.
        /// </summary>
        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
            string urlFile = ItemHoSoSource.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(urlFile))
            {
                XemTapTinTapped.Execute(urlFile);
            }
        }
    }
}
