// Stand-in for Unity's web classes (UnityEngine.WWW, WWWForm, UnityEngine.Networking): only what the Mivarel scripts call.
// Requests are real. http goes only through the proxy named by the http_proxy (or HTTP_PROXY) setting, https only
// through the one named by https_proxy (or HTTPS_PROXY), read at request time; with none set nothing is sent and a
// network error is reported. https checks the server's certificate and name, as Unity does; a certificate that the
// system does not know is trusted when the standard SSL_CERT_FILE setting names a PEM file that holds it. file:// URLs
// and absolute paths read the file. A request is done once its answer (or failure) has arrived and at least one frame has passed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>One request in flight, shared by WWW and UnityWebRequest.</summary>
    internal sealed class WebTransfer
    {
        readonly int startFrame = Time.frameCount;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool finished;
        long received, expected = -1;

        public byte[] bytes = new byte[0];
        public long status;
        public string error;
        public bool networkError;

        public WebTransfer(string url, string method, byte[] body, IEnumerable<KeyValuePair<string, string>> headers, string defaultContentType)
        {
            var headerList = headers?.ToList() ?? new List<KeyValuePair<string, string>>();
            Interlocked.Increment(ref EngineHost.pendingWebRequests);
            Task.Run(() => Run(url, method, body, headerList, defaultContentType));
        }

        public bool isDone => finished && Time.frameCount != startFrame;
        public float progress => finished ? 1f : expected > 0 ? (float)Interlocked.Read(ref received) / expected : 0f;
        public void Cancel() => cancel.Cancel();

        async Task Run(string url, string method, byte[] body, List<KeyValuePair<string, string>> headers, string defaultContentType)
        {
            try
            {
                Uri uri = null;
                if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
                    Fail("Malformed URL: " + url);
                else if (uri.IsFile)
                    await ReadFile(uri.LocalPath);
                else if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                    Fail("Unsupported protocol: " + uri.Scheme);
                else
                    await Send(uri, method, body, headers, defaultContentType);
            }
            catch (OperationCanceledException) { Fail("Request aborted"); }
            catch (Exception e) { Fail("Cannot connect to destination host: " + e.Message); }
            finally
            {
                finished = true;
                Interlocked.Decrement(ref EngineHost.pendingWebRequests);
            }
        }

        void Fail(string message) { networkError = true; error = message; }

        async Task ReadFile(string path)
        {
            if (!File.Exists(path)) { Fail("Couldn't open file " + path); return; }
            bytes = await File.ReadAllBytesAsync(path, cancel.Token);
            status = 200;
        }

        async Task Send(Uri uri, string method, byte[] body, List<KeyValuePair<string, string>> headers, string defaultContentType)
        {
            string setting = uri.Scheme + "_proxy";
            string proxy = Environment.GetEnvironmentVariable(setting);
            if (string.IsNullOrWhiteSpace(proxy)) proxy = Environment.GetEnvironmentVariable(setting.ToUpperInvariant());
            if (string.IsNullOrWhiteSpace(proxy)) { Fail("Cannot connect to destination host: no " + setting + " is set"); return; }

            using var handler = new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true, ServerCertificateCustomValidationCallback = Trusted };
            using var client = new HttpClient(handler);
            using var request = new HttpRequestMessage(new HttpMethod(method), uri);
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", defaultContentType);
            }
            foreach (var h in headers)
            {
                if (request.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                request.Content ??= new ByteArrayContent(new byte[0]);
                request.Content.Headers.Remove(h.Key);
                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }

            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
            expected = response.Content.Headers.ContentLength ?? -1;
            using var stream = await response.Content.ReadAsStreamAsync(cancel.Token);
            var memory = new MemoryStream();
            var buffer = new byte[16384];
            int n;
            while ((n = await stream.ReadAsync(buffer, cancel.Token)) > 0)
            {
                memory.Write(buffer, 0, n);
                Interlocked.Add(ref received, n);
            }
            bytes = memory.ToArray();
            status = (long)response.StatusCode;
            if (status >= 400) error = (int)response.StatusCode + " " + response.ReasonPhrase;
        }

        static bool Trusted(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None) return true;
            string file = Environment.GetEnvironmentVariable("SSL_CERT_FILE");
            if (errors != SslPolicyErrors.RemoteCertificateChainErrors || string.IsNullOrEmpty(file) || !File.Exists(file)) return false;
            using var custom = new X509Chain();
            custom.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            custom.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            custom.ChainPolicy.CustomTrustStore.ImportFromPemFile(file);
            return custom.Build(certificate);
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebTransfer transfer;
        Texture2D cachedTexture;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            transfer = new WebTransfer(url, postData == null ? "GET" : "POST", postData, headers, "application/x-www-form-urlencoded");
        }

        public string url { get; }
        public override bool keepWaiting => !isDone;
        public bool isDone => transfer.isDone;
        public float progress => transfer.progress;
        /// <summary>Null while running and on success.</summary>
        public string error => isDone ? transfer.error : null;
        public byte[] bytes => isDone ? transfer.bytes : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                if (cachedTexture != null) return cachedTexture;
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                if (isDone) cachedTexture = t;
                return t;
            }
        }

        public void Dispose() => transfer.Cancel();
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal UnityWebRequest request;
        public byte[] data => request != null && request.isDone ? request.transfer.bytes : null;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.isDone;
        public override float progress => webRequest.transfer == null ? 0f : webRequest.transfer.progress;
    }

    public class UnityWebRequest : IDisposable
    {
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        DownloadHandler download;
        internal WebTransfer transfer;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            // Unlike Unity, whose two-argument constructor leaves downloadHandler null, this stub
            // always attaches a DownloadHandler here, so a request built this way still exposes
            // the response data and text once it is done.
            downloadHandler = new DownloadHandler();
        }

        /// <summary>Like Unity: the string is URL-encoded and sent as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string url, string postData)
        {
            var request = new UnityWebRequest(url, "POST");
            request.uploadHandler = new UploadHandlerRaw(string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData)))
                { contentType = "application/x-www-form-urlencoded" };
            return request;
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler
        {
            get => download;
            set { download = value; if (value != null) value.request = this; }
        }

        public void SetRequestHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            transfer = new WebTransfer(url, method, uploadHandler?.data ?? (method == "POST" ? new byte[0] : null), headers,
                uploadHandler?.contentType ?? "application/octet-stream");
            return new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone => transfer != null && transfer.isDone;
        public bool isNetworkError => isDone && transfer.networkError;
        public bool isHttpError => isDone && !transfer.networkError && transfer.status >= 400;
        public string error => isDone ? transfer.error : null;
        public long responseCode => isDone ? transfer.status : 0;

        public void Dispose() => transfer?.Cancel();
    }
}
