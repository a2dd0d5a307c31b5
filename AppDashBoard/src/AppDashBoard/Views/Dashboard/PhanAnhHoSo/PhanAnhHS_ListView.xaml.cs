/*
 * Page code-behind for a list view: tapping a row clears its selection, and tapping a file label
 * publishes that label's second span text and the tap parameter through MessagingCenter under
 * "TepTin".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.PhanAnhHoSo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhanAnhHS_ListView : ContentPage
    {
        
        public PhanAnhHS_ListView()
        {
            InitializeComponent();
        }

        private void listPhanAnhHS_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Resetting the selection removes the row highlight after each tap.
            listPhanAnhHS.SelectedItem = null;
        }
        void XemTepTin_Tapped(object sender, System.EventArgs e) 
        {
            var item = (Label)sender;
            var tapItem = (TappedEventArgs)e;
            // The label must have at least two formatted spans, because index one is read.
            var a = item.FormattedText.Spans[1].Text;
            if (a != null)
            {
                MessagingCenter.Send<string, string>(a, "TepTin", tapItem.Parameter.ToString());
            }
        }
    }
}
