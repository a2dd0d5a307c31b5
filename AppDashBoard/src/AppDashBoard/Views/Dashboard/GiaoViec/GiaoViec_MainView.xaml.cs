/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in its XAML, compiled at build
 * time.
 */
using AppDashBoard.Extensions;
using AppDashBoard.Services;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_MainView : ContentPage
	{
        public GiaoViec_MainView ()
		{
			// Builds the controls declared in the XAML; named elements stay null until this call
			// runs.
			InitializeComponent ();
		}
	}
}
