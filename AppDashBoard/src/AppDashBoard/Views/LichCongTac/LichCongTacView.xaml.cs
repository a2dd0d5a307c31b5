/*
 * Code-behind for a Xamarin.Forms page with a timeline list and an overlay panel; tap handlers
 * show or hide the panel together with its background box and clear list selection.
 */
using System;
using AppDashBoard.ViewModels.LichCongTac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichCongTacView : ContentPage
    {
        public LichCongTacView()
        {
            InitializeComponent();
        }

        void timelineListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Setting the selection back to null removes the highlight, so a tapped row does not
            // stay marked.
            timelineListView.SelectedItem = null;
        }



        private void btnChatBot_DragEnd(object sender, EventArgs e)
        {

        }

        private void btnChatBot_Dragging(object sender, EventArgs e)
        {

        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The panel and its backdrop change visibility as a pair; Tapped2 shows both again.
            framelstKQDanhGia.IsVisible = false;
            boxBackground.IsVisible = false;
        }
        private void TapGestureRecognizer_Tapped2(object sender, EventArgs e)
        {
            framelstKQDanhGia.IsVisible = true;
            boxBackground.IsVisible = true;
        }
    }
}
