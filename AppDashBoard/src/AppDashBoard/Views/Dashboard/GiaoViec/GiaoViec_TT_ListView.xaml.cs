/*
 * Code-behind for a XAML page whose handlers, on iOS only, climb five parent levels from a Grid or
 * Label to its ViewCell and make it recompute its size.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TT_ListView : ContentPage
    {
		public GiaoViec_TT_ListView ()
		{
			InitializeComponent();
		}
        private void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
                ((sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
        }
        private void forceUpdateLabel(object sender, EventArgs e)
        {
            // Unlike the Grid handler, the null-conditional call makes this do nothing when the
            // fifth ancestor is not a ViewCell.
            if (Device.RuntimePlatform == Device.iOS)
                ((sender as Label).Parent.Parent.Parent.Parent.Parent as ViewCell)?.ForceUpdateSize();
        }
    }
}
