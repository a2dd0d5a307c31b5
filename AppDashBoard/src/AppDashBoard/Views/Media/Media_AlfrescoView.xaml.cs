using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Media
{
    /// <summary>
    /// One Alfresco file, downloaded by Media_AlfrescoViewModel and shown from its local copy.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Media_AlfrescoView : ContentPage
    {
        public Media_AlfrescoView()
        {
            InitializeComponent();
        }
    }
}
