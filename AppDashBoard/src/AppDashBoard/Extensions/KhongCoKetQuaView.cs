using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    /// <summary>
    /// Empty-result placeholder; the page shows it only while IsHaveData is false.
    /// </summary>
    public partial class KhongCoKetQuaView : ContentView
    {
    }
}
