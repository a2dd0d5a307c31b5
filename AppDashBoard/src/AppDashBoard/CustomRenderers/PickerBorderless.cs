using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    /// <summary>
    /// A picker that its platform renderer draws without a border.
    /// </summary>
    public class PickerBorderless : Picker
    {
    }
}
