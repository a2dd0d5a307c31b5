/*
 * Builds a compiled-XAML content page: loads its markup, then calls TrangThaiTiepNhan.Gets with
 * null.
 */
using AppDashBoard.Commons;
using AppDashBoard.Localizations;
using AppDashBoard.Model;
using AppDashBoard.ViewModels;
using ModuleAPI.Common;
using ModuleAPI.Common.Models;
using QLXayDung;
using QLXayDungModule.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTraCuuView : ContentPage
    {
        public DanhSachTraCuuView()
        {
            // Runs before anything else so controls declared in the XAML exist for later
            // constructor code.
            InitializeComponent();
            var lst= TrangThaiTiepNhan.Gets(null);
          
        }

      
    }
}
