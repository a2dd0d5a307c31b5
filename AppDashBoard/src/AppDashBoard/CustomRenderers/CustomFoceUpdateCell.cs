/*
 * View cell that recalculates its size each time it is tapped.
 */
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    public class CustomFoceUpdateCell : ViewCell
    {
        protected override void OnTapped()
        {
            base.OnTapped();

            ForceUpdateSize();
        }
    }
}
