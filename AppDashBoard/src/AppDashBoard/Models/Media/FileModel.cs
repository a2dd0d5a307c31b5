/*
 * Bundles a picked MediaFile with the path of its compressed copy and the raw bytes.
 */
using Plugin.Media.Abstractions;

namespace AppDashBoard.Models.Media
{
    public class FileModel
    {
        public MediaFile mediaFile { get; set; }

        public string PathFileCompress { get; set; }

        public byte[] DataArray { get; set; }
    }
}
