/*
 * Code-behind for a page that toggles a search panel and shows a file-list overlay with a scale
 * animation; a template's tap supplies the file paths, and a close tap animates the overlay away.
 */
using AppDashBoard.Extensions;
using QLXayDungModule.CommonsView;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DanhSachCongTrinhDaCapPhepView : ContentPage
	{
		/// <summary>
		/// Last state OnAnimationViewFilesState reached; false matches the initially hidden list.
		/// </summary>
		bool isShowFiles;
		public DanhSachCongTrinhDaCapPhepView()
		{
			InitializeComponent();
		}

		private void ShowSearch_Clicked(object sender, EventArgs e)
		{
			_searchView.IsVisible = !_searchView.IsVisible;
		}
		private void CancelSearch_Clicked(object sender, EventArgs e)
		{
			_searchView.IsVisible = !_searchView.IsVisible;
		}
		private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
		{
			_lstFile.ListFileSource = e;
			OnAnimationViewFilesState(true);
		}
		private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
		{
			OnAnimationViewFilesState(false);
		}
		async void OnAnimationViewFilesState(bool isShow)
        {
			// A request for the current state does nothing.
			if (isShowFiles == isShow)
				return;

			if (isShow)
			{
				// The views become visible before scaling up so the animation can be seen.
				stackContainFilter.IsVisible = true;
				_lstFile.IsVisible = true;
				await _lstFile.ScaleTo(1);
			}
			else
            {
				// Hiding runs in reverse: scale to zero, then collapse the views.
				await _lstFile.ScaleTo(0);
				_lstFile.IsVisible = false;
				stackContainFilter.IsVisible = false;
			}

			isShowFiles = isShow;
		}
	}
}
