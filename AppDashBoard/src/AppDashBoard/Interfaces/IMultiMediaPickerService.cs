/*
 * Declares awaitable multi-picks of photos, with an isChat flag, and of videos, each returning a
 * list of MediaFile_Custom.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppDashBoard.Models.Media;

namespace AppDashBoard.Interfaces
{
    public interface IMultiMediaPickerService
    {
        Task<IList<MediaFile_Custom>> PickPhotosAsync(bool isChat);

        Task<IList<MediaFile_Custom>> PickVideosAsync();
    }
}
