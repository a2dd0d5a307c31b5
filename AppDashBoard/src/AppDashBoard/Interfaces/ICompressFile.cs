/*
 * Declares video compression between two paths with a bool result, and image compression that
 * returns a Stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace AppDashBoard.Interfaces
{
    public interface ICompressFile
    {
        Task<bool> CompressVideo(string inputPath, string outputPath);

        Stream CompressImage(string pathFile);
    }
}
