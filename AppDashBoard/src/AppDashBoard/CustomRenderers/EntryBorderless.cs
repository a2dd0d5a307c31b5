using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    public class EntryBorderless : Entry
    {
    }
}
