/*
 * Renders one ListTraCuuViPham record as a Xamarin.Forms list cell and sends taps back to the page
 * through bindable commands. Setting ItemVPTTSource runs a static changed handler that fills the
 * named XAML controls, colours the status frame through TinhTrangColor and shows or hides each
 * optional section. IsXuLy and IsNoiDungPhanAnh toggle single controls. The click and tap handlers
 * run the bound commands, passing either the whole record or one file URL from it. The source
 * handler reads IsNoiDungPhanAnh when it runs, so that flag must already be set for the content
 * section to be built.
 */
using AppDashBoard.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemListVPTTViewCell : ViewCell
	{
		#region Field
		/// <summary>
		/// Default is true. Its changed handler copies the value straight into btnXuLy.IsVisible.
		/// </summary>
		public bool IsXuLy
		{
			get => (bool)GetValue(IsXuLyProperty);
			set => SetValue(IsXuLyProperty, value);
		}		
		/// <summary>
		/// Read by ItemVPTTSourcePropertyChanged to decide whether the content text is built. Its
		/// own handler only toggles lblNoiDungPA.
		/// </summary>
		public bool IsNoiDungPhanAnh
		{
			get => (bool)GetValue(IsNoiDungPhanAnhProperty);
			set => SetValue(IsNoiDungPhanAnhProperty, value);
		}
		/// <summary>
		/// Default binding mode is TwoWay. Assigning null leaves the controls showing the previous
		/// record, because the changed handler skips null.
		/// </summary>
		public ListTraCuuViPham ItemVPTTSource
		{
			get => (ListTraCuuViPham)GetValue(ItemVPTTSourceProperty);
			set => SetValue(ItemVPTTSourceProperty, value);
		}
		/// <summary>
		/// Only this command has a changed handler. It makes btnChat visible.
		/// </summary>
		public ICommand TappedChat
		{
			get => (ICommand)GetValue(TappedChatProperty);
			set => SetValue(TappedChatProperty, value);
		}
		public ICommand TappedChiTiet
		{
			get => (ICommand)GetValue(TappedChiTietProperty);
			set => SetValue(TappedChiTietProperty, value);
		}
		public ICommand TappedXuLy
		{
			get => (ICommand)GetValue(TappedXuLyProperty);
			set => SetValue(TappedXuLyProperty, value);
		}
		/// <summary>
		/// Receives a file URL string, not the record.
		/// </summary>
		public ICommand XemTapTinTapped
		{
			get => (ICommand)GetValue(XemTapTinTappedProperty);
			set => SetValue(XemTapTinTappedProperty, value);
		}
		public static BindableProperty ItemVPTTSourceProperty = BindableProperty.Create(nameof(ItemVPTTSource), typeof(ListTraCuuViPham), typeof(ItemListVPTTViewCell),null,BindingMode.TwoWay,null,ItemVPTTSourcePropertyChanged);
		public static readonly BindableProperty TappedChatProperty = BindableProperty.Create(nameof(TappedChat), typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay, null, TappedChatPropertyChanged);
		public static readonly BindableProperty TappedChiTietProperty = BindableProperty.Create(nameof(TappedChiTiet), typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay);
		public static readonly BindableProperty TappedXuLyProperty = BindableProperty.Create(nameof(TappedXuLy), typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay);
		public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay);
		public static readonly BindableProperty IsNoiDungPhanAnhProperty = BindableProperty.Create(nameof(IsNoiDungPhanAnh), typeof(bool), typeof(ItemListVPTTViewCell), false, BindingMode.OneWay, null, IsNoiDungPhanAnhPropertyChanged);
		public static readonly BindableProperty IsXuLyProperty = BindableProperty.Create(nameof(IsXuLy), typeof(bool), typeof(ItemListVPTTViewCell), true, BindingMode.OneWay,null, IsXuLyPropertyChanged);
		#endregion		
		public ItemListVPTTViewCell()
		{
			InitializeComponent();
		}

		#region PropertyChanged Methold
		/// <summary>
		/// Flips only the label's visibility. The formatted text comes from the source handler.
		/// </summary>
		private static void IsNoiDungPhanAnhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if(bindable is ItemListVPTTViewCell item && newValue != null)
			{
				if((bool)newValue)
					item.lblNoiDungPA.IsVisible = true;
				else
					item.lblNoiDungPA.IsVisible = false;
			}
		}
		private static void IsXuLyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if(bindable is ItemListVPTTViewCell item && newValue != null)
			{
				bool isXuLy = (bool)newValue;
				item.btnXuLy.IsVisible = isXuLy;
			}
		}
		/// <summary>
		/// Each optional section follows the same rule: a non-empty key string makes its controls
		/// visible with filled text, and an empty one hides them. This matters because cells can be
		/// reused and would otherwise keep visibility from an earlier record.
		/// </summary>
		private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is ItemListVPTTViewCell item && newValue != null)
			{
				var itemVPTTSource = (ListTraCuuViPham)newValue;
				if (itemVPTTSource != null)
				{
					item.imgURL.Source = ImagevsVideoConverter(itemVPTTSource.URL1);
					item.lblViTri.Text = itemVPTTSource.ViTri;
					item.lblTenLoaiVP.Text = itemVPTTSource.TenLoaiViPham;
					// A null date or DateTime.MinValue shows as an empty string. Any other date is
					// formatted as hour:minute then day/month/year.
					item.lblThoiGian.Text = itemVPTTSource.ThoiGianPhanAnh == null || itemVPTTSource.ThoiGianPhanAnh == DateTime.MinValue ? "" : itemVPTTSource.ThoiGianPhanAnh?.ToString("HH:mm dd/MM/yyyy");
					item.lblTinhTrang.Text = itemVPTTSource.TenTinhTrang;
					item.frameTinhTrang.BackgroundColor = TinhTrangColor(itemVPTTSource.TinhTrangID);
					if (!string.IsNullOrEmpty(itemVPTTSource.SoBB))
					{
						// The date is wrapped in "( … )" only when present, so a record with SoBB
						// but no NgayLapBB ends with a trailing space and nothing after it.
						string time = itemVPTTSource.NgayLapBB == null || itemVPTTSource.NgayLapBB == DateTime.MinValue ? "" : "( " + itemVPTTSource.NgayLapBB?.ToString("HH:mm dd/MM/yyyy") + " )";
						item.lblSoBB.Text = "Số biên bản: " + itemVPTTSource.SoBB + " " + time;
						// The same private-use glyph character is used for the BB, QD and
						// after-processing file labels.
						item.lblfileBB.Text = '\uE226'.ToString();
						item.lblSoBB.IsVisible = true;
						item.lblfileBB.IsVisible = true;

					}
					else
					{
						item.lblSoBB.IsVisible = false;
						item.lblfileBB.IsVisible = false;
					}
					if (!string.IsNullOrEmpty(itemVPTTSource.SoQD))
					{
						// Unlike the other dates, this one is formatted without a time of day.
						string time = itemVPTTSource.NgayLapQD == null || itemVPTTSource.NgayLapQD == DateTime.MinValue ? "" : "( " + itemVPTTSource.NgayLapQD?.ToString("dd/MM/yyyy") + " )";
						item.lblSoQD.Text = "Số quyết định: " + itemVPTTSource.SoQD + " " + time;
						item.lblfileQD.Text = '\uE226'.ToString();
						item.lblSoQD.IsVisible = true;
						item.lblfileQD.IsVisible = true;
					}
					else
					{
						item.lblSoQD.IsVisible = false;
						item.lblfileQD.IsVisible = false;
					}					
					if (!string.IsNullOrEmpty(itemVPTTSource.NoiDungBaoCaoSauXL))
					{
						item.lblBaoCaoSauXL.Text = itemVPTTSource.TenNguoiBaoCao + " - " + itemVPTTSource.NoiDungBaoCaoSauXL;
						item.lblfileBCSauXL.Text = '\uE226'.ToString();
						item.lblBaoCaoSauXL.IsVisible = true;
						item.lblfileBCSauXL.IsVisible = true;
					}
					else
					{
						item.lblBaoCaoSauXL.IsVisible = false;
						item.lblfileBCSauXL.IsVisible = false;
					}
					// Both conditions must hold. If IsNoiDungPhanAnh is still false when the
					// source is assigned, the label is hidden and no text is built.
					if (!string.IsNullOrEmpty(itemVPTTSource.NoiDungPhanAnh) && item.IsNoiDungPhanAnh)
					{
						var formatStr = new FormattedString();
						// Casting the SizeNormal resource to double throws if that resource is
						// missing or has another type.
						formatStr.Spans.Add(new Span { Text = "Nội dung phản ánh: ", FontAttributes = FontAttributes.Bold, FontSize = (double)Application.Current.Resources["SizeNormal"], });
						formatStr.Spans.Add(new Span { Text = itemVPTTSource.NoiDungPhanAnh });
						item.lblNoiDungPA.FormattedText = formatStr;
						item.lblNoiDungPA.IsVisible = true;

						item.stlNoiDungPA.IsVisible = true;
					}
					else
					{
						item.lblNoiDungPA.IsVisible = false;
					}
					if (!string.IsNullOrEmpty(itemVPTTSource.NoiDungChuyen))
					{
						// An empty time still gets its parentheses on the next line. For example,
						// NguoiChuyen "A" with no time gives "A (  ) - " followed by
						// NoiDungChuyen.
						string time = itemVPTTSource.ThoiGianChuyen == null || itemVPTTSource.ThoiGianChuyen == DateTime.MinValue ? "" : itemVPTTSource.ThoiGianChuyen?.ToString("HH:mm dd/MM/yyyy");
						item.spanChuyen.Text = itemVPTTSource.NguoiChuyen + " ( " + time + " )" + " - " + itemVPTTSource.NoiDungChuyen;
						item.gridChuyen.IsVisible = true;
					}
					else
					{
						item.gridChuyen.IsVisible = false;
					}
					if (!string.IsNullOrEmpty(itemVPTTSource.NoiDungPhanHoi))
					{
						string time = itemVPTTSource.ThoiGianPhanHoi == null || itemVPTTSource.ThoiGianPhanHoi == DateTime.MinValue ? "" : itemVPTTSource.ThoiGianPhanHoi?.ToString("HH:mm dd/MM/yyyy");
						item.spanPhanHoi.Text = itemVPTTSource.NguoiPhanHoi + " ( " + time + " )" + " - " + itemVPTTSource.NoiDungPhanHoi;
						item.gridPhanHoi.IsVisible = true;
					}
					else
					{
						item.gridPhanHoi.IsVisible = false;
					}
				}
			}
		}		
		/// <summary>
		/// Only a non-null command shows the button. Setting the command back to null does not hide
		/// it again.
		/// </summary>
		private static void TappedChatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is ItemListVPTTViewCell item && newValue != null)
			{
				item.btnChat.IsVisible = true;
			}
		}
		#endregion
		/// <summary>
		/// Matches exact IDs: 1, 6, 7 and 12 give blue; 2 and 9 give orange; 3, 4, 5 and 10 give
		/// green. Everything else gives red, including null, because a lifted comparison with null
		/// is false. For example, 9 is orange, while 8 and null are red.
		/// </summary>
		static Color TinhTrangColor(long? tinhTrangID)
		{
			if (tinhTrangID == 1 || tinhTrangID == 6 || tinhTrangID == 7 || tinhTrangID == 12)
				return (Color)Application.Current.Resources["ColorBlue"];
			if (tinhTrangID == 2 || tinhTrangID == 9)
				return (Color)Application.Current.Resources["ColorOrange"];
			if (tinhTrangID == 3 || tinhTrangID == 4 || tinhTrangID == 5 || tinhTrangID == 10)
				return (Color)Application.Current.Resources["ColorGreen"];

			return (Color)Application.Current.Resources["ColorRed"];
		}

		/// <summary>
		/// LastIndexOf finds "mp4" anywhere in the string. So "x/clip.mp4" maps to VideoClip.png
		/// and "x/photo.jpg" (index -1) comes back unchanged. With a null url the result is null,
		/// which is not equal to -1, so VideoClip.png is returned.
		/// </summary>
		private static string ImagevsVideoConverter(string url)
		{
			if(url?.LastIndexOf("mp4") != -1)
			{
				return "VideoClip.png";
			}
			return url;
		}

		/// <summary>
		/// The bound command receives the whole current record. The same holds for the detail and
		/// XuLy buttons below.
		/// </summary>
		private void btnChat_Clicked(object sender, EventArgs e)
		{
			TappedChat?.Execute(ItemVPTTSource);
		}
		private void btnChiTiet_Clicked(object sender, EventArgs e)
		{
			TappedChiTiet?.Execute(ItemVPTTSource);
		}
		private void btnXuLy_Clicked(object sender, EventArgs e)
		{
			TappedXuLy?.Execute(ItemVPTTSource);
		}

        /// <summary>
        /// Runs only when a command is bound and the record has a non-empty FileBB. The other two
        /// file handlers follow the same pattern with FileQD and URLBaoCaoSauXL.
        /// </summary>
        private void lblSoBB_XemTepTin_Tapped(object sender, EventArgs e)
        {
			string url = ItemVPTTSource.FileBB;
			if(XemTapTinTapped != null && !string.IsNullOrEmpty(url))
				XemTapTinTapped.Execute(url);
        }

        private void lblSoQD_XemTepTin_Tapped(object sender, EventArgs e)
        {
			string url = ItemVPTTSource.FileQD;
			if (XemTapTinTapped != null && !string.IsNullOrEmpty(url))
				XemTapTinTapped.Execute(url);
		}

        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
			string url = ItemVPTTSource.URLBaoCaoSauXL;
			if (XemTapTinTapped != null && !string.IsNullOrEmpty(url))
				XemTapTinTapped.Execute(url);
		}
    }
}
