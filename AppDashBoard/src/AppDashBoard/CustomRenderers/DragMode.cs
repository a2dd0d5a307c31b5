/*
 * Declares two drag modes: start on touch or after a long press.
 */
namespace AppDashBoard.CustomRenderers
{
    public enum DragMode
    {
        Touch,
        LongPress
    }
}
