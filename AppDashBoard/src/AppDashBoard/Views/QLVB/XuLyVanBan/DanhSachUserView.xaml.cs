/*
 * Code-behind for a page with two collapsible lists. Each tap handler flips one list's visibility
 * and sets its arrow image to match, so the two sections open and close independently.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.XuLyVanBan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DanhSachUserView : ContentPage
	{
		public DanhSachUserView()
		{
			// Must run before any tap handler, since it creates the lists and arrow images they
			// use.
			InitializeComponent();
		}
        void ShowDSUser_Tapped(object sender, EventArgs e)
        {
            listviewXLC.IsVisible = !listviewXLC.IsVisible;
            // The arrow follows the new state: a hidden list becomes visible and gets the up
            // arrow.
            if (listviewXLC.IsVisible)
            {
                cn_Arrow.Source = "keyboard_up.png";
            }
            else
            {
                cn_Arrow.Source = "keyboard_down.png";
            }
        }
        void ShowDSPhongBan_Tapped(object sender, EventArgs e)
        {
            listviewXLP.IsVisible = !listviewXLP.IsVisible;
            if (listviewXLP.IsVisible)
            {
                pb_Arrow.Source = "keyboard_up.png";
            }
            else
            {
                pb_Arrow.Source = "keyboard_down.png";
            }
        }
    }
}
