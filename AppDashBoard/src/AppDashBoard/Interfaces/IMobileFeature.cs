/*
 * Declares awaitable video compression from an input path to an output path, returning bool.
 */
using System.Threading.Tasks;

namespace AppDashBoard.Interfaces
{
    public interface IMobileFeature
    {
        Task<bool> CompressVideo(string inputPath, string outputPath);
    }
}
