/*
 * Sets up the private chat page, a keyboard-resizing-aware content page, by loading its compiled
 * XAML layout in a constructor that takes a receiving user account and a thought.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Xamarin.Essentials;


using AppDashBoard.ViewModels;
using App.Models;
using App.Views.Chats;
using App.ViewModels;
using AppDashBoard.CustomRenderers;
using Xamarin.Forms.Internals;
using App.UserDialog;
using App.Service;
using AppDashBoard.Views.Chats;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.SfChart.XForms;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
    {
        public ChatingPrivatedView(UserAccount receiver, Thought thought)
        {
            // Creates the page's elements from the XAML markup, so any later code that reads or
            // changes those elements must run after this call.
            InitializeComponent();


        }

    }
}
