using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Partial_ChuyenXuLy : ContentView
    {
        /// <summary>
        /// The row's fields come from the BindingContext (one document of the list); the commands
        /// from the enclosing ListView's BindingContext.
        /// </summary>
        public Partial_ChuyenXuLy()
        {
            InitializeComponent();
        }
    }
}
