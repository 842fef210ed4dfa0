// Stand-in for the game engine: its web requests (WWW and UnityWebRequest), which do their real
// work over HTTP on a background task; the caller polls isDone or yields the request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    // One HTTP exchange, run on a background task.
    sealed class HttpExchange
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;

        public byte[] data = new byte[0];
        public string error;
        public long responseCode;
        public Dictionary<string, string> headers = new Dictionary<string, string>();

        public bool isDone => done;

        public void Start(string method, string url, byte[] body, Dictionary<string, string> requestHeaders, int timeoutSeconds)
        {
            if (timeoutSeconds > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            Task.Run(async () =>
            {
                try
                {
                    using var request = new HttpRequestMessage(new HttpMethod(method), url);
                    if (body != null) request.Content = new ByteArrayContent(body);
                    foreach (KeyValuePair<string, string> header in requestHeaders)
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                            request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    using HttpResponseMessage response = await client.SendAsync(request, cancel.Token);
                    data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    responseCode = (long)response.StatusCode;
                    var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var header in response.Headers) received[header.Key] = string.Join(", ", header.Value);
                    foreach (var header in response.Content.Headers) received[header.Key] = string.Join(", ", header.Value);
                    headers = received;
                    if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                }
                catch (Exception e)
                {
                    // An Abort or Dispose also ends the request here and reports "Request
                    // timeout", whereas Unity reports an aborted request as "Request aborted".
                    error = e is OperationCanceledException ? "Request timeout" : e.Message;
                }
                finally
                {
                    done = true;
                }
            });
        }

        public void Abort() => cancel.Cancel();
    }

    public class DownloadHandler
    {
        internal HttpExchange exchange;

        public byte[] data => exchange?.data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        internal byte[] payload;

        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbPOST = "POST";

        readonly string url;
        readonly string method;
        readonly UploadHandler uploadHandler;
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        HttpExchange exchange;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; }

        // null while the request runs and when it succeeded
        public string error => exchange != null && exchange.isDone ? exchange.error : null;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            var headers = new Dictionary<string, string>(requestHeaders);
            if (uploadHandler?.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
            exchange = new HttpExchange();
            if (downloadHandler != null) downloadHandler.exchange = exchange;
            exchange.Start(method, url, uploadHandler?.payload, headers, timeout);
            EngineLoop.WhenDone(() => exchange.isDone, operation);
            return operation;
        }

        public Dictionary<string, string> GetResponseHeaders() => exchange != null && exchange.isDone ? exchange.headers : null;

        public void Abort() => exchange?.Abort();

        public void Dispose() => exchange?.Abort();
    }
}

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpExchange exchange = new HttpExchange();

        public WWW(string url)
        {
            exchange.Start("GET", url, null, new Dictionary<string, string>(), 0);
        }

        public bool isDone => exchange.isDone;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? exchange.error : null;

        // The downloaded image; data that is no PNG gives a small blank placeholder.
        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                LoadImageIntoTexture(texture);
                return texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] data = isDone ? exchange.data : new byte[0];
            // For data that is not an image, Unity gives a small image of a question mark, not
            // this blank one.
            if (!texture.LoadImage(data)) texture.LoadImage(new Texture2D(8, 8).EncodeToPNG());
        }

        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);

        public void Dispose() => exchange.Abort();
    }
}
