/*
 * Declares three file kinds, Image, Video and Documents, numbered implicitly from 0.
 */
namespace AppDashBoard.Models.Media
{
    public enum LoaiTapTin
    {
        Image,
        Video,
        Documents
    }
}
