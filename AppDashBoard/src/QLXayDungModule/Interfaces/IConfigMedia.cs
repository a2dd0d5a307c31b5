/*
 * Async photo capture, video capture and photo picking, each yielding a MediaFile; IConfigUtils
 * repeats them.
 */
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace QLXayDungModule.Interfaces
{
    public interface IConfigMedia
    {
        Task<MediaFile> TakePhoto();

        Task<MediaFile> TakeVideo();

        Task<MediaFile> PickPhoto();
    }
}
