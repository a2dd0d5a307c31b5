/*
 * Code-behind for the StackLayout that MediaViewTemplate picks for items whose LoaiFile is "1".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Modal.DataTemplates.MediaView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewTemplateXAML : StackLayout
    {
        public ImageViewTemplateXAML()
        {
            InitializeComponent();
        }
    }
}
