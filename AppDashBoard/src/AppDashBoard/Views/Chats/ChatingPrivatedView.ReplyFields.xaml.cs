/*
 * Declares part of the private chat page's state: a reply tap recognizer and a sending flag, both
 * for use by other parts of this partial class.
 */
using AppDashBoard.Controls;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Gestures;
using AppDashBoard.Method;
using AppDashBoard.Model;
using AppDashBoard.Services;
using AppDashBoard.ViewModel;
using DashboardCore.StaticVaribleDefault;
using Microsoft.AppCenter.Crashes;
using Plugin.Clipboard;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ContentPage = Xamarin.Forms.ContentPage;
using MediaFile = Plugin.Media.Abstractions.MediaFile;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Fully qualified because the alias above maps TapGestureRecognizer to the Xamarin.Forms
        /// type; being readonly, it can only be assigned in a constructor.
        /// </summary>
        private readonly AppDashBoard.Gestures.TapGestureRecognizer _tapReply;
        /// <summary>
        /// Starts false until some code sets it.
        /// </summary>
        private bool OnSending { set; get; }

    }
}
