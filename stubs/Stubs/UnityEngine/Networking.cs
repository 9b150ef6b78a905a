// Stand-in for the Unity engine's web requests: UnityWebRequest really sends over HTTP (HttpClient);
// a coroutine that yields SendWebRequest() resumes once the answer is in.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        /// <summary>Time is simulated, so a frame gives the answer up to a second of real time to come in.</summary>
        internal override bool isDone => task.Wait(TimeSpan.FromSeconds(1));
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// A request that gets no answer within 10 seconds fails as a network error, while Unity's
        /// UnityWebRequest has no timeout unless its timeout property is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly HttpRequestMessage request;
        string contentType = "application/x-www-form-urlencoded";

        UnityWebRequest(string uri, HttpMethod method) => request = new HttpRequestMessage(method, uri);

        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, HttpMethod.Post)
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData)))
            };
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            if (name.Equals("content-type", StringComparison.OrdinalIgnoreCase))
            {
                contentType = value;
            }
            else
            {
                request.Headers.TryAddWithoutValidation(name, value);
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            request.Content = new ByteArrayContent(uploadHandler?.data ?? new byte[0]);
            request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        async Task Send()
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.InnerException?.Message ?? e.Message;
            }
        }

        public void Dispose() => request.Dispose();
    }
}
