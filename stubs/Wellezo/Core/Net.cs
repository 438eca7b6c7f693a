// Stand-in for the services SDK's network layer (Wellezo.Core.Net): the web client, the net package and its online check.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Wellezo.Core.Util;

namespace Wellezo.Core.Net
{
    public enum WebMethod { Get }

    public interface IWebResponse
    {
        int StatusCode { get; }
        string Text { get; }
        string GetHeader(string name);
    }

    public interface INetWebClient
    {
        bool HasHost { get; }
        Task<IWebResponse> Request(WebMethod method, string url, IDictionary<string, string> headers, int timeoutSeconds);
    }

    public interface INetStatus
    {
        void StartPeriodicCheck();
    }

    public interface INetPackage
    {
        INetStatus NetStatus { get; }
        INetWebClient WebClient { get; }
    }

    public class NetSettings
    {
        public int CheckIntervalSeconds { get; set; } = 10;
        public int CheckTimeoutSeconds { get; set; } = 5;
    }

    // Sends the SDK's requests over HTTP. The services host is a setting (GAME_SERVICES_URL, or ServicesUrl set by
    // the host): every request goes to that host with its own path and query, and with no host set it fails.
    public class UnityWebClient : INetWebClient
    {
        public static string ServicesUrl { get; set; } = Environment.GetEnvironmentVariable("GAME_SERVICES_URL");

        private static readonly HttpClient s_Http = new HttpClient();

        public UnityWebClient(NetSettings settings) { }

        public bool HasHost { get { return !string.IsNullOrEmpty(ServicesUrl); } }

        public async Task<IWebResponse> Request(WebMethod method, string url, IDictionary<string, string> headers, int timeoutSeconds)
        {
            if (!HasHost)
                throw new InvalidOperationException("no services host is set");
            string pathAndQuery = Uri.TryCreate(url, UriKind.Absolute, out Uri absolute) ? absolute.PathAndQuery : url;
            using (var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)))
            using (var request = new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(ServicesUrl), pathAndQuery)))
            {
                if (headers != null)
                    foreach (var header in headers)
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                using (HttpResponseMessage response = await s_Http.SendAsync(request, cancel.Token))
                    return new WebResponse((int)response.StatusCode, await response.Content.ReadAsStringAsync(cancel.Token),
                        response.Headers.ToDictionary(h => h.Key, h => h.Value.FirstOrDefault(), StringComparer.OrdinalIgnoreCase));
            }
        }

        private sealed class WebResponse : IWebResponse
        {
            private readonly Dictionary<string, string> m_Headers;

            public WebResponse(int statusCode, string text, Dictionary<string, string> headers)
            {
                StatusCode = statusCode;
                Text = text;
                m_Headers = headers;
            }

            public int StatusCode { get; private set; }
            public string Text { get; private set; }
            public string GetHeader(string name) { return m_Headers.TryGetValue(name, out string value) ? value : null; }
        }
    }

    // Online while the services host answers: assumed so while a host is set, then checked every interval. The
    // app has one check running: a newer one replaces it.
    public class NetStatus : INetStatus
    {
        private static NetStatus s_Current;
        private readonly INetWebClient m_Client;
        private readonly NetSettings m_Settings;
        private Timer m_Timer;

        public NetStatus(INetWebClient client, NetSettings settings)
        {
            m_Client = client;
            m_Settings = settings;
        }

        public static bool Online { get { return s_Current != null && s_Current.IsOnline; } }

        public bool IsOnline { get; private set; }

        public void StartPeriodicCheck()
        {
            if (s_Current != null && s_Current.m_Timer != null)
                s_Current.m_Timer.Dispose();
            s_Current = this;
            IsOnline = m_Client.HasHost;
            m_Timer = new Timer(_ => Check(), null, 0, m_Settings.CheckIntervalSeconds * 1000);
        }

        private async void Check()
        {
            try
            {
                await m_Client.Request(WebMethod.Get, "/", null, m_Settings.CheckTimeoutSeconds);
                IsOnline = true;
            }
            catch (Exception)
            {
                IsOnline = false;
            }
        }
    }

    public class NetPackage : INetPackage
    {
        public NetPackage(INetWebClient webClient, IThreadDispatcher dispatcher, NetSettings settings)
        {
            WebClient = webClient;
            NetStatus = new NetStatus(webClient, settings);
        }

        public INetStatus NetStatus { get; private set; }
        public INetWebClient WebClient { get; private set; }
    }
}
