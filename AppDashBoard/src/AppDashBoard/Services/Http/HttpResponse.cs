/*
 * Holds the status code and body text that HttpService.SendAsync returns.
 */
using System.Net;

namespace AppDashBoard.Services.Http
{
    public class HttpResponse
    {
        public HttpStatusCode Code { get; set; }

        public string Content { get; set; }
    }
}
