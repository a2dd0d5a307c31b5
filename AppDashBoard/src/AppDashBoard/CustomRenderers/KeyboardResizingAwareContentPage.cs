using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    /// <summary>
    /// A page whose platform renderer shrinks it above the soft keyboard (chat pages).
    /// </summary>
    public class KeyboardResizingAwareContentPage : ContentPage
    {
    }
}
