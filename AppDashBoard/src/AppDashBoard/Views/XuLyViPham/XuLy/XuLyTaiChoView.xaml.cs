/*
 * Code-behind for a Xamarin.Forms page whose layout lives in XAML compiled at build time; it only
 * loads that layout.
 */
using AppDashBoard.Commons;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Extensions;
using Autofac;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyTaiChoView : ContentPage
    {
        public XuLyTaiChoView ()
        {
            // Builds the controls declared in the XAML, so named elements are null until this call
            // returns.
            InitializeComponent ();
        }
    }
}
