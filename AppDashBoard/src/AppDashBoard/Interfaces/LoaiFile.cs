/*
 * Declares three file filters, Image, File or All, that IMultiFilePicker and ICamera_MediaServices
 * take.
 */
namespace AppDashBoard.Interfaces
{
    public enum LoaiFile
    {
        Image,
        File,
        All
    }
}
