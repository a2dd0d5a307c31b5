/*
 * Declares two alignment values for an image: left or right.
 */
namespace AppDashBoard.CustomRenderers
{
    public enum ImageAlignment
    {
        Left,
        Right
    }
}
