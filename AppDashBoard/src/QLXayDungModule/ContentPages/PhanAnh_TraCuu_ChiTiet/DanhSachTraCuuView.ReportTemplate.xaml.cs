/*
 * Builds the template for each complaint entry in a list. Every generated item stacks a summary
 * view, a processing-details panel and an action bar inside a gray-bordered frame. Item fields
 * bind to the entry itself, while the commands and IsXuLy come from the BindingContext of
 * phananhs, so that element's context must expose them. Tap events from the child views are wired
 * to this page's handlers, and the processing panel hides itself when TinhTrangID matches "1".
 */
using AppDashBoard.Extensions;
using QLXayDungModule.CommonsView;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
	public partial class DanhSachTraCuuView : ContentPage
	{
		private DataTemplate CreatePhanAnhItemTemplate()
		{
			// The lambda runs each time the template's content is created, so every entry gets its
			// own controls and its own subscriptions to the page handlers.
			return new DataTemplate(() =>
			{
				var itemPhanAnh = new ItemPhanAnhVPXD { Padding = new Thickness(2) };
				// The "." path hands the whole entry object to the summary view, while the
				// commands below resolve against the phananhs context because the row's own
				// context is the entry.
				itemPhanAnh.SetBinding(ItemPhanAnhVPXD.ItemVPTTSourceProperty, new Binding("."));
				itemPhanAnh.SetBinding(ItemPhanAnhVPXD.XemTapTinTappedProperty, new Binding("BindingContext.XemTapTinCommand", source: phananhs));
				itemPhanAnh.SetBinding(ItemPhanAnhVPXD.XemTapTinAlfrescoTappedProperty, new Binding("BindingContext.XemTapTinAlfrescoCommand", source: phananhs));
				// The summary view and the processing panel both send detail taps to the same page
				// handler.
				itemPhanAnh.TappedShowDetailEventHandler += ItemPhanAnhVPXD_TappedShowDetailEventHandler;

				var noiDungXuLy = new ItemNoiDungXuLyPhanAnhVPXD();
				// The panel receives the whole entry plus each field as a separate binding, so a
				// field changing on the entry updates its own property.
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.ItemSourceProperty, new Binding("."));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.SoBBProperty, new Binding("SoBB"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.SufixSoBBProperty, new Binding("SufixSoBB"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayLapBBProperty, new Binding("NgayLapBB"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayChuyenBBProperty, new Binding("NgayChuyenBB"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NguoiChuyenBBProperty, new Binding("NguoiChuyenBB"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungChuyenBBProperty, new Binding("NoiDungChuyenBB"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayPhanHoiProperty, new Binding("NgayPhanHoi"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NguoiPhanHoiProperty, new Binding("NguoiPhanHoi"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungPhanHoiProperty, new Binding("NoiDungPhanHoi"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayXLTinRacProperty, new Binding("NgayXLTinRac"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NguoiXLTinRacProperty, new Binding("NguoiXLTinRac"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungXLTinRacProperty, new Binding("NoiDungXLTinRac"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.SoQDProperty, new Binding("SoQD"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.SufixSoQDProperty, new Binding("SufixSoQD"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.LoaiQDProperty, new Binding("LoaiQD"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.FileQDProperty, new Binding("FileQD"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungXuLyQDProperty, new Binding("NoiDungXuLyQD"));
				// The path here is NgayLapQuyetDinh, not NgayLapQD, so renaming the model property
				// must keep this string in step.
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayLapQDProperty, new Binding("NgayLapQuyetDinh"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayThiHanhQDProperty, new Binding("NgayThiHanhQD"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.FileThiHanhQDProperty, new Binding("FileThiHanhQD"));
				noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungThiHanhQDProperty, new Binding("NoiDungThiHanhQD"));
				noiDungXuLy.TappedShowDetailEventHandler += ItemPhanAnhVPXD_TappedShowDetailEventHandler;
				noiDungXuLy.TappedShowListFile += Template_CongTrinh_TapXemFile;

				// The panel colour is looked up in the page resources first, then in the
				// application resources; the cast in the frame below needs the key to exist in one
				// of them.
				object camPhanNhatColor;
				if (!Resources.TryGetValue("CamPhanNhatColor", out camPhanNhatColor))
				{
					Application.Current.Resources.TryGetValue("CamPhanNhatColor", out camPhanNhatColor);
				}

				var frameXuLy = new Frame
				{
					StyleId = "frameXuLy",
					Padding = new Thickness(5),
					BackgroundColor = (Color)camPhanNhatColor,
					CornerRadius = 0,
					HasShadow = false,
					Margin = new Thickness(5),
					Content = noiDungXuLy
				};

				// The trigger targets the ContentView wrapper, not the frame, so the whole padded
				// panel disappears; for any other TinhTrangID, IsVisible stays true.
				var anKhiTinhTrang = new DataTrigger(typeof(ContentView))
				{
					Binding = new Binding("TinhTrangID"),
					Value = "1"
				};
				anKhiTinhTrang.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });

				var khungXuLy = new ContentView
				{
					IsVisible = true,
					Content = frameXuLy
				};
				khungXuLy.Triggers.Add(anKhiTinhTrang);

				var barChucNang = new CustomBarChucNang();
				barChucNang.SetBinding(CustomBarChucNang.Text_1Property, new Binding("TenTinhTrang"));
				barChucNang.SetBinding(CustomBarChucNang.IsXuLyProperty, new Binding("BindingContext.IsXuLy", source: phananhs));
				barChucNang.SetBinding(CustomBarChucNang.TappedChatProperty, new Binding("BindingContext.GoChatCommand", source: phananhs));
				barChucNang.SetBinding(CustomBarChucNang.TappedChiTietProperty, new Binding("BindingContext.XemChiTietCommand", source: phananhs));
				// The command parameter is the entry itself, so the chat and detail commands
				// receive the tapped entry.
				barChucNang.SetBinding(CustomBarChucNang.TappedCommandParamProperty, new Binding("."));
				// The bar's frame colour follows the status, mapped from TinhTrangID by the
				// converter.
				barChucNang.SetBinding(CustomBarChucNang.BackgroundColorFrameProperty, new Binding("TinhTrangID", converter: new GetColorByTinhTrangConverter()));
				barChucNang.TappedXuLyEventHandler += TappedXuLy_TappedView;

				var noiDung = new StackLayout { Spacing = 0 };
				noiDung.Children.Add(itemPhanAnh);
				noiDung.Children.Add(khungXuLy);
				noiDung.Children.Add(barChucNang);

				var khung = new Frame
				{
					CornerRadius = 0,
					Padding = new Thickness(0),
					HasShadow = false,
					BorderColor = Color.FromHex("#BDBDBD"),
					Content = noiDung
				};

				// The outer padding spaces neighbouring entries apart around each bordered frame.
				var goc = new StackLayout { Padding = new Thickness(5) };
				goc.Children.Add(khung);
				return goc;
			});
		}
	}
}
