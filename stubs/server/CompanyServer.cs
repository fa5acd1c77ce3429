// Stand-in for the company's web server behind Config.API_URL (written for this project; not the
// company's code): licence check (always refused), catalogue, proposals and assets over HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Runs an HttpListener whose background thread takes one request at a time and passes it to
/// Handle, which routes on method, path and path segments. Start must be called after the
/// constructor and before any request is made. The catalogue is read once, in Start. The public
/// lists and dictionaries record what clients sent, and tests read them while the server thread is
/// writing. Dispose closes the listener, which ends the loop.
/// </summary>
public class CompanyServer : IDisposable
{
    public string BaseUrl;
    public List<string> Requests = new List<string>();
    // The body of the last licence check: what the application sent.
    public string AuthBody;
    // Writes each request to standard output (the program run from a terminal).
    public bool Log;
    public Dictionary<string, string> Proposals = new Dictionary<string, string>();
    public Dictionary<string, byte[]> ProposalImages = new Dictionary<string, byte[]>();
    // The project id each proposal was sent for (its Proposalid header).
    public Dictionary<string, string> ProposalProjects = new Dictionary<string, string>();

    /// <summary>
    /// The folder next to the built assembly, holding catalog.json and an assets subfolder.
    /// </summary>
    string dataDir = Path.Combine(Path.GetDirectoryName(typeof(CompanyServer).Assembly.Location), "data");
    JsonNode catalog;
    HttpListener listener = new HttpListener();
    Thread thread;

    public CompanyServer(int port)
    {
        BaseUrl = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(BaseUrl + "/");
    }

    /// <summary>
    /// Binding port 0 lets the system pick a free loopback port. The listener is stopped again, so
    /// the returned port has nothing listening on it.
    /// </summary>
    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public void Start()
    {
        catalog = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "catalog.json")).Replace("{server}", BaseUrl));
        listener.Start();
        thread = new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // After Dispose closes the listener, GetContext throws, and returning ends the
                // thread.
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                Handle(ctx);
            }
        });
        // A background thread does not keep the process alive after Main returns.
        thread.IsBackground = true;
        thread.Start();
    }

    public void Dispose()
    {
        listener.Close();
    }

    void Handle(HttpListenerContext ctx)
    {
        string method = ctx.Request.HttpMethod;
        string path = ctx.Request.Url.AbsolutePath;
        byte[] body;
        using (MemoryStream ms = new MemoryStream())
        {
            // The body is read in full before routing, even for a GET.
            ctx.Request.InputStream.CopyTo(ms);
            body = ms.ToArray();
        }
        Requests.Add(method + " " + path);
        if (Log) Console.WriteLine(method + " " + path);
        // Splitting the path gives the segments that the routes count. "/api/app_data/x" gives
        // three segments, and "/api/app_data/x/101" gives four, with the product id in the fourth.
        string[] parts = path.Trim('/').Split('/');
        int status = 200;
        string type = "application/json";
        byte[] answer;

        if (method == "POST" && path == "/api/auth")
        {
            // Every licence check is refused with 401, whatever the body, and the body is kept for
            // the tests.
            status = 401;
            AuthBody = Encoding.UTF8.GetString(body);
            answer = Json(new JsonObject { ["success"] = false, ["message"] = "Licence not valid" });
        }
        else if (method == "GET" && parts.Length == 3 && parts[0] == "api" && parts[1] == "app_data")
        {
            // DeepClone is needed because a JsonNode can have only one parent. Attaching catalog
            // itself would work once and then throw on the next request.
            answer = Json(new JsonObject { ["data"] = catalog.DeepClone() });
        }
        else if (method == "GET" && parts.Length == 4 && parts[0] == "api" && parts[1] == "app_data")
        {
            JsonNode product = null;
            foreach (JsonNode item in catalog["items"].AsArray())
            {
                // A missing id casts to null and never matches. If two items share an id, the
                // later one wins.
                if ((string)item["id"] == parts[3]) product = item;
            }
            if (product == null) status = 404;
            answer = product == null ? Json(new JsonObject { ["error"] = "Not found" }) : Json(new JsonObject { ["data"] = product.DeepClone() });
        }
        else if (method == "POST" && path == "/api/proposal_data")
        {
            JsonNode quote = null;
            // An empty or malformed body leaves quote null, and only a JSON array is accepted.
            try { quote = JsonNode.Parse(body); } catch (Exception) { }
            if (quote is JsonArray)
            {
                // Ids count up from the number stored, so the first proposal is "1" and the second
                // "2". Nothing is ever removed, so ids do not repeat.
                string id = (Proposals.Count + 1).ToString();
                Proposals[id] = quote.ToJsonString();
                // This is null when the request has no Proposalid header.
                ProposalProjects[id] = ctx.Request.Headers["Proposalid"];
                answer = Json(new JsonObject { ["success"] = true, ["id"] = int.Parse(id) });
            }
            else
            {
                answer = Json(new JsonObject { ["success"] = false });
            }
        }
        else if (method == "POST" && parts.Length == 3 && parts[0] == "api" && parts[1] == "proposal_image")
        {
            // The image is keyed by the last path segment, and posting again to the same key
            // replaces it.
            ProposalImages[parts[2]] = body;
            answer = Json(new JsonObject { ["success"] = true });
        }
        else if (method == "GET" && parts.Length == 2 && parts[0] == "assets" && File.Exists(Path.Combine(dataDir, "assets", parts[1])))
        {
            answer = File.ReadAllBytes(Path.Combine(dataDir, "assets", parts[1]));
            // A name ending in .png is sent as image/png, and any other file as binary glTF.
            type = parts[1].EndsWith(".png") ? "image/png" : "model/gltf-binary";
        }
        else
        {
            status = 404;
            answer = Json(new JsonObject { ["error"] = "Not found" });
        }

        // Errors while writing, such as a client that has gone away, are swallowed so the
        // listening loop keeps running.
        try
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = answer.Length;
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }
        catch (Exception) { }
    }

    static JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static byte[] Json(JsonNode node)
    {
        return Encoding.UTF8.GetBytes(node.ToJsonString(Relaxed));
    }
}

/// <summary>
/// Serves on the port given as the first argument, or 5080, until Ctrl+C or process exit.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        using (CompanyServer server = new CompanyServer(port))
        {
            ManualResetEvent stop = new ManualResetEvent(false);
            // Cancelling the Ctrl+C event keeps the process alive, so the using block still
            // disposes the server.
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            server.Log = true;
            server.Start();
            Console.WriteLine("Company server on " + server.BaseUrl + " (Ctrl+C stops)");
            stop.WaitOne();
        }
    }
}
