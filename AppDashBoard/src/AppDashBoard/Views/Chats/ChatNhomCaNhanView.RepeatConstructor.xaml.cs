using AppDashBoard.Controllers.Chats;
using AppDashBoard.Helper.System;
using AppDashBoard.Model.Chats;
using AppDashBoard.ViewModels.Chat;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    /// <summary>
    /// View cho thao tác Chat theo nhóm, và cá nhân, sử dụng partialView
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhanView : AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// The page's own code only loads its layout; everything else comes from the XAML and the
        /// inherited keyboard-resizing base page.
        /// </summary>
        public ChatNhomCaNhanView()
        {
            // Builds the XAML-declared elements; named elements are null until this call, so code
            // that touches them must run after it.
            InitializeComponent();
        }
    }
}
