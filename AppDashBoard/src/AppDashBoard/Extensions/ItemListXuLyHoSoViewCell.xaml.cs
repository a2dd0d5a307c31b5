/*
 * Fills one list row from a ThongKePhanAnhHoSo_List record. Whenever a record is bound to
 * ItemHoSoSource, a static change callback copies its fields into named XAML views, picks a status
 * colour and shows or hides the report and transfer sections by TinhTrangID. Command properties
 * bound from the list run from button click handlers, and each one receives the bound record. The
 * file-view tap passes the record's URLBaoCaoSauXL path instead. IsXuLy and the chat and detail
 * commands set button visibility through their own change callbacks, separately from the record
 * callback.
 */
using AppDashBoard.Models.Main;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemListXuLyHoSoViewCell : ViewCell
    {
        #region Bindable Properties
        /// <summary>
        /// Two-way with a null default. The change callback below does all the rendering, so the
        /// cell shows nothing from the model until a non-null record is assigned.
        /// </summary>
        public static BindableProperty ItemHoSoSourceProperty = BindableProperty.Create(nameof(ItemHoSoSource), typeof(ThongKePhanAnhHoSo_List), typeof(ItemListXuLyHoSoViewCell), null, Xamarin.Forms.BindingMode.TwoWay, propertyChanged: ItemHoSoSourcePropertyChanged);

        /// <summary>
        /// Assigning a non-null command makes btnChat visible through TappedChatPropertyChanged.
        /// Assigning null leaves the button as it was.
        /// </summary>
        public static readonly BindableProperty TappedChatProperty = BindableProperty.Create(nameof(TappedChat), typeof(ICommand), typeof(ItemListXuLyHoSoViewCell), null, Xamarin.Forms.BindingMode.OneWay, null, TappedChatPropertyChanged);
        public static readonly BindableProperty TappedChiTietProperty = BindableProperty.Create(nameof(TappedChiTiet), typeof(ICommand), typeof(ItemListXuLyHoSoViewCell), null, Xamarin.Forms.BindingMode.OneWay, null, TappedChiTietPropertyChanged);
        /// <summary>
        /// Has no change callback. btnXuLy visibility comes from IsXuLy, not from whether this
        /// command is set.
        /// </summary>
        public static readonly BindableProperty TappedXuLyProperty = BindableProperty.Create(nameof(TappedXuLy), typeof(ICommand), typeof(ItemListXuLyHoSoViewCell), null, Xamarin.Forms.BindingMode.OneWay, null);

        /// <summary>
        /// Defaults to false, and its callback copies the value straight to btnXuLy.IsVisible.
        /// </summary>
        public static readonly BindableProperty IsXuLyProperty = BindableProperty.Create(nameof(IsXuLy), typeof(bool), typeof(ItemListXuLyHoSoViewCell), false, Xamarin.Forms.BindingMode.OneWay, null, IsXuLyPropertyChanged);
        /// <summary>
        /// Receives the report file path, not the record, when the report file label is tapped.
        /// </summary>
        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(ItemListVPTTViewCell), null, Xamarin.Forms.BindingMode.OneWay, null);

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
            get { return (ICommand)GetValue(XemTapTinTappedProperty); }
            set { SetValue(XemTapTinTappedProperty, value); }
        }

        #endregion
        /// <summary>
        /// InitializeComponent creates the named views that the static callbacks write to, so it
        /// has to run before any bindable property is assigned.
        /// </summary>
        public ItemListXuLyHoSoViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null new value returns early without clearing anything, so the views keep whatever the
        /// previous record wrote into them.
        /// </summary>
        private static void ItemHoSoSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var element = (ItemListXuLyHoSoViewCell)bindable;
            if (element != null)
            {
                if (newValue != null)
                {
                    var _itemHoSo = (ThongKePhanAnhHoSo_List)newValue;
                    if (_itemHoSo != null)
                    {
                        if (!string.IsNullOrEmpty(_itemHoSo.URL1))
                        {
                            // The image is set from URL1 when it has text, and cleared for an
                            // item without one.
                            element.imgURL.Source = ImagevsVideoConverter(_itemHoSo.URL1);
                        }
                        else
                        {
                            element.imgURL.Source = null;
                        }
                        element.lblNoiDung.Text = "Nội dung: " + _itemHoSo.NoiDungPhanAnh;
                        // A null time and DateTime.MinValue both count as missing and give an
                        // empty label. Any other time is formatted as hour:minute, then
                        // day/month/year.
                        element.lblThoiGian.Text = _itemHoSo.ThoiGianPhanAnh == null || _itemHoSo.ThoiGianPhanAnh == DateTime.MinValue ? "" : _itemHoSo.ThoiGianPhanAnh.Value.ToString("HH:mm dd/MM/yyyy");
                        element.lblTinhTrang.Text = _itemHoSo.TenTinhTrang;
                        element.spanLinhVuc.Text = _itemHoSo.TenLinhVuc;

                        // Status 15 shows the report section with the reporter's name and a
                        // one-character icon label. Every other status hides it.
                        if (_itemHoSo.TinhTrangID == 15)
                        {
                            element.lblBaoCaoSauXL.Text = _itemHoSo.TenNguoiBaoCao;
                            element.lblfileBCSauXL.Text = '\uE226'.ToString();
                            element.gridBaoCao.IsVisible = true;
                        }
                        else
                        {
                            element.gridBaoCao.IsVisible = false;
                        }
                        // The transfer section appears only for status 7 with a non-empty
                        // NoiDungChuyen. For example, NguoiChuyen "A", no transfer time and
                        // NoiDungChuyen "note" give "A (  ) - note".
                        if (_itemHoSo.TinhTrangID == 7)
                        {
                            //Chuyen
                            if (!string.IsNullOrEmpty(_itemHoSo.NoiDungChuyen))
                            {
                                string _strThoiGianChuyen = _itemHoSo.ThoiGianChuyen == null || _itemHoSo.ThoiGianChuyen == DateTime.MinValue ? "" : _itemHoSo.ThoiGianChuyen.Value.ToString("HH:mm dd/MM/yyyy");
                                element.spanChuyen.Text = _itemHoSo.NguoiChuyen + " ( " + _strThoiGianChuyen + " ) - " + _itemHoSo.NoiDungChuyen;
                                element.gridChuyen.IsVisible = true;
                            }
                            else
                            {
                                element.gridChuyen.IsVisible = false;
                            }
                        }
                        else
                        {
                            element.gridChuyen.IsVisible = false;
                        }

                        // The colour is set for every non-null record, after the section
                        // visibility, so it follows the same TinhTrangID.
                        element.frameTinhTrang.BackgroundColor = TinhTrangColor(_itemHoSo?.TinhTrangID);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up application-level resources by key: 14 maps to ColorBlue, 15 to ColorGreen, and
        /// null or any other id to ColorRed. The lookup and cast throw if a key is absent or does
        /// not hold a Color.
        /// </summary>
        private static Color TinhTrangColor(long? tinhTrangID)
        {
            if (tinhTrangID.HasValue)
            {
                if (tinhTrangID == 14)
                {
                    return (Color)Application.Current.Resources["ColorBlue"];
                }
                else if (tinhTrangID == 15) // Đã xử lý
                {
                    return (Color)Application.Current.Resources["ColorGreen"];
                }
            }
            return (Color)Application.Current.Resources["ColorRed"];
        }
        /// <summary>
        /// Any occurrence of "mp4", not only a trailing extension, swaps in the bundled
        /// VideoClip.png placeholder. For example, "a/clip.mp4" gives index 7, so the placeholder
        /// is returned. "a/photo.jpg" gives -1, so the URL itself becomes the image source.
        /// </summary>
        private static string ImagevsVideoConverter(string url)
        {
            var _endWith = url?.LastIndexOf("mp4");
            if (_endWith != -1)
            {
                return "VideoClip.png";
            }
            else
            {
                return url;
            }

        }

        /// <summary>
        /// Each assignment of IsXuLy overwrites btnXuLy visibility, so the last value bound wins.
        /// </summary>
        private static void IsXuLyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var element = (ItemListXuLyHoSoViewCell)bindable;
            if (element != null)
            {
                if (newValue != null)
                {
                    bool _isXuLy = (bool)newValue;
                    element.btnXuLy.IsVisible = _isXuLy;
                }
            }
        }

        /// <summary>
        /// Works like TappedChatPropertyChanged, but for btnChiTiet.
        /// </summary>
        private static void TappedChiTietPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var element = (ItemListXuLyHoSoViewCell)bindable;
            if (element != null)
            {
                if (newValue != null)
                {
                    element.btnChiTiet.IsVisible = true;
                }
            }
        }
        private static void TappedChatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var element = (ItemListXuLyHoSoViewCell)bindable;
            if (element != null)
            {
                if (newValue != null)
                {
                    element.btnChat.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Each click handler passes the whole bound record as the command parameter and does
        /// nothing when no command is bound. CanExecute is not checked before Execute.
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
        /// Runs only when a command is bound and the record has a non-empty report file path. The
        /// path string, not the record, is the command parameter.
        /// </summary>
        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
            string _filePath = ItemHoSoSource.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(_filePath))
            {
                XemTapTinTapped.Execute(_filePath);
            }
        }
    }
}
