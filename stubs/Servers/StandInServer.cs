// Stand-in for the game server's batch endpoint (/server/sapi/batch.php) and the services backend's location/ip:
// one small HTTP server on 127.0.0.1, started by a test or the host.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

public sealed class StandInServer : IDisposable
{
    private readonly HttpListener m_Listener = new HttpListener();
    private readonly string m_Salt;
    private readonly Dictionary<string, int> m_NextR = new Dictionary<string, int>();
    private readonly Dictionary<string, JsonNode> m_Users = new Dictionary<string, JsonNode>();

    // The batch hash joins the fields' values, in key order, with the salt between them.
    public StandInServer(string salt)
    {
        m_Salt = salt;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Listener.Prefixes.Add(Url + "/");
        m_Listener.Start();
        Task.Run(Serve);
    }

    public string Url { get; private set; }

    public void Dispose() { m_Listener.Close(); }

    private async Task Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await m_Listener.GetContextAsync(); }
            catch (Exception) { return; }
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath, body = new StreamReader(request.InputStream).ReadToEnd();
            string appId = request.Headers["app-id"];
            try
            {
                if (path == "/server/sapi/batch.php" && request.HttpMethod == "POST")
                    Reply(context, 200, Batch(HttpUtility.ParseQueryString(body)));
                else if (path != "/location/ip")
                    Reply(context, 404, null, "no such service");
                else if (string.IsNullOrEmpty(appId))
                    Reply(context, 400, null, "missing app id");
                else
                    Reply(context, 200, new JsonObject { ["ip"] = request.RemoteEndPoint.Address.ToString(), ["app_id"] = appId });
            }
            catch (Exception e)
            {
                Reply(context, 500, null, e.Message);
            }
        }
    }

    private static void Reply(HttpListenerContext context, int status, JsonNode answer, string error = null)
    {
        context.Response.StatusCode = status;
        if (error != null)
            context.Response.Headers["error-message"] = error;
        byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "" : answer.ToJsonString());
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    // Checks the hash and the player's r, then answers each operation in sort order: set_user stores the player's
    // data, get_user returns it.
    private JsonNode Batch(NameValueCollection form)
    {
        string pid = form["primary_zid"], batch = form["batch"];
        string[] keys = form.AllKeys.Where(k => k != "h").OrderBy(k => k, StringComparer.Ordinal).ToArray();
        string hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(string.Join(m_Salt, keys.Select(k => form[k]))))).ToLowerInvariant();
        if (string.IsNullOrEmpty(pid) || batch == null || hash != form["h"])
            return Error("Bad request", null);
        int expected = m_NextR.GetValueOrDefault(pid, 1);
        if (form["r"] != expected.ToString())
            return Error("Wrong r value", expected);
        m_NextR[pid] = expected + 1;
        var response = new JsonArray();
        foreach (JsonNode op in JsonNode.Parse(batch).AsArray().OrderBy(op => (int)op["sort_order"]))
        {
            string type = (string)op["type"];
            var entry = new JsonObject { ["type"] = type, ["sort_order"] = op["sort_order"].DeepClone() };
            if (type == "set_user")
                m_Users[pid] = op["user_data"]?.DeepClone();
            else
                entry["user_data"] = m_Users.GetValueOrDefault(pid)?.DeepClone();
            response.Add(entry);
        }
        return new JsonObject { ["response"] = response, ["next_requestId"] = expected + 1 };
    }

    private static JsonNode Error(string message, int? nextRequestId)
    {
        return new JsonObject { ["error"] = new JsonObject { ["message"] = message }, ["next_requestId"] = nextRequestId };
    }
}
