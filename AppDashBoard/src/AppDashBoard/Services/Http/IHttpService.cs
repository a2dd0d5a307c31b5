/*
 * Declares the app's HTTP client contract. It covers a settable base address, a connection-failure
 * event, and GET and POST overloads that return either HttpResponse or raw strings. It also covers
 * per-URL cookie handling, token retrieval, and file uploads from a path or a byte array.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace AppDashBoard.Services.Http
{
    /// <summary>
    /// The handler receives the concrete HttpService, not IHttpService, so subscribers depend on
    /// that class.
    /// </summary>
    public delegate void ConnectionFailedHandler(HttpService sender, ExceptionEventArgs args);

    public interface IHttpService
    {
        Uri BaseAddress { get; set; }

        event ConnectionFailedHandler ConnectionFailed;

        /// <summary>
        /// Both urlApi and headers default to null, so callers can pass only the sub-URL.
        /// </summary>
        Task<string> CallHttpGetApi(string subURL, string urlApi = null, Headers headers = null);

        Task<string> CallHttpPostApi(string subURL, Dictionary<string, object> dict, string urlApi = null, Headers headers = null);

        bool CheckConnection();

        Task<HttpResponse> GetAsync(string url);

        Task<HttpResponse> GetAsync(string url, Headers additionalHeaders);



        Task<HttpResponse> PostAsync(string url, Dictionary<string, object> data, Headers additionalHeaders);

        Task<HttpResponse> PostAsync(string url, string content, string mediaType, Headers additionalHeaders);

        Task<HttpResponse> PostAsync(string url, Dictionary<string, object> data);

        Task<HttpResponse> PostAsync(string url, string content, string mediaType);


        Task<HttpResponse> PostNoneAuthenAsync(string url, Dictionary<string, object> data);

        /// <summary>
        /// Takes a prepared HttpRequestMessage, such as one built by DefaultRequest below.
        /// </summary>
        Task<HttpResponse> SendAsync(HttpRequestMessage request);

        HttpRequestMessage DefaultRequest(HttpMethod method, string url, Headers headers = null);

        void SetCookie(String url, String cookie);

        string GetCookie(String url);

        void ClearCookie(String url);

        Task GetTokenAuthentication();

        Task<string> PostUploadFileAsync(string url, string fileName, string path, IDictionary<string, string> keyValuePairs = null);

        /// <summary>
        /// Byte-array overload of the path-based upload, for file contents already in memory;
        /// keyValuePairs defaults to null.
        /// </summary>
        Task<string> PostUploadFileAsync(string url, string fileName, byte[] b, IDictionary<string, string> keyValuePairs = null);

        Task<string> UploadFileAlfresco(string nameFile, string pathFile, byte[] byteFile = null, IDictionary<string, string> keyValuePairs = null);

    }
}
