/*
 * Nine anchor positions for a badge, with implicit values 0 through 8.
 */
using Xamarin.Forms;

namespace AppDashBoard.Tabbar
{
    public enum BadgePosition { PositionTopRight, PositionTopLeft, PositionBottomRight, PositionBottomLeft, PositionCenter, PositionTopCenter, PositionBottomCenter, PositionLeftCenter, PositionRightCenter };

}
