/*
 * Sends push notifications through Firebase Cloud Messaging and registers a device token with the
 * app's own API. PushNotifiAsync builds a message for a list of device tokens, with a notification
 * part and a data part, and hands it to sendFirebase. sendFirebase serializes the message to JSON
 * and posts it with its own short-lived HttpClient. InsertToken posts the user, donviID and token
 * as form fields through the injected IHttpService, so it shares that service's token refresh and
 * error handling.
 */
using AppDashBoard.Models.Chats;
using AppDashBoard.Services.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace AppDashBoard.Services.Firebase
{
    public class FirebaseService : IFirebaseService
    {
        private readonly IHttpService httpService;

        public FirebaseService(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task PushNotifiAsync(List<string> lstTokens, string title, string noidung, string id = "", string key = "")
        {
            // A null or empty token list sends nothing, and the returned task just completes.
            if (lstTokens is null || lstTokens.Count <= 0)
            { return; }
            var message = new ClassFirebase();
            // registration_ids lets one request reach every listed device.
            message.registration_ids = lstTokens.ToArray();
            message.notification = new objNotifis() { body = noidung, title = title, sound = "default" };
            message.data = new objdata() { text = noidung, key = key, ID = id };
            // The response text from sendFirebase is discarded, so callers can't tell whether
            // delivery was accepted.
            await sendFirebase(message);
        }

        public async Task<string> sendFirebase(object item)
        {
            try
            {
                // A new client is created for each call and disposed when the block ends; it
                // carries the FCM key header and a 10-second timeout.
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(10);
                    httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("key", "=YOUR_FCM_SERVER_KEY");
                    var stringPayload = JsonConvert.SerializeObject(item);
                    var httpContent = new StringContent(stringPayload, Encoding.UTF8, "application/json");
                    var httpResponseMessage = await httpClient.PostAsync("https://fcm.googleapis.com/fcm/send", httpContent);
                    // A non-success status falls out of the using block and returns null, the same
                    // result as a thrown exception.
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {
                        return await httpResponseMessage.Content.ReadAsStringAsync();
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<string> InsertToken(long IDCurrent, long donviID, string token)
        {
            try
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("userID", IDCurrent.ToString());
                dict.Add("donviID", donviID.ToString());
                dict.Add("token", token);
                var url = HttpService.Url_Api + "/api/Chat_InsertToken";
                var response = await httpService.PostAsync(url, dict);
                // These bodies mean there is no result. SendAsync returns an empty body for
                // non-200 replies, so those replies also end here as null.
                if (!String.IsNullOrEmpty(response.Content) &&
                    response.Content != "null" && response.Content != "[]" && response.Content != "data")
                {
                    // The body must be a quoted JSON string: the text "ok" with its quotes becomes
                    // ok. Content that can't be read as a string throws, and the catch turns that
                    // into null.
                    return JsonConvert.DeserializeObject<string>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
