/*
 * Code-behind for a page that lists decision statistics and lays two animated overlays over the
 * list: a file list, and a detail panel built from a tapped result item. Both overlays share the
 * stackContainFilter backdrop, and one close tap hides both of them. The view model is read from
 * BindingContext each time the page appears, and it must be set before the detail handler runs.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using AppDashBoard.Extensions;
using QLXayDungModule.Models;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListTTQuyetDinhView : ContentPage
	{
		/// <summary>
		/// These flags record whether each overlay is shown, so a repeated show or hide request
		/// returns early instead of replaying the animation.
		/// </summary>
		private bool isShowFiles = false, isShowDetail = false;
		private ListTTQuyetDinhViewModel viewModel;
		public ListTTQuyetDinhView()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			viewModel = BindingContext as ListTTQuyetDinhViewModel;
		}

		private void ShowSearch_Clicked(object sender, EventArgs e)
		{
			// Both search buttons flip the current visibility rather than setting a fixed value.
			this._searchView.IsVisible = !this._searchView.IsVisible;
		}

		private void CancelSearch_Clicked(object sender, EventArgs e)
		{
			this._searchView.IsVisible = !this._searchView.IsVisible;
		}


		private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
		{
			_lstFile.ListFileSource = e;
			OnAnimationViewFilesState(true);

		}

		private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
		{
			OnAnimationViewFilesState(false);
			OnAnimationViewDetail(false);
		}


		/// <summary>
		/// The overlay is made visible before it scales up to 1, so the growth can be seen; when
		/// hiding, visibility is cleared only after it has scaled to 0.
		/// </summary>
		private async void OnAnimationViewFilesState(bool isShow)

		{
			if (isShowFiles == isShow)
				return;

			if (isShow)
			{
				stackContainFilter.IsVisible = true;
				_lstFile.IsVisible = true;
				await _lstFile.ScaleTo(1);

			}
			else
			{
				await _lstFile.ScaleTo(0);
				_lstFile.IsVisible = false;
				stackContainFilter.IsVisible = false;
			}

			isShowFiles = isShow;
		}

		private void ItemPhanAnhVPXD_TappedShowDetailEventHandler(object sender, EventArgs e)
		{
			// The sender must be the tapped ThongKeTTQuyetDinh_Result, because its fields are
			// copied into the detail view below.
			var item = sender as ThongKeTTQuyetDinh_Result;
			titleDetail.Text = "Thông tin lập biên bản";
			ViewThongTinLapBienBan view = new ViewThongTinLapBienBan();
			view.XemTapTinCommand = viewModel.XemTapTinAlfrescoCommand;
			contentViewDetail.Content = view;
			view.ItemView = new ThongTinXuLyPhanAnh()
			{
				SoBB = item.SoBB,
				SufixSoBB = item.SufixSoBB,
				NoiDungXuLyBB = item.NoiDungXuLyBB,
				NguoiXuLyBB = item.CanBoKiemTra,
				NgayLapBB = item.NgayLapBB,
				FileBB = item.FileBB
			};
			OnAnimationViewDetail(true);
		}

		private async void OnAnimationViewDetail(bool isShow)

		{
			if (isShowDetail == isShow)
				return;

			if (isShow)
			{
				detailXuLy.IsVisible = true;
				stackContainFilter.IsVisible = true;
				await detailXuLy.ScaleTo(1);

			}
			else
			{
				await detailXuLy.ScaleTo(0);
				detailXuLy.IsVisible = false;
				stackContainFilter.IsVisible = false;
			}

			isShowDetail = isShow;
		}

	}
}
