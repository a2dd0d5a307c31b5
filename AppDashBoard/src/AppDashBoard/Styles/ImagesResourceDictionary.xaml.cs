/*
 * Code-behind for a XAML resource dictionary; the constructor loads its entries through
 * InitializeComponent.
 */
namespace AppDashBoard.Styles
{
    public partial class ImagesResourceDictionary : Xamarin.Forms.ResourceDictionary
    {
        public ImagesResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
