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
            // The document rows are built in code (TimKiemView.DocumentCell.xaml.cs).
            listVanBan.ItemTemplate = new DataTemplate(CreateVanBanCell);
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

        // One attachment row of a document cell: its file name; a tap opens it through the page
        // view model's TapTinDinhKiemvb with the attachment as the parameter.
        private View CreateFileDinhKemCell()
        {
            var label = new Label { Margin = new Thickness(10, 2), TextColor = Color.FromRgb(33, 150, 243) };
            label.SetBinding(Label.TextProperty, new Binding("TenFile"));
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiemvb", source: listVanBan));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            label.GestureRecognizers.Add(tap);
            return label;
        }
    }
}
