/*
 * Code-behind for a XAML-compiled page whose constructor just loads the markup, setting no binding
 * context or handlers here.
 */
using AppDashBoard.CustomCell;
using AppDashBoard.ViewModels.Dashboard.ChiDao;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using AppDashBoard.Models;
using AppDashBoard.CustomCell.Partial;

namespace AppDashBoard.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiDao_DetailView : ContentPage
    {
        public ChiDao_DetailView()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs, so
            // any code touching them must come after it.
            InitializeComponent();
        }
    }
}
