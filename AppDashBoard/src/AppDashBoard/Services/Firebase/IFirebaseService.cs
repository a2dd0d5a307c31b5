/*
 * Declares the push-notification contract: sending to a list of tokens, registering a token, and a
 * generic send that returns a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppDashBoard.Utils;

namespace AppDashBoard.Services.Firebase
{
    public interface IFirebaseService
    {
        Task PushNotifiAsync(List<string> lstTokens, string title, string noidung, string id = "", string key = "");

        Task<string> InsertToken(long IDCurrent, long donviID, string token);

        Task<string> sendFirebase(object item);
    }
}
