/*
 * Declares three drag axis choices: all directions, vertical only or horizontal only.
 */
namespace AppDashBoard.CustomRenderers
{
    public enum DragDirectionType
    {
        All,
        Vertical,
        Horizontal
    }
}
