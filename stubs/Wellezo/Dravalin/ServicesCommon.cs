// Stand-in for the services SDK's common package (Wellezo.Dravalin.Services.Common): its settings and the services
// client, which sends its requests over HTTP to the base URL and reads the JSON answers.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Wellezo.Core.Net;

namespace Wellezo.Dravalin.Services.Common
{
    public class ServicesSettings
    {
        public ServicesSettings(string wellezoAppId, string baseUrl, int timeout)
        {
            WellezoAppId = wellezoAppId;
            BaseUrl = baseUrl;
            Timeout = timeout;
        }

        public string WellezoAppId { get; private set; }
        public string BaseUrl { get; private set; }
        public int Timeout { get; private set; }
    }

    public interface IServicesCommonPackage
    {
        IServiceClient Client { get; }
    }

    public class ServicesCommonPackage : IServicesCommonPackage
    {
        public ServicesCommonPackage(INetPackage net, ServicesSettings settings)
        {
            Client = new ServiceClient(net.WebClient, settings);
        }

        public IServiceClient Client { get; private set; }
    }

    public interface IServiceClient
    {
        Task<ServiceClientResult<Dictionary<string, object>>> RequestJson(string path, WebMethod method, Dictionary<string, object> parameters);
    }

    // Successful when the service answers 2xx with a JSON object.
    public class ServiceClientResult<T>
    {
        public ServiceClientResult(IWebResponse response, T value, bool successful)
        {
            Response = response;
            ResponseValue = value;
            IsSuccessful = successful;
        }

        public bool IsSuccessful { get; private set; }
        public T ResponseValue { get; private set; }
        public IWebResponse Response { get; private set; }
    }

    // Asks the services at the base URL, with the app id in the "app-id" header. The game passes no parameters.
    public class ServiceClient : IServiceClient
    {
        private readonly INetWebClient m_WebClient;
        private readonly ServicesSettings m_Settings;

        public ServiceClient(INetWebClient webClient, ServicesSettings settings)
        {
            m_WebClient = webClient;
            m_Settings = settings;
        }

        public async Task<ServiceClientResult<Dictionary<string, object>>> RequestJson(string path, WebMethod method, Dictionary<string, object> parameters)
        {
            string url = m_Settings.BaseUrl.TrimEnd('/') + "/" + path;
            var headers = new Dictionary<string, string> { { "app-id", m_Settings.WellezoAppId } };
            IWebResponse response = await m_WebClient.Request(method, url, headers, m_Settings.Timeout);
            Dictionary<string, object> value = null;
            if (response.StatusCode / 100 == 2)
            {
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(response.Text))
                        value = Read(doc.RootElement) as Dictionary<string, object>;
                }
                catch (JsonException) { }
            }
            return new ServiceClientResult<Dictionary<string, object>>(response, value, value != null);
        }

        private static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
