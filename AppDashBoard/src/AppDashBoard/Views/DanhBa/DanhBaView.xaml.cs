/*
 * Code-behind for a page whose constructor only loads its XAML-defined layout.
 */
using PanCardView.EventArgs;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.Views.DanhBa
{
    public partial class DanhBaView : ContentPage
    {
        public DanhBaView()
        {
            // XAML-named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
