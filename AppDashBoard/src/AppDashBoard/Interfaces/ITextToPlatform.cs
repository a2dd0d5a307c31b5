/*
 * Declares an awaitable Speak that returns a string, and a void DeleteToken that takes text.
 */
using System.Threading.Tasks;

namespace AppDashBoard.Interfaces
{
    public interface ITextToPlatform
    {
        Task<string> Speak(string text);

        void DeleteToken(string text);
    }
}
