/*
 * Code-behind for a Xamarin.Forms page with a list. On iOS, tapping a label makes its row
 * re-measure its height. Tapping any row clears the selection.
 */
using System;
using AppDashBoard.InfiniteScrolling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ViPhamTratTu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_ListView : ContentPage
    {
        public VPTT_ListView()
        {
            InitializeComponent();
        }
        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (Device.RuntimePlatform == global::Xamarin.Forms.Device.iOS)
            {
                var lb = sender as global::Xamarin.Forms.Label;
                // The label must sit exactly four parents below its ViewCell in the XAML template,
                // or this cast yields null.
                var cell = lb.Parent.Parent.Parent.Parent as global::Xamarin.Forms.ViewCell;

                (cell as global::Xamarin.Forms.Cell).ForceUpdateSize();
            }
        }
        void listVPTT_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // Clearing the selection removes the row highlight after each tap.
            listVPTT.SelectedItem = null;
        }
    }
}
