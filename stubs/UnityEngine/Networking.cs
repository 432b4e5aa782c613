// Stand-in for Unity's web requests (WWWForm, WWW, UnityWebRequest): real HTTP through one shared HttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Form fields, sent as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    /// <summary>One HTTP exchange running in the background; its fields are final once task is done.</summary>
    internal sealed class WebCall
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        bool aborted;
        public readonly Task task;
        public long status;
        public byte[] body = new byte[0];
        public string error;
        public bool networkError;

        public WebCall(string url, WWWForm form, int timeoutSeconds)
        {
            if (timeoutSeconds > 0)
            {
                cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            }
            task = Run(url, form);
        }

        public bool Done
        {
            get { return task.IsCompleted; }
        }

        public void Abort()
        {
            aborted = true;
            cancel.Cancel();
        }

        async Task Run(string url, WWWForm form)
        {
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url))
                {
                    if (form != null)
                    {
                        message.Content = new ByteArrayContent(form.data);
                        message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                    {
                        body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                        status = (long)response.StatusCode;
                        if (status >= 400)
                        {
                            error = "HTTP/1.1 " + status + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                networkError = true;
                error = e is OperationCanceledException ? (aborted ? "Request aborted" : "Request timeout") : e.Message;
            }
        }
    }

    /// <summary>Starts at once: GET for a url alone, POST with a form. A coroutine can yield it.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebCall call;

        public WWW(string url)
        {
            call = new WebCall(url, null, 0);
        }

        public WWW(string url, WWWForm form)
        {
            call = new WebCall(url, form, 0);
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public bool isDone
        {
            get { return call.Done; }
        }

        /// <summary>null while running or on success.</summary>
        public string error
        {
            get { return isDone ? call.error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? call.body : new byte[0]; }
        }

        /// <summary>The body as UTF-8 text; "" while running or when nothing came back.</summary>
        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        public void Dispose()
        {
            call.Abort();
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly WWWForm form;
        WebCall call;

        UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
            downloadHandler = new DownloadHandler(this);
        }

        /// <summary>Seconds; a slower reply ends as a network error "Request timeout". 0 = no limit.</summary>
        public int timeout;

        public DownloadHandler downloadHandler { get; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData);
        }

        /// <summary>
        /// Each call starts a fresh exchange here, even when the request was already sent; Unity
        /// throws InvalidOperationException on a second SendWebRequest.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            call = new WebCall(url, form, timeout);
            return new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone
        {
            get { return call != null && call.Done; }
        }

        public bool isNetworkError
        {
            get { return isDone && call.networkError; }
        }

        public bool isHttpError
        {
            get { return isDone && call.status >= 400; }
        }

        public string error
        {
            get { return isDone ? call.error : null; }
        }

        internal byte[] Body
        {
            get { return isDone ? call.body : new byte[0]; }
        }

        public void Dispose()
        {
            if (call != null)
            {
                call.Abort();
            }
        }
    }

    public class DownloadHandler
    {
        readonly UnityWebRequest request;

        internal DownloadHandler(UnityWebRequest request)
        {
            this.request = request;
        }

        public string text
        {
            // This always decodes the body as UTF-8 and ignores any charset in the response's
            // Content-Type, which Unity's download handler honours.
            get { return Encoding.UTF8.GetString(request.Body); }
        }
    }

    /// <summary>Done when the request is; a coroutine yielding it waits for the reply.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }

        public override float progress
        {
            // Progress jumps straight from 0 to 1 at completion in this stub, while Unity reports
            // fractional progress as the transfer runs.
            get { return isDone ? 1f : 0f; }
        }
    }
}
