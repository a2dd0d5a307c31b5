/*
 * Declares capture and picker calls. Photos and video come back as FileModel, a single file as
 * Plugin.FilePicker FileData, and multi-select as a FilePickerModel list, with defaults of
 * LoaiFile.All and maxSize 5000.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Media;
using Plugin.FilePicker.Abstractions;

namespace AppDashBoard.Services.Camera
{
    public interface ICamera_MediaServices
    {
        Task<FileModel> PickPhoto();

        Task<FileModel> TakePhoto();

        Task<FileModel> TakeVideo();

        Task<FileData> TakeFile();

        Task<List<FilePickerModel>> SelectMultiFile(LoaiFile loaiFile = LoaiFile.All, long maxSize = 5000);
    }
}
