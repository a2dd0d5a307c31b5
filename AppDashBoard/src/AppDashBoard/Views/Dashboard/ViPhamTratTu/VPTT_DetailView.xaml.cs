/*
 * Code-behind for a XAML page, compiled at build time, that only builds the controls declared in
 * its markup.
 */
using System.Runtime.CompilerServices;
using AppDashBoard.Utils;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ViPhamTratTu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_DetailView : ContentPage
    {
        public VPTT_DetailView()
        {
            // Creates the markup's controls, so it must run before any of them is used.
            InitializeComponent();
        }
    }
}
