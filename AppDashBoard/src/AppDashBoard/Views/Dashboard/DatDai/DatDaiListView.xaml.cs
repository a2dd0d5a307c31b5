/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.DatDai
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatDaiListView : ContentPage
    {
        public DatDaiListView()
        {
            // Builds the XAML-defined controls; elements named in XAML stay null until this runs.
            InitializeComponent();
        }
    }
}
