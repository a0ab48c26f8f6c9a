// Stand-in for UnityEngine.Networking: UnityWebRequest does real HTTP with System.Net.Http.HttpClient;
// a coroutine that yields its SendWebRequest() waits until the answer has come. Written from the
// game's callers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }

        /// <summary>
        /// Dispose is empty in this stub, while Unity's download handler frees its native buffer
        /// here.
        /// </summary>
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task _task;

        internal UnityWebRequestAsyncOperation(Task task)
        {
            _task = task;
        }

        public override bool isDone
        {
            get { return _task.IsCompleted; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        static readonly HttpClient _client = new HttpClient();

        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public Result result { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public bool isNetworkError
        {
            get { return result == Result.ConnectionError || result == Result.DataProcessingError; }
        }

        public bool isHttpError
        {
            get { return result == Result.ProtocolError; }
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return new UnityWebRequest(uri, "PUT")
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData)),
                downloadHandler = new DownloadHandlerBuffer()
            };
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers[name] = value;
        }

        /// <summary>
        /// A second call simply starts another request in this stub, whereas Unity throws when a
        /// request has already been sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            result = Result.InProgress;
            return new UnityWebRequestAsyncOperation(Send());
        }

        async Task Send()
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (uploadHandler != null && uploadHandler.data != null)
                        message.Content = new ByteArrayContent(uploadHandler.data);
                    foreach (var header in _headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                        {
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    // Because of ConfigureAwait(false), the body, response code, error and result
                    // are written on a thread-pool thread when the task ends, not on the main
                    // thread as in Unity.
                    using (var response = await _client.SendAsync(message).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (downloadHandler != null)
                            downloadHandler.data = body;
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400)
                        {
                            error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                            result = Result.ProtocolError;
                        }
                        else
                        {
                            result = Result.Success;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                result = Result.ConnectionError;
            }
        }

        public void Dispose()
        {
            if (uploadHandler != null)
                uploadHandler.Dispose();
            if (downloadHandler != null)
                downloadHandler.Dispose();
        }
    }
}
