/*
 * Declares conversions from media, URLs, paths and dates to Base64, bytes or strings; only
 * MediaFile2Base64 and URLToBase64 are asynchronous, and DateTimeToString accepts a null date.
 */
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;

namespace AppDashBoard.Commons
{
    public interface IConvertType
    {
        Task<string> MediaFile2Base64(MediaFile mediaFile);
        byte[] MediaFile2ByteArray(MediaFile mediaFile);
        Task<string> URLToBase64(string url);
        string DateTimeToString(Nullable<DateTime> ngay);
        string ImageToBase64(string path);


    }
}
