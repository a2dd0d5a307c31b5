/*
 * Code-behind for a list page: tapping a label resizes its row on iOS, and tapping a row clears
 * selection.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using System;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace AppDashBoard.Views.Dashboard.KhieuNaiToCao
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class KhieuNaiToCao_ListView : ContentPage
	{
		public KhieuNaiToCao_ListView ()
		{
			InitializeComponent ();
		}

		private void TapGestureRecognizer_Tapped (object sender, EventArgs e)
		{
			// Assumes the label sits three parents below its ViewCell; ForceUpdateSize makes iOS
			// remeasure that row.
			if (Device.RuntimePlatform == Device.iOS) {
				((sender as Label).Parent.Parent.Parent as ViewCell).ForceUpdateSize ();
			}
		}

		private void listKNTC_ItemTapped (object sender, ItemTappedEventArgs e)
		{
			// Clearing selection leaves no row highlighted.
			listKNTC.SelectedItem = null;
		}
	}
}
