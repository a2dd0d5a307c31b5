/*
 * Defines a TimePicker subclass that adds no members, so a platform renderer can register for it
 * apart from the standard picker.
 */
using Xamarin.Forms;
namespace AppDashBoard.CustomRenderers
{
    public class BorderlessTimePicker : TimePicker
    {
    }
}
