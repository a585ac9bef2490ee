// Stand-in for UnityEngine.Networking (UnityWebRequest and its handlers): real HTTP through HttpClient,
// run on a background task; the coroutine loop polls isDone on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandlerRaw
    {
        public byte[] data { get; }
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandlerBuffer
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) => webRequest = request;
        /// <summary>
        /// Reading isDone here can block the caller for up to a frame while the exchange runs,
        /// unlike Unity, where the property returns at once.
        /// </summary>
        public override bool isDone => webRequest.isDone || webRequest.WaitFrame();
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient Client = new() { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> _headers = new();
        private readonly CancellationTokenSource _cancel = new();
        private volatile bool _isDone;
        private readonly ManualResetEventSlim _finished = new();

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandlerRaw uploadHandler { get; set; }
        public DownloadHandlerBuffer downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => _isDone;

        /// <summary>
        /// Waits up to one frame (1/60 s) of real time for the answer, so that frames keep pace with real time while a
        /// request is pending (as in the player) and a scripted `wait` sees a local server's answer.
        /// </summary>
        internal bool WaitFrame() => _finished.Wait(TimeSpan.FromSeconds(1 / 60.0));

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string url) =>
            new(url, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>
        /// Here any name and value are stored without a check, and a header set twice keeps its
        /// last value. Unity instead rejects some system headers and any call made after the
        /// request is sent.
        /// </summary>
        public void SetRequestHeader(string name, string value) => _headers[name] = value;

        /// <summary>
        /// A second call here starts a second exchange on the same request, unlike Unity, which
        /// throws when a request is sent twice.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task.Run(Exchange);
            return new UnityWebRequestAsyncOperation(this);
        }

        private async Task Exchange()
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data ?? Array.Empty<byte>());
                foreach (var (name, value) in _headers)
                    if (!message.Headers.TryAddWithoutValidation(name, value))
                    {
                        message.Content ??= new ByteArrayContent(Array.Empty<byte>());
                        message.Content.Headers.Remove(name);
                        message.Content.Headers.TryAddWithoutValidation(name, value);
                    }
                using var response = await Client.SendAsync(message, _cancel.Token);
                responseCode = (long)response.StatusCode;
                var body = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
                if (downloadHandler != null) downloadHandler.data = body;
                if (response.IsSuccessStatusCode) result = Result.Success;
                else { result = Result.ProtocolError; error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}"; }
            }
            catch (OperationCanceledException)
            {
                result = Result.ConnectionError;
                error = "Request aborted";
            }
            catch (HttpRequestException e) { result = Result.ConnectionError; error = "Cannot connect to destination host: " + e.Message; }
            catch (Exception e) { result = Result.DataProcessingError; error = e.Message; }
            _isDone = true;
            _finished.Set();
        }

        /// <summary>Aborts an exchange still running.</summary>
        public void Dispose() => _cancel.Cancel();
    }
}
