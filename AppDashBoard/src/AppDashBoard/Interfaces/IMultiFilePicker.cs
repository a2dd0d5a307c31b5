/*
 * Declares one awaitable pick of several files, filtered by LoaiFile and a long maxSize, that
 * returns FilePickerModel items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppDashBoard.Models.Media;

namespace AppDashBoard.Interfaces
{
    public interface IMultiFilePicker
    {
        Task<List<FilePickerModel>> PickMultiImage(LoaiFile loaiFile, long maxSize);
    }
}
