/*
 * Xamarin.Forms page where a switch's on/off state sets whether the tknc element is visible.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.TraCuuVP
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DanhSachQuanTamView : ContentPage
	{
		public DanhSachQuanTamView()
		{
			InitializeComponent();
		}
		void TKNC_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
		{
			var toggle = (Switch)sender;
			// Visibility mirrors the switch: on shows tknc, off hides it.
			tknc.IsVisible = toggle.IsToggled;
		}
	}
}
