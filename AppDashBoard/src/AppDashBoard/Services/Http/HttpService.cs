/*
 * Wraps one shared HttpClient for the app's form, string and multipart requests, adding a JSON
 * Accept header and any caller headers to each request. Every GetAsync/PostAsync overload funnels
 * into SendAsync, which turns the reply into an HttpResponse. On a 401, SendAsync fetches a new
 * access token with GetTokenAuthentication, stores it in App.AccessToken and retries once with a
 * Bearer header. CallHttpGetApi and CallHttpPostApi sit on top: they check connectivity, add the
 * stored token as a Bearer header, prefix the API base URL and return only the body. File uploads
 * either post multipart content directly or hand off to the CrossFileManager plugin, and request
 * failures are reported through ConnectionFailed.
 */
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Member;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.Services.Http
{
    public class HttpService : IHttpService
    {
        /// <summary>
        /// One client serves the whole lifetime of the service, so BaseAddress, the timeout and the
        /// handler settings apply to every request it sends.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// The handler has UseCookies turned off, so this container isn't attached to requests
        /// automatically. It is only read and written through GetCookie, SetCookie and ClearCookie.
        /// </summary>
        private readonly CookieContainer _cookieContainer;
        private readonly IStringProblems stringProblems;
        public const string Url_Web = "http://portal.example/App.Portal/website/";
        /// <summary>
        /// This is the default base for CallHttpGetApi, CallHttpPostApi and
        /// FirebaseService.InsertToken. Sub-paths are appended by plain string concatenation, so
        /// they need a leading slash.
        /// </summary>
        public const string Url_Api = "http://portal.example/App.Portal/ServiceAPI";

        /// <summary>
        /// Raised from SendAsync on an HttpRequestException and from both PostUploadFileAsync
        /// overloads on any exception; handlers get the exception and the URL.
        /// </summary>
        public event ConnectionFailedHandler ConnectionFailed;

        public HttpService(IStringProblems stringProblems)
        {
            this.stringProblems = stringProblems;
            _cookieContainer = new CookieContainer();
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = true,
                UseCookies = false,
                CookieContainer = _cookieContainer,
                UseProxy = true
            };

            // gzip and deflate are requested only where the platform handler can decode them.
            if (handler.SupportsAutomaticDecompression)
            {
                handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            }

            _httpClient = new HttpClient(handler);
            // The 25-second limit covers every call on this client, including the token request
            // and the retry after a 401.
            _httpClient.Timeout = TimeSpan.FromSeconds(25);
        }

        /// <summary>
        /// HttpClient rejects changes to BaseAddress once it has sent a request, so set this before
        /// the first call.
        /// </summary>
        public Uri BaseAddress
        {
            get { return _httpClient.BaseAddress; }
            set { _httpClient.BaseAddress = value; }
        }

        public async Task<HttpResponse> GetAsync(string url)
        {
            var request = DefaultRequest(HttpMethod.Get, url);
            return await SendAsync(request);
        }

        public async Task<HttpResponse> GetAsync(string url, Headers additionalHeaders)
        {
            var request = DefaultRequest(HttpMethod.Get, url, additionalHeaders);
            return await SendAsync(request);
        }

        /// <summary>
        /// Form-encodes data. A null dictionary makes CustomFormUrlEncodedContent throw
        /// ArgumentNullException, unlike the headers overload below, which sends no body for null.
        /// </summary>
        public async Task<HttpResponse> PostAsync(string url, Dictionary<string, object> data)
        {
            var request = DefaultRequest(HttpMethod.Post, url);
            request.Content = new CustomFormUrlEncodedContent(data);

            return await SendAsync(request);
        }

        public async Task<HttpResponse> PostAsync(string url, Dictionary<string, object> data, Headers additionalHeaders)
        {
            var request = DefaultRequest(HttpMethod.Post, url, additionalHeaders);
            if (data != null)
                request.Content = new CustomFormUrlEncodedContent(data);

            return await SendAsync(request);
        }

        public async Task<HttpResponse> PostAsync(string url, string content, string mediaType)
        {
            var request = DefaultRequest(HttpMethod.Post, url);
            request.Content = new StringContent(content, Encoding.UTF8, mediaType);

            return await SendAsync(request);
        }

        public async Task<HttpResponse> PostAsync(string url, string content, string mediaType, Headers additionalHeaders)
        {
            var request = DefaultRequest(HttpMethod.Post, url, additionalHeaders);
            request.Content = new StringContent(content, Encoding.UTF8, mediaType);

            return await SendAsync(request);
        }

        public string GetCookie(string url)
        {
            return _cookieContainer.GetCookieHeader(new Uri(url));
        }

        public void SetCookie(string url, string cookie)
        {
            // CookieContainer.SetCookies takes cookies separated by commas. A header like a=1;b=2
            // therefore becomes a=1,b=2 and is stored as two cookies.
            _cookieContainer.SetCookies(new Uri(url), cookie.Replace(";", ","));
        }

        public void ClearCookie(string url)
        {
            var cookies = _cookieContainer.GetCookies(new Uri(url));
            foreach (Cookie item in cookies)
            {
                // Setting Expires in the past marks each cookie expired so the container stops
                // returning it; nothing is removed directly.
                item.Expires = DateTime.Now.Subtract(TimeSpan.FromDays(1));
            }
        }

        /// <summary>
        /// Gets an access token with client credentials and stores it in App.AccessToken, which
        /// SendAsync and GetHeader_Authentication read. It returns quietly when there is no device
        /// instance ID, and it keeps the old token when the reply carries an Error. Exceptions are
        /// reported to App Center Crashes instead of being thrown.
        /// </summary>
        public async Task GetTokenAuthentication()
        {
            try
            {

                string client_id = "";
                var iDevice = DependencyService.Get<IDevice>();
                if (iDevice != null)
                {
                    client_id = iDevice.GetInstanceID();
                }

                if (string.IsNullOrEmpty(client_id))
                {
                    return;
                }
                // The secret is derived on the device from the client ID instead of being stored.
                string client_secret = GetSecretKeyByClientId(client_id);
                var dict = new Dictionary<string, object>
                {
                    { "grant_type","client_credentials" },
                    { "client_id", client_id },
                    { "client_secret", client_secret }
                };
                var url = "http://192.168.1.124:8007/ServiceApi/getToken";
                // This goes through SendAsync like any other post, so a non-200 reply yields empty
                // content and no token is set.
                var response = await PostAsync(url, dict);
                if (!string.IsNullOrEmpty(response.Content))
                {
                    var res = JsonConvert.DeserializeObject<TokenAccessModel>(response.Content);
                    if (res != null)
                    {
                        if (string.IsNullOrEmpty(res.Error))
                        {
                            App.AccessToken = res.AccessToken;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>() { { "url", "/getToken" } };
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Builds a request with Accept: application/json plus each caller header.
        /// TryAddWithoutValidation skips header-format checks, so values such as a prebuilt Bearer
        /// string are added as they are. A header that can't be added is dropped instead of
        /// throwing.
        /// </summary>
        public HttpRequestMessage DefaultRequest(HttpMethod method, string url, Headers headers = null)
        {
            var request = new HttpRequestMessage(method, url);
            request.Headers.TryAddWithoutValidation("Accept", "application/json");
            if (headers != null)
            {
                foreach (var item in headers)
                {
                    request.Headers.TryAddWithoutValidation(item.Key, item.Value);
                }
            }
            return request;
        }

        /// <summary>
        /// Sends the request once and maps the reply to an HttpResponse. Only a 200 has its body
        /// read; other statuses return their code with empty content. A 401 triggers one token
        /// refresh and one retry. If that retry isn't a 200, or if an HttpRequestException occurs,
        /// the result is Code NoContent with empty content. Other exceptions, such as the
        /// cancellation thrown on a timeout, reach the caller.
        /// </summary>
        public async Task<HttpResponse> SendAsync(HttpRequestMessage request)
        {
            try
            {
                var response = await _httpClient.SendAsync(request);
                if (response.StatusCode != HttpStatusCode.Unauthorized)
                {
                    var body = string.Empty;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        body = await response.Content.ReadAsStringAsync();
                    }
                    var result = new HttpResponse
                    {
                        Code = response.StatusCode,
                        Content = body
                    };
                    return result;
                }

                await GetTokenAuthentication();
                // Nếu mà AccessToken hết hơn thì phải get token access và truyen lai header
                request = CreateDirectoryHelper.Clone(request);
                // The refreshed token replaces any Authorization header on the copy.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", App.AccessToken);
                response = await _httpClient.SendAsync(request);

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var body = await response.Content.ReadAsStringAsync();
                    var result = new HttpResponse
                    {
                        Code = response.StatusCode,
                        Content = body
                    };
                    return result;
                }
            }
            catch (HttpRequestException ex)
            {
                // Both the crash report and the event use the URL exactly as it was given.
                var properties = new Dictionary<string, string>() { { "url", request.RequestUri.OriginalString } };
                Crashes.TrackError(ex, properties);
                if (ConnectionFailed != null)
                {
                    ConnectionFailed(this, new ExceptionEventArgs(ex, request.RequestUri.OriginalString));
                }
            }

            // This is the fallback for a failed retry or a caught HttpRequestException; callers
            // can test for Code == NoContent.
            var rs = new HttpResponse
            {
                Code = HttpStatusCode.NoContent,
                Content = string.Empty
            };
            return rs;
        }

        /// <summary>
        /// Posts the file at path as the multipart part filedata, plus one string part for each
        /// extra pair. The post goes directly through the shared client, so it skips the Accept
        /// header and the 401 retry in SendAsync. The reply body is returned whatever the status.
        /// Any exception, including a missing file, raises ConnectionFailed and returns null.
        /// </summary>
        public async Task<string> PostUploadFileAsync(string url, string fileName, string path, IDictionary<string, string> keyValuePairs)
        {
            try
            {
                var m = new MultipartFormDataContent();
                var checkExitsFile = File.Exists(path);
                // Reads the whole file into memory before sending.
                var byteArrayContent = new ByteArrayContent(File.ReadAllBytes(path));
                m.Add(byteArrayContent, "filedata", fileName);
                if (keyValuePairs?.Count > 0)
                {
                    foreach (var item in keyValuePairs)
                    {
                        var valueContent = new StringContent(item.Value);
                        m.Add(valueContent, item.Key);
                    }
                }

                var response = await _httpClient.PostAsync(url, m);
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                ConnectionFailed?.Invoke(this, new ExceptionEventArgs(ex, url));
                return null;
            }
        }

        /// <summary>
        /// Uses the same multipart layout as the path overload but takes the file bytes directly;
        /// the parts are all built before the post starts.
        /// </summary>
        public async Task<string> PostUploadFileAsync(string url, string fileName, byte[] b, IDictionary<string, string> keyValuePairs)
        {
            try
            {
                HttpResponseMessage response = null;
                var content = new MultipartFormDataContent();
                Task.Run(() =>
                {
                    var bytesArrayContent = new ByteArrayContent(b);
                    content.Add(bytesArrayContent, "filedata", fileName);
                    if (keyValuePairs?.Count > 0)
                    {
                        foreach (var item in keyValuePairs)
                        {
                            var valueContent = new StringContent(item.Value);
                            content.Add(valueContent, item.Key);
                        }
                    }
                }).Wait();
                response = await _httpClient.PostAsync(url, content: content);
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                ConnectionFailed?.Invoke(this, new ExceptionEventArgs(ex, url));
                return null;
            }
        }

        /// <summary>
        /// Takes the same path through SendAsync as PostAsync(url, data), so a 401 still leads to a
        /// token request and a Bearer retry.
        /// </summary>
        public async Task<HttpResponse> PostNoneAuthenAsync(string url, Dictionary<string, object> data)
        {
            var request = DefaultRequest(HttpMethod.Post, url);
            request.Content = new CustomFormUrlEncodedContent(data);
            return await SendAsync(request);
        }

        /// <summary>
        /// Hands an upload to the CrossFileManager plugin and exposes its callback as a task. The
        /// bytes are used when given; otherwise the file at pathFile is uploaded. The task
        /// completes only when FileUploadCallback fires: a 200 yields the plugin's DataResult, and
        /// every other status yields null.
        /// </summary>
        public Task<string> UploadFileAlfresco(string nameFile, string pathFile, byte[] byteFile, IDictionary<string, string> keyValuePairs)
        {
            var url = "http://192.168.1.124:8007/ServiceApi/api/UploadFileAlfrescoFTP";
            IUploadFile uploadFile;
            if (byteFile != null)
            {
                uploadFile = CrossFileManager.Current.CreateFileUpload(url, nameFile, byteFile, null, keyValuePairs);
            }
            else
            {
                uploadFile = CrossFileManager.Current.CreateFileUpload(url, nameFile, pathFile, null, keyValuePairs);
            }
            var task = new TaskCompletionSource<string>();
            uploadFile.FileUploadCallback += (file, obj) =>
            {
                var f = file as IUploadFile;
                switch (obj.StatusCode)
                {
                    case FileStatus.S200_Ok:
                        {
                            task.SetResult(f.DataResult);
                            break;
                        }
                    case FileStatus.E401_Unauthorized:
                        {
                            task.SetResult(null);
                            break;
                        }
                    default:
                        {
                            task.TrySetResult(null);
                            break;
                        }
                }
            };

            // Progress events get an empty handler, so upload progress is not reported.
            uploadFile.FileUploadProgress += (eve, obj) =>
            {
            };
            CrossFileManager.Current.StartUploadFile(uploadFile);
            return task.Task;
        }

        /// <summary>
        /// Joins the client ID and a fixed string with @ and passes the result to
        /// stringProblems.EncodeTo64. GetTokenAuthentication sends the output as client_secret.
        /// </summary>
        public string GetSecretKeyByClientId(string clientId)
        {
            var strPass = "YOUR_CLIENT_SECRET_SALT";
            var strNew = clientId + "@" + strPass;
            return stringProblems.EncodeTo64(strNew);
        }

        /// <summary>
        /// Returns only the body of a GET to urlApi + subURL, or to Url_Api + subURL when urlApi is
        /// null or empty; a subURL of /api/X is placed straight after the base. Returns null when
        /// offline or when building or sending the request throws. A failure that SendAsync absorbs
        /// comes back as empty content.
        /// </summary>
        public async Task<string> CallHttpGetApi(string subURL, string urlApi = null, Headers headers = null)
        {
            try
            {
                if (!CheckConnection())
                {
                    return null;
                }
                // The stored token is added to the caller's own Headers object, which is changed
                // in place.
                headers = GetHeader_Authentication(headers);
                urlApi = string.IsNullOrEmpty(urlApi) ? Url_Api : urlApi;
                var url = urlApi + subURL;
                var response = await GetAsync(url, headers);
                if (response != null)
                {
                    return response.Content;
                }
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// Follows the same flow as CallHttpGetApi but with a form-encoded body. A null dict sends
        /// no body, because the headers overload of PostAsync skips it.
        /// </summary>
        public async Task<string> CallHttpPostApi(string subURL, Dictionary<string, object> dict, string urlApi = null, Headers headers = null)
        {
            try
            {
                if (!CheckConnection())
                {
                    return null;
                }
                headers = GetHeader_Authentication(headers);
                urlApi = string.IsNullOrEmpty(urlApi) ? Url_Api : urlApi;
                var url = urlApi + subURL;
                var response = await PostAsync(url, dict, headers);
                if (response != null)
                {
                    return response.Content;
                }
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        private Headers GetHeader_Authentication(Headers headers = null)
        {
            if (headers == null)
            {
                headers = new Headers();
            }
            var tokenaccess = App.AccessToken;
            if (!string.IsNullOrEmpty(tokenaccess))
            {
                // HttpRequestHeader.Authorization.ToString() gives the name Authorization. Add
                // throws if the caller already passed that key, and the CallHttp methods catch
                // this and return null. No header is added while App.AccessToken is empty.
                headers.Add(HttpRequestHeader.Authorization.ToString(), "Bearer " + tokenaccess);
            }
            return headers;
        }

        /// <summary>
        /// Only Internet and ConstrainedInternet count as connected; Local, None and Unknown all
        /// return false.
        /// </summary>
        public bool CheckConnection()
        {
            var current = Connectivity.NetworkAccess;
            bool isConnected = false;
            switch (current)
            {
                case NetworkAccess.Internet:
                    isConnected = true;
                    break;

                case NetworkAccess.ConstrainedInternet:
                    isConnected = true;
                    break;

                case NetworkAccess.Unknown:
                    break;

                case NetworkAccess.None:
                    break;

                case NetworkAccess.Local:
                    break;
                default:
                    break;
            }
            return isConnected;
        }
    }
}
