/*
 * Constructs the private chat page by loading its compiled XAML and then its templates.
 */
using AppDashBoard.CustomRenderers;
using AppDashBoard.ViewModels;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
    {
        public ChatingPrivatedView()
        {
            InitializeComponent();
            // Called after InitializeComponent, so elements named in the XAML already exist here.
            LoadTemplates();
        }
    }
}
