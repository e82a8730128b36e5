// Stand-in for the game's JSON-RPC server (the player service, the rank service and the update
// check at the service root) that GameConnection posts to under NetworkSetting.mServerUrl. It
// listens on 127.0.0.1 on a free port; whoever hosts it (the player, a test) starts it and points
// NetworkSetting.mServerUrl at Url. Each answer is computed from the request and the accounts,
// scores and redeem codes this server holds; nothing is kept after it stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
    // The client's error ids (NetworkSetting): a service error, a logic error, a name in use.
    const int ErrorService = 0, ErrorLogic = 1000, ErrorDuplicateName = 4002;

    class Score { public int Value; public int MapLevel; public DateTime Date; }
    class Account
    {
        public int Id; public string Device; public string Name = ""; public string Session;
        public DateTime SignedIn = DateTime.MinValue;
        public readonly HashSet<string> UsedCodes = new HashSet<string>();
        public readonly Dictionary<int, Score> Best = new Dictionary<int, Score>();
    }

    readonly HttpListener m_Listener = new HttpListener();
    readonly object m_Lock = new object();
    readonly List<Account> m_Accounts = new List<Account>();
    readonly HashSet<string> m_Codes = new HashSet<string>();

    /// <summary>The base URL to put in NetworkSetting.mServerUrl, e.g. http://127.0.0.1:40123/rpc/.</summary>
    public string Url { get; }
    /// <summary>The version the update check answers (the client's ConstData.mMainVersion/mSideVersion).</summary>
    public int MainVersion = 1, SideVersion = 1;

    public GameServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/rpc/";
        m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        m_Listener.Start();
        Task.Run(Serve);
    }

    /// <summary>Issues a redeem code; each account may use it once.</summary>
    public void AddRedeemCode(string code) { lock (m_Lock) m_Codes.Add(code); }

    public void Dispose() { m_Listener.Close(); }

    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = await m_Listener.GetContextAsync(); }
            catch (Exception) { return; } // stopped
            try
            {
                string answer = null;
                if (ctx.Request.HttpMethod == "POST")
                {
                    string body;
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    string path = ctx.Request.Url.AbsolutePath;
                    string service = path.StartsWith("/rpc/") ? path.Substring(5) : path.TrimStart('/');
                    lock (m_Lock) answer = Answer(service, body);
                }
                ctx.Response.StatusCode = answer == null ? 405 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { try { ctx.Response.Abort(); } catch (Exception) { } }
        }
    }

    /// <summary>One JSON-RPC call: {"method", "id", "params"} in, {"id", "result"} or {"id", "error"} out.</summary>
    string Answer(string service, string body)
    {
        JsonObject reply = new JsonObject { ["jsonrpc"] = "1.1" };
        string method = null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(body))
            {
                JsonElement root = doc.RootElement;
                method = root.GetProperty("method").GetString();
                JsonElement id = root.TryGetProperty("id", out JsonElement i) ? i : default(JsonElement);
                JsonElement[] args = root.GetProperty("params").EnumerateArray().ToArray();
                Account who;
                JsonObject result = Call(service, method, args, out who);
                if (result == null)
                {
                    reply["error"] = Error(ErrorService, "no method '" + method + "' in service '" + service + "'");
                    return reply.ToJsonString();
                }
                reply["id"] = new JsonObject
                {
                    ["sign"] = id.ValueKind == JsonValueKind.Object && id.TryGetProperty("sign", out JsonElement s) && s.ValueKind == JsonValueKind.String ? s.GetString() : null,
                    ["uid"] = who != null ? who.Id : (JsonNode)null,
                    ["sid"] = who != null ? who.Session : (id.ValueKind == JsonValueKind.Object && id.TryGetProperty("sid", out JsonElement sid) && sid.ValueKind == JsonValueKind.String ? sid.GetString() : null),
                    ["cVer"] = MainVersion.ToString(),
                };
                reply["result"] = result;
            }
        }
        catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException || e is FormatException || e is IndexOutOfRangeException)
        {
            reply["error"] = Error(ErrorService, method == null ? "bad request: " + e.Message : "bad params for '" + method + "': " + e.Message);
        }
        return reply.ToJsonString();
    }

    static JsonObject Error(int id, string message) { return new JsonObject { ["errorId"] = id, ["message"] = message }; }
    static JsonObject Fail(int id, string message) { return new JsonObject { ["errorId"] = id, ["errorMessage"] = message }; }
    static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

    /// <summary>The result of one method, or null when the service has no such method.</summary>
    JsonObject Call(string service, string method, JsonElement[] p, out Account who)
    {
        who = null;
        switch (service + "/" + method)
        {
            case "/": // update check: params main version, side version, channel
                return new JsonObject { ["packet"] = new JsonObject { ["mMV"] = MainVersion, ["mSV"] = SideVersion } };
            case "IPlayerService/reg": // params device id
            {
                string device = p[0].GetString();
                who = m_Accounts.FirstOrDefault(a => a.Device == device);
                if (who == null)
                {
                    who = new Account { Id = m_Accounts.Count + 1, Device = device };
                    who.Session = "s" + who.Id + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
                    m_Accounts.Add(who);
                }
                return Login(who);
            }
            case "IPlayerService/modiyNickName": // params user id, name
            {
                Account user = who = User(p[0]);
                string name = p[1].GetString();
                if (user == null) return Fail(ErrorLogic, "no such user");
                if (m_Accounts.Any(a => a != user && a.Name == name)) return Fail(ErrorDuplicateName, "nickname '" + name + "' is taken");
                user.Name = name;
                return Login(user);
            }
            case "IPlayerService/uploadScore": // params user id, score, city id, map level
            {
                who = User(p[0]);
                int score = p[1].GetInt32(), city = p[2].GetInt32(), level = p[3].GetInt32();
                if (who == null) return Fail(ErrorLogic, "no such user");
                Score best;
                if (!who.Best.TryGetValue(city, out best) || score > best.Value)
                    who.Best[city] = new Score { Value = score, MapLevel = level, Date = DateTime.Now };
                return Ranks(who, city);
            }
            case "IRankService/rank": // params user id, city id
            {
                who = User(p[0]);
                return Ranks(who, p[1].GetInt32());
            }
            case "IPlayerService/signIn": // params user id; "True" on the first sign-in of the day
            {
                who = User(p[0]);
                if (who == null) return Fail(ErrorLogic, "no such user");
                bool first = who.SignedIn.Date != DateTime.Now.Date;
                who.SignedIn = DateTime.Now;
                return new JsonObject { ["result"] = first ? "True" : "False" };
            }
            case "IPlayerService/uploadRedeemCode": // params user id, code; "True" when issued and unused by the user
            {
                who = User(p[0]);
                string code = p[1].GetString();
                if (who == null) return Fail(ErrorLogic, "no such user");
                bool ok = m_Codes.Contains(code) && who.UsedCodes.Add(code);
                return new JsonObject { ["result"] = ok ? "True" : "False" };
            }
        }
        return null;
    }

    Account User(JsonElement id) { int uid = id.GetInt32(); return m_Accounts.FirstOrDefault(a => a.Id == uid); }

    static JsonObject Login(Account a)
    {
        return new JsonObject { ["user"] = a.Id, ["nickName"] = a.Name, ["serviceTime"] = Now() };
    }

    /// <summary>
    /// The city's board as its caller reads it (nearRanks): the asker's own line first, then every
    /// player best first, at 0 until its first score there; the asker's own line (weekRanks) and
    /// its place on the board.
    /// </summary>
    JsonObject Ranks(Account asker, int city)
    {
        Func<Account, Score> best = a => a.Best.TryGetValue(city, out Score s) ? s : new Score();
        var board = m_Accounts.OrderByDescending(a => best(a).Value).ThenBy(a => best(a).Date).ToList();
        var near = new JsonArray();
        var mine = new JsonArray();
        for (int i = 0; i < board.Count; i++)
        {
            Account a = board[i];
            Score s = best(a);
            near.Add(new JsonObject
            {
                ["id"] = a.Id, ["name"] = a.Name, ["score"] = s.Value, ["level"] = s.Date.ToString("yyyy-MM-dd"),
                ["rank"] = i + 1, ["cityid"] = city, ["Maplevel"] = s.MapLevel,
            });
            if (a == asker) mine.Add(near[i].DeepClone());
        }
        if (mine.Count > 0) near.Insert(0, mine[0].DeepClone());
        var result = new JsonObject { ["nearRanks"] = near, ["weekRanks"] = mine };
        if (asker != null && board.Contains(asker)) result["myOffset"] = board.IndexOf(asker);
        return result;
    }
}
