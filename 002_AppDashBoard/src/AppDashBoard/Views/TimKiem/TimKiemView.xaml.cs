using AppDashBoard.Model;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiemView : ContentPage
    {
        
        string _trichYeu = "";
        string _vanBan = "";
        public TimKiemView()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // On iOS a ViewCell keeps its first measured height, so the tapped label's cell is
            // resized to show expanded text; the cast assumes the label sits exactly three levels
            // below the cell.
            if (Device.RuntimePlatform == "iOS")
                (((sender as Label).Parent.Parent.Parent as ViewCell)).ForceUpdateSize();
        }
        private void listVanBan_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the highlight so the same row can be tapped again.
            listVanBan.SelectedItem = null;
        }

        private void listHoso_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            listHoso.SelectedItem = null;
        }
    }
}
