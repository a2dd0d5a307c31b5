// Stand-in for Xamarin.Forms.PancakeView.PancakeView (Xamarin.Forms.PancakeView package). The app
// only imports the namespace and sets nothing on the view, so it is a plain ContentView here.
namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
    }
}
