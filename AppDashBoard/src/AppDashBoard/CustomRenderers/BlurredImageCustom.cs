/*
 * Defines an Image subclass that adds no members, so platform renderers can target it separately
 * from plain images.
 */
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    public class BlurredImageCustom : Image
    {
    }
}
