/*
 * Code-behind for a page derived from SearchPage; its XAML is compiled at build time and loaded by
 * the constructor.
 */
using AppDashBoard.Controls;
using AppDashBoard.ViewModels;
using FFImageLoading.Work;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatDanhSachNguoiDungView : SearchPage
    {
        public ChatDanhSachNguoiDungView()
        {
            // Builds the controls declared in the XAML, which must exist before any code touches
            // them.
            InitializeComponent();
        }
    }
}
