/*
 * Xamarin.Forms page whose layout comes only from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace AppDashBoard.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_ListByLinhVucView : ContentPage
    {
        public Iso_ListByLinhVucView()
        {
            // Builds the XAML controls, so any code that uses them must come after this call.
            InitializeComponent();
        }
    }
}
