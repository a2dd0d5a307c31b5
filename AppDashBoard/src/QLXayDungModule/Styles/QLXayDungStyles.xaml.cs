/*
 * Loads the module's compiled XAML styles, then adds a semi-transparent gray color to the
 * application-wide resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QLXayDungStyles
    {
        public QLXayDungStyles()
        {
            InitializeComponent();
            // Assigning by key replaces any existing entry; alpha 216 of 255 keeps the gray mostly
            // opaque.
            Application.Current.Resources["ColorTransparentGray"] = Color.FromRgba(97, 97, 97, 216);
        }
    }
}
