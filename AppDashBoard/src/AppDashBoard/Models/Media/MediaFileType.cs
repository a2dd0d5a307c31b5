/*
 * Declares three media kinds, Image, Video and File, numbered implicitly from 0.
 */
namespace AppDashBoard.Models.Media
{
    public enum MediaFileType
    {
        Image,
        Video,
        File
    }
}
