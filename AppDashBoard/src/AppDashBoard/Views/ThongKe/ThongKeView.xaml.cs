/*
 * Code-behind for a Xamarin.Forms content page; its constructor only builds the page from its
 * compiled XAML.
 */
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeView : ContentPage
    {
        public ThongKeView()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
