/*
 * A Xamarin.Forms page whose layout is declared in XAML and compiled at build time; its code only
 * loads that layout when the page is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppDashBoard.ViewModels.QLVBViewModels.TkVanBanViewModels;
using AppDashBoard.ViewModels.Extensions;
using AppDashBoard.Extensions;
using AppDashBoard.Dependency;
using AppDashBoard.Controls;
using AppDashBoard.RestAPIs;
using AppDashBoard.Authentication;
using AppDashBoard.ViewModels.QLVBViewModels.VanBanDiViewModels;

namespace AppDashBoard.Views.QLVB.TkVanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TKTheoUserView : ContentPage
    {
        public TKTheoUserView()
        {
            // XAML-named controls stay null until this call returns, so any later constructor
            // setup must come after it.
            InitializeComponent();
        }
    }
}
