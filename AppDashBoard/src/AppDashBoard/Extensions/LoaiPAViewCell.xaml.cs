/*
 * Code-behind for a XAML-compiled list view that adds no behavior of its own.
 */
using System.Reactive.Subjects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.CustomRenderers;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaiPAViewCell : HorizontalListView
    {

        public LoaiPAViewCell()
        {
            // Loads the compiled XAML markup; its named elements are null before this call.
            InitializeComponent();
        }
    }
}
