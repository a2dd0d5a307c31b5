/*
 * Describes one picked file of any kind: name, path, preview path, raw bytes, MediaFileType and an
 * IsFile flag, all plain settable properties.
 */
using System;
using Xamarin.Forms;

namespace AppDashBoard.Models.Media
{
    public class FilePickerModel
    {
        /// <summary>
        /// Model for all type file
        /// </summary>
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string PreviewPath { get; set; }
        public bool IsFile { get; set; }
        public byte[] DataArray { get; set; }
        public MediaFileType Type { get; set; }
    }
}
