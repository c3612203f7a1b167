// Stand-in for Unity's WWW and WWWForm: real HTTP requests through HttpClient. The request
// starts in the constructor and runs in the background; isDone turns true when the reply (or
// the failure) is in. `yield return www` in a coroutine waits until then: WWW is a
// CustomYieldInstruction that keeps the coroutine waiting, a frame at a time, while the reply is
// pending.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly Task _task;
        private byte[] _bytes = new byte[0];
        private string _error;
        private Texture2D _texture;

        public WWW(string url)
            : this(url, new HttpRequestMessage(HttpMethod.Get, url))
        {
        }

        public WWW(string url, WWWForm form)
            : this(url, Post(url, form.Data(), form.Headers()))
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
            : this(url, Post(url, postData, headers))
        {
        }

        private WWW(string url, HttpRequestMessage request)
        {
            this.url = url;
            _task = Task.Run(() => Send(request));
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return _task.IsCompleted; }
        }

        /// <summary>Null while pending and on success; otherwise the failure, e.g. "404 Not Found".</summary>
        public string error
        {
            get { return isDone ? _error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? _bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>The downloaded image; nothing is drawn, so it holds the image's size only.</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = Texture2D.FromImageBytes(bytes);
                }
                return _texture;
            }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public void Dispose()
        {
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        private static HttpRequestMessage Post(string url, byte[] data, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new ByteArrayContent(data ?? new byte[0]);
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        request.Content.Headers.Remove(header.Key);
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            return request;
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }
    }

    /// <summary>Form fields sent url-encoded, as a web form posts them.</summary>
    public class WWWForm
    {
        private readonly StringBuilder _data = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (_data.Length > 0)
            {
                _data.Append('&');
            }
            _data.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        internal byte[] Data()
        {
            return Encoding.UTF8.GetBytes(_data.ToString());
        }

        internal Dictionary<string, string> Headers()
        {
            return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        }
    }
}
