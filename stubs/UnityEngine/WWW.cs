// Stand-in for the Unity engine's WWW and WWWForm.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        // application/x-www-form-urlencoded
        public byte[] data
        {
            get
            {
                var body = new StringBuilder();
                foreach (var f in m_fields)
                {
                    if (body.Length > 0) body.Append('&');
                    body.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }

    // Posts the form at once on a background task; poll isDone, then read error or text.
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private volatile bool m_done;
        private string m_error;
        private byte[] m_bytes = new byte[0];

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            byte[] body = form.data;
            Task.Run(() => Send(body));
        }

        public string url { get; private set; }
        public bool isDone { get { return m_done; } }

        // Null on success; the status line ("500 Internal Server Error") or the failure's message.
        public string error { get { return m_done ? m_error : null; } }
        public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; } }

        private async Task Send(byte[] body)
        {
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Content = new ByteArrayContent(body);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token))
                    {
                        m_bytes = await response.Content.ReadAsByteArrayAsync(m_cancel.Token);
                        if (!response.IsSuccessStatusCode)
                            m_error = (int)response.StatusCode + " " + (response.ReasonPhrase ?? response.StatusCode.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            m_done = true;
        }

        // Abandons a request still under way.
        public void Dispose()
        {
            m_cancel.Cancel();
        }
    }
}
