/*
 * Constructs a Xamarin.Forms page from its compiled XAML and keeps two ViewCell references as
 * page-level fields.
 */
using AppDashBoard.Controls;
using AppDashBoard.Helpers;
using AppDashBoard.ViewModels;
using AppDashBoard.Views.HoSo;
using AppDashBoard.Views.VanBan;
using LANVITOR;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiemView : ContentPage
    {

        ViewCell oldSelectedVanBan;
        ViewCell oldSelectedHoSo;

        public TimKiemView()
        {
            // Creates the XAML-declared controls; it must run before any named element is
            // accessed.
            InitializeComponent();
        }



    }
}
