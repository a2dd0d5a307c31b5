/*
 * Pairs a media file's path and preview path with its MediaFileType value.
 */
using Plugin.Media.Abstractions;
using System;

namespace AppDashBoard.Models.Media
{
    public class MediaFile_Custom
    {
        public string PreviewPath { get; set; }
        public string Path { get; set; }
        public MediaFileType Type { get; set; }
    }
}
