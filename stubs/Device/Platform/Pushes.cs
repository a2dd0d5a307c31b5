// Stand-in for the Android head's Firebase receiver: collects the pushes that the server stand-in's
// FCM stand-in holds for this device's token and hands each one's data to the app, as the head's
// receiver does, through App.OnReceiverMessage on the UI thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace DeviceStandIn.Platform
{
    public static class Pushes
    {
        static readonly HttpClient http = new HttpClient();

        /// <summary>Polls the FCM stand-in until the token is cancelled.</summary>
        public static Task Receive(Phone phone, CancellationToken cancel) => Task.Run(async () =>
        {
            while (!cancel.IsCancellationRequested)
            {
                try
                {
                    var token = phone.PushToken();
                    var reply = await http.GetStringAsync("https://fcm.googleapis.com/fcm/standin/receive?token=" + Uri.EscapeDataString(token), cancel);
                    foreach (var message in JArray.Parse(reply))
                    {
                        var data = new Dictionary<string, string>();
                        if (message["data"] is JObject fields)
                            foreach (var field in fields.Properties())
                                data[field.Name] = field.Value.Type == JTokenType.Null ? "" : field.Value.ToString();
                        phone.OnMainThread(() => global::AppDashBoard.App.OnReceiverMessage?.Invoke(data, EventArgs.Empty));
                    }
                }
                catch (Exception) when (!cancel.IsCancellationRequested)
                {
                }
                try { await Task.Delay(1000, cancel); } catch (TaskCanceledException) { }
            }
        });
    }
}
