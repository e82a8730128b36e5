/*
 * Each test drives the game's network code through Engine frames against a local server:
 * GameServer for JSON-RPC, a loopback HttpListener from Serving for plain HTTP, and a TcpListener
 * for the TCP client. The constructor points NetworkSetting.mServerUrl at GameServer, and Dispose
 * restores that URL and the log sink, so tests that repoint the URL or capture errors leave
 * nothing behind. Connect and Request build a GameConnection and block in RunUntil until the
 * Handler records a callback. Answered does the same for DRClickRanking by watching ConstData.Net.
 * FreePort yields a port with nothing listening, for the offline cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The network jobs and their error paths: JSON-RPC requests (DRClickRanking, GameConnection)
/// against the game-server stand-in, HTTP GET and POST (HttpClient), the TCP client (TcpLcClient)
/// and purchases (IAPManager with the billing stand-in).
/// </summary>
public class NetworkTests : EngineTest
{
    /// <summary>
    /// Field initializers run before the constructor body, so oldUrl still holds the URL from
    /// before this test when the constructor overwrites it.
    /// </summary>
    readonly GameServer server = new GameServer();
    readonly string oldUrl = NetworkSetting.mServerUrl;
    readonly Action<LogType, string> oldSink = Debug.Sink;

    public NetworkTests() { NetworkSetting.mServerUrl = server.Url; }

    /// <summary>
    /// The URL and the sink go back first, then the server is stopped, then the base engine state
    /// is disposed.
    /// </summary>
    public override void Dispose()
    {
        NetworkSetting.mServerUrl = oldUrl;
        Debug.Sink = oldSink;
        server.Dispose();
        base.Dispose();
    }

    /// <summary>Receives a request's answer under the handler names the caller gave DoRequest.</summary>
    class Handler : MonoBehaviour
    {
        /// <summary>
        /// Records the order and count of callbacks, so a test can require exactly one callback of
        /// one kind.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public BaseServerPacket Packet;
        public string NetMessage;
        /// <summary>
        /// The cast means a reply that is not a BaseServerPacket throws here rather than being
        /// stored.
        /// </summary>
        void Done(BasePacket p) { Calls.Add("Done"); Packet = (BaseServerPacket)p; }
        void Failed(BasePacket p) { Calls.Add("Failed"); Packet = (BaseServerPacket)p; }
        void NetError(string message) { Calls.Add("NetError"); NetMessage = message; }
    }

    /// <summary>A connection set up as DRClickRanking sets up its own, and the object its answers go to.</summary>
    static GameConnection Connect(out Handler handler)
    {
        // Handler and GameConnection share one GameObject, so DoRequest can send answers to
        // handler.gameObject.
        GameObject go = new GameObject("Controller");
        handler = go.AddComponent<Handler>();
        GameConnection connection = go.AddComponent<GameConnection>();
        connection.InitConnection(GamePacketsFactory.CreateF(), string.Empty);
        // The URL is read when Connect runs, so a test that points the game elsewhere must change
        // NetworkSetting.mServerUrl before calling Connect.
        connection.SetBaseUrl(NetworkSetting.mServerUrl);
        return connection;
    }

    /// <summary>Sends one request and runs frames until its answer has been handled.</summary>
    static T Request<T>(GameConnection connection, Handler handler, int requestId, params object[] args) where T : BaseServerPacket
    {
        // Clearing first makes RunUntil wait for this request's answer, not one left over from an
        // earlier request.
        handler.Calls.Clear();
        handler.Packet = null;
        connection.DoRequest(handler.gameObject, "Done", "Failed", "NetError", requestId, args);
        RunUntil(() => handler.Calls.Count > 0);
        // RunUntil stops at any callback; this then demands exactly one Done, so a Failed or
        // NetError fails with the calls shown.
        Assert.Equal(new[] { "Done" }, handler.Calls);
        return Assert.IsType<T>(handler.Packet);
    }

    /// <summary>Runs frames until done is true; WWW answers in the background, so frames are spaced a little.</summary>
    static void RunUntil(Func<bool> done, int seconds = 10)
    {
        // The deadline is wall-clock time, not a frame count, because WWW answers arrive in the
        // background; with the default 10 s and 2 ms sleeps that is at most about 5000 frames.
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
        // done is checked once more, so a condition that turned true just at the deadline still
        // passes.
        Assert.True(done(), "not done within " + seconds + " s");
    }

    /// <summary>Runs one of DRClickRanking's requests until its answer has been handled.</summary>
    static void Answered(Action request)
    {
        // Clearing the flag first lets its return to true mark the answer to this request.
        ConstData.Net = false; // set again by every answer that arrives
        request();
        RunUntil(() => ConstData.Net);
        // Two more frames run after the flag turns true, before the caller reads the results.
        Engine.RunFrames(2);
    }

    [Fact]
    public void Login_name_and_sign_in_round_trip()
    {
        // -1 and "?" cannot come from the server, so the wait for ID > 0 and the later name checks
        // show that a reply really wrote them.
        ConstData.ID = -1;
        ConstData.NiceName = "?";
        // The same code is redeemed twice below: once "True", then "False".
        server.AddRedeemCode("ABCDEF123456");

        DRClickRanking ranking = DRClickRanking.GetInstance(); // logs in when it starts
        RunUntil(() => ConstData.ID > 0);
        int id = ConstData.ID;
        Assert.True(ConstData.Net);
        // A device seen for the first time comes back with an empty name.
        Assert.Equal("", ConstData.NiceName);
        Assert.InRange(ConstData.NowDate, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

        Answered(() => ranking.NetNewName("Ann"));
        // Resetting to "?" before logging in again proves the name is read back from the server
        // rather than left over from NetNewName.
        ConstData.NiceName = "?";
        Answered(() => ranking.NetLogin("DEVICE_ID_PLACEHOLDER"));
        Assert.Equal(id, ConstData.ID);
        Assert.Equal("Ann", ConstData.NiceName);
        // A name with a quote and a backslash goes out as valid JSON and comes back whole.
        Answered(() => ranking.NetNewName("Ann \"A\\B\""));
        ConstData.NiceName = "?";
        Answered(() => ranking.NetLogin("DEVICE_ID_PLACEHOLDER"));
        Assert.Equal("Ann \"A\\B\"", ConstData.NiceName);

        Answered(() => ranking.NetNewCode("ABCDEF123456"));
        Assert.Equal("True", ConstData.NiceCode);
        Answered(() => ranking.NetNewCode("ABCDEF123456"));
        Assert.Equal("False", ConstData.NiceCode);

        // The daily sign-in, which no screen calls yet, through the same connection.
        Handler h;
        GameConnection c = Connect(out h);
        // Request 6 takes the player ID; the repeat gives "False", so the sign-in counts only
        // once.
        Assert.Equal("True", Request<NetSignInPacket>(c, h, 6, id).NickCode);
        Assert.Equal("False", Request<NetSignInPacket>(c, h, 6, id).NickCode);
    }

    [Fact]
    public void Scores_upload_and_rank_best_first()
    {
        Handler h;
        GameConnection other = Connect(out h);
        // Bob is made through a second connection before Ann logs in: request 2 logs a device in
        // and returns its ID, request 3 names it, and request 4 uploads a score.
        int bob = Request<NetLoginPacket>(other, h, 2, "device-B").ID;
        Request<NetLoginPacket>(other, h, 3, bob, "Bob");
        Request<NetRankPacket>(other, h, 4, bob, 800, 1, 2);
        // Bob's 999 is in city 2, so city 1's board below shows only his 800.
        Request<NetRankPacket>(other, h, 4, bob, 999, 2, 1); // another city

        DRClickRanking ranking = DRClickRanking.GetInstance();
        // GetInstance already sent the login, so a frame is enough to wait for its answer.
        Answered(() => Engine.Frame()); // the login at start
        Answered(() => ranking.NetNewName("Ann"));
        Answered(() => ranking.NetNewScore(500, 1, 3));
        Answered(() => ranking.NetNewScore(300, 1, 4)); // lower than Ann's best: the board keeps 500
        Answered(() => ranking.NetRank(1));

        // The asker's own line first, as the ranking panel reads it, then the board.
        Assert.Equal(new[] { "Ann", "Bob", "Ann" }, Array.ConvertAll(ranking.rank, r => r.Name));
        Assert.Equal(new[] { "500", "800", "500" }, Array.ConvertAll(ranking.rank, r => r.Score));
        Assert.Equal(new[] { "2", "1", "2" }, Array.ConvertAll(ranking.rank, r => r.Rank));
        Assert.Equal(3, ranking.rank[2].MapLevel);
        Assert.Equal(1, ranking.rank[2].Cityid);

        // What the player's own line and place come back as.
        NetRankPacket mine = Request<NetRankPacket>(other, h, 5, ConstData.ID, 1);
        Assert.Equal(ConstData.ID.ToString(), Assert.Single(mine.My).ID);
        Assert.Equal(1, mine.MyOffset);
        // A city with no score yet ranks every player at 0.
        NetRankPacket fresh = Request<NetRankPacket>(other, h, 5, ConstData.ID, 7);
        Assert.Equal(new[] { "0", "0", "0" }, Array.ConvertAll(fresh.rank, r => r.Score));
        Assert.Equal(ConstData.ID.ToString(), Assert.Single(fresh.My).ID);
    }

    [Fact]
    public void Logic_error_reaches_the_error_handler_with_its_id()
    {
        Handler h;
        GameConnection c = Connect(out h);
        // Ann takes the name first, so Bob's rename to "Ann" below collides with it.
        int ann = Request<NetLoginPacket>(c, h, 2, "device-A").ID;
        Request<NetLoginPacket>(c, h, 3, ann, "Ann");
        int bob = Request<NetLoginPacket>(c, h, 2, "device-B").ID;
        // This request bypasses Request, which would insist on Done, so the calls are cleared by
        // hand.
        h.Calls.Clear();

        // A server-side refusal comes back as a reply carrying ErrorID and ErrorInfo, and goes to
        // Failed, not NetError.
        c.DoRequest(h.gameObject, "Done", "Failed", "NetError", 3, bob, "Ann");
        RunUntil(() => h.Calls.Count > 0);

        Assert.Equal(new[] { "Failed" }, h.Calls);
        Assert.Equal(NetworkSetting.NET_ERROR_USER_DUPLICATIONNAME, h.Packet.ErrorID);
        Assert.Contains("taken", h.Packet.ErrorInfo);
    }

    [Fact]
    public void Service_error_reaches_the_net_error_handler()
    {
        Handler h;
        GameConnection c = Connect(out h);

        c.DoRequest(h.gameObject, "Done", "Failed", "NetError", 5); // rank without its parameters
        RunUntil(() => h.Calls.Count > 0);

        Assert.Equal(new[] { "NetError" }, h.Calls);
        Assert.Equal("Service Error", h.NetMessage);
        // The handler receives only "Service Error"; the connection keeps the error ID and the
        // full message for GetErrorID and GetErrorMessage.
        Assert.Equal(NetworkSetting.NET_ERROR_SERVICE, c.GetErrorID());
        Assert.Contains("bad params for 'rank'", c.GetErrorMessage());
    }

    [Fact]
    public void No_server_leaves_the_game_offline()
    {
        // FreePort's listener is already closed, so the connection is refused at once instead of
        // timing out.
        NetworkSetting.mServerUrl = "http://127.0.0.1:" + FreePort() + "/rpc/";
        // Net starts true, so its turning false shows that the login at start failed.
        ConstData.Net = true;
        ConstData.ID = -1;

        DRClickRanking.GetInstance();
        RunUntil(() => !ConstData.Net);
        Engine.RunFrames(5);

        Assert.Equal(-1, ConstData.ID);
        // A refused connection leaves the ID unset and logs no engine error.
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Server_that_never_answers_times_out_to_the_net_error_handler()
    {
        // Port 0 lets the system pick an unused port, read back from LocalEndpoint.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0); // takes the connection, never answers
        silent.Start();
        try
        {
            NetworkSetting.mServerUrl = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/rpc/";
            Handler h;
            GameConnection c = Connect(out h);

            c.DoRequest(h.gameObject, "Done", "Failed", "NetError", 2, "device-A");
            // Ten frames with no callback show that the request is still waiting rather than
            // failing at once.
            Engine.RunFrames(10);
            Assert.Empty(h.Calls);
            RunUntil(() => h.Calls.Count > 0, 45); // WWW gives up after 30 s

            Assert.Equal(new[] { "NetError" }, h.Calls);
            Assert.StartsWith("Http error:", h.NetMessage);
        }
        finally { silent.Stop(); }
    }

    [Fact]
    public void Answers_that_are_not_replies_are_not_taken_for_one()
    {
        // The lambda reads this variable on each request, so reassigning it changes the next reply
        // without restarting the listener.
        string answer = null;
        using (HttpListener web = Serving((path, body) => answer, out string url))
        {
            NetworkSetting.mServerUrl = url + "rpc/";
            Handler h;
            GameConnection c = Connect(out h);

            // JSON without a result: the net error handler hears of a service error.
            answer = "{\"jsonrpc\":\"1.1\"}";
            c.DoRequest(h.gameObject, "Done", "Failed", "NetError", 2, "device-A");
            RunUntil(() => h.Calls.Count > 0);
            Assert.Equal(new[] { "NetError" }, h.Calls);
            Assert.Equal("Service Error", h.NetMessage);

            // Not JSON at all: the read fails on the loop (logged, as Unity logs it) and no handler is called.
            h.Calls.Clear();
            answer = "<html>busy</html>";
            c.DoRequest(h.gameObject, "Done", "Failed", "NetError", 2, "device-A");
            // This case is detected by an engine error, not a callback, since none arrives.
            RunUntil(() => Engine.Errors.Count > 0);
            Engine.RunFrames(3);
            // Exactly one error is logged, and it is LitJson's JsonException from reading the
            // HTML.
            Assert.IsType<LitJson.JsonException>(Assert.Single(Engine.Errors));
            Assert.Empty(h.Calls);
        }
    }

    /// <summary>
    /// The port is bound and released at once, so nothing listens on it when it is returned.
    /// </summary>
    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // ---- HTTP (HttpClient, the component GameInit adds) ----

    /// <summary>A Lua state with the functions a test's requests answer to; Result() reads what they kept.</summary>
    static Game.LuaState Lua(string script)
    {
        Game.LuaState state = new Game.LuaState();
        // The added Result turns the global result into a string, so it reads "nil" until a
        // handler sets it.
        Assert.True(state.InitFromString(script + " function Result() return tostring(result) end"));
        return state;
    }

    static string Result(Game.LuaState state)
    {
        // Result is polled once per frame inside RunUntil, so it pops what it pushed on each call.
        state.CallFunc("Result", 1);
        string s = state.PopString();
        Game.lua.lua_pop(state.GetLuaState().L, 1);
        return s;
    }

    static HttpClient AddHttpClient()
    {
        GameObject go = new GameObject("GameInit");
        HttpClient client = go.AddComponent<HttpClient>();
        // Registers the component so the GetInstance calls in the tests return it.
        HttpClient.SetInstance(client);
        return client;
    }

    [Fact]
    public void Http_get_hands_the_reply_text_to_the_named_Lua_function()
    {
        // On success err is an empty string, so the first reply becomes "hello|".
        Game.LuaState lua = Lua("function OnGreet(text, err) result = text .. '|' .. err end");
        using (HttpListener web = Serving((path, body) => path == "/greet" ? "hello" : null, out string url))
        {
            AddHttpClient();
            HttpClient.GetInstance().SendHttpByGet(url + "greet", "OnGreet", lua.GetLuaState().L);
            RunUntil(() => Result(lua) != "nil");
            Assert.Equal("hello|", Result(lua));

            // An answer that is an HTTP error gives the function no text and the error.
            HttpClient.GetInstance().SendHttpByGet(url + "missing", "OnGreet", lua.GetLuaState().L);
            // Waits for result to change from the first reply before reading the second.
            RunUntil(() => Result(lua) != "hello|");
            // Serving answers null for any path other than /greet, giving a 404; the function gets
            // empty text and the status line.
            Assert.Equal("|404 Not Found", Result(lua));
        }
        lua.Release();
    }

    [Fact]
    public void Http_post_reply_reaches_the_Lua_handlers_of_its_command()
    {
        // The reply arrives as a table of byte values, and OnSaved rebuilds them into a string.
        Game.LuaState lua = Lua("function OnSaved(t) local s = '' for i = 1, #t do s = s .. string.char(t[i]) end result = s end");
        // Dropping the singleton gives this test an empty EventFetch queue.
        Game.EventFetch.instance = null;
        // Event 42 is the same ID as the post below, which is how the reply is routed to OnSaved.
        Game.EventFetch.GetInstance().AddEvent(42, "OnSaved", lua.GetLuaState().L, 0);
        using (HttpListener web = Serving((path, body) => "saved " + body.Length + " bytes at " + path, out string url))
        {
            AddHttpClient();
            HttpClient.GetInstance().SendHttpByPost(42, url + "save", Encoding.UTF8.GetBytes("abc"), lua.GetLuaState().L);
            // The reply waits in EventFetch's queue and reaches Lua only when fetched, so Fetch
            // runs on each check; "abc" is 3 bytes, giving "saved 3 bytes at /save".
            RunUntil(() => { Game.EventFetch.GetInstance().Fetch(20); return Result(lua) != "nil"; });
            Assert.Equal("saved 3 bytes at /save", Result(lua));
        }
        lua.Release();
    }

    [Fact]
    public void Http_post_to_no_server_is_logged_and_delivers_nothing()
    {
        List<string> errors = CaptureErrors();
        Game.EventFetch.instance = null;
        AddHttpClient();
        HttpClient.GetInstance().SendHttpByPost(42, "http://127.0.0.1:" + FreePort() + "/save", new byte[] { 1 }, IntPtr.Zero);
        // Errors are appended from another thread, so the list is read under its lock.
        RunUntil(() => { lock (errors) return errors.Any(e => e.StartsWith("Http post")); });

        // A failed post queues nothing for Lua.
        Assert.Empty(Game.EventFetch.GetInstance().taskList);
    }

    // ---- TCP (UI.TcpLcClient, which LuaGame.TcpConnect and SendMessage drive) ----

    static byte[] Frame(uint cmd, string body)
    {
        // Layout: a 4-byte big-endian command, a 4-byte big-endian body length, then the body;
        // command 7 with "ping" is 12 bytes.
        byte[] data = Encoding.UTF8.GetBytes(body);
        byte[] frame = new byte[8 + data.Length];
        System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(frame, cmd);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), data.Length);
        data.CopyTo(frame, 8);
        return frame;
    }

    static string ReadFrame(NetworkStream s)
    {
        byte[] head = new byte[8];
        // ReadExactly blocks until the whole header arrives; the 10 s ReadTimeout set by the
        // callers bounds that wait.
        s.ReadExactly(head);
        byte[] body = new byte[System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(4))];
        s.ReadExactly(body);
        // Gives "command:body", for example "7:ping".
        return System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(head) + ":" + Encoding.UTF8.GetString(body);
    }

    /// <summary>Waits (without frames) for what another thread does; false after 10 s.</summary>
    static void WaitFor(Func<bool> done)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < end) Thread.Sleep(5);
        Assert.True(done(), "not done within 10 s");
    }

    [Fact]
    public void Tcp_message_goes_out_and_the_server_message_is_queued_for_Lua()
    {
        List<string> errors = CaptureErrors();
        Game.EventFetch.instance = null;
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // AcceptTcpClient below blocks until this login connects.
            UI.TcpLcClient.GetInstance().login("127.0.0.1", port);
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                NetworkStream s = peer.GetStream();
                s.ReadTimeout = 10000;
                UI.TcpLcClient.GetInstance().writeSendMsgQueue(7, Encoding.UTF8.GetBytes("ping"));
                Assert.Equal("7:ping", ReadFrame(s));

                s.Write(Frame(8, "pong"));
                List<Game.EventFetch.FetchTask> queue = Game.EventFetch.GetInstance().taskList;
                // The client's own thread adds to the queue, so its count is read under the
                // queue's lock.
                WaitFor(() => { lock (queue) return queue.Count > 0; });
                Game.EventFetch.FetchTask task = queue[0];
                Assert.Equal(8u, task.eventId);
                // isServerNet marks the task as one that came from the TCP server.
                Assert.True(task.isServerNet);
                Assert.Equal("pong", Encoding.UTF8.GetString(task.netData));
            }
            // The server hangs up: the client logs it.
            WaitFor(() => { lock (errors) return errors.Any(e => e.Contains(":" + port + " closed by the server")); });
        }
        finally { listener.Stop(); }
    }

    [Fact]
    public void Tcp_without_a_server_logs_and_keeps_the_message_for_the_next_login()
    {
        List<string> errors = CaptureErrors();
        // Nothing listens on this port, so the login fails and the failure is logged.
        int nobody = FreePort();
        UI.TcpLcClient.GetInstance().login("127.0.0.1", nobody);
        // Queued with no connection; the next login sends it first, which the new server reads as
        // "5:early".
        UI.TcpLcClient.GetInstance().writeSendMsgQueue(5, Encoding.UTF8.GetBytes("early"));
        WaitFor(() => { lock (errors) return errors.Any(e => e.Contains(":" + nobody + " failed")); });

        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            UI.TcpLcClient.GetInstance().login("127.0.0.1", port);
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                NetworkStream s = peer.GetStream();
                s.ReadTimeout = 10000;
                Assert.Equal("5:early", ReadFrame(s));
            }
            WaitFor(() => { lock (errors) return errors.Any(e => e.Contains(":" + port + " closed by the server")); });
        }
        finally { listener.Stop(); }
    }

    // ---- Purchases (IAPManager on the channel object, the billing stand-in behind it) ----

    [Fact]
    public void Purchase_stays_unpaid_until_the_platform_reports_it_paid()
    {
        // MainUIState is the Lua state the purchase success call reaches; result stays "nil" until
        // Game_BuyDiamondSuccess runs.
        UI.ResourceManager.MainUIState = Lua("function Game_BuyDiamondSuccess(data) result = data end");
        GameObject channel = new GameObject("ChannelObject");
        channel.AddComponent<IAPManager>();
        Engine.Frame();

        IAPManager.GetInstance().ToPay("player", "1", "diamond_60", "60 diamonds", "6", "role", "0");
        // After 30 frames the order has reached Billing.Orders, but no success has been reported
        // yet.
        Engine.RunFrames(30);
        Assert.Contains(Billing.Orders, o => o.Contains("diamond_60"));
        Assert.Equal("nil", Result(UI.ResourceManager.MainUIState));

        // result is read straight after Pay with no frames in between, so the success handler runs
        // within Pay.
        Assert.True(Billing.Pay("diamond_60"));
        Assert.Equal("diamond_60", Result(UI.ResourceManager.MainUIState));
        // Released and cleared so later tests do not find this Lua state.
        UI.ResourceManager.MainUIState.Release();
        UI.ResourceManager.MainUIState = null;
    }

    // ---- helpers ----

    /// <summary>Keeps the errors logged from now on (the engine's log sink), from any thread.</summary>
    List<string> CaptureErrors()
    {
        List<string> errors = new List<string>();
        // Only Error entries are kept, under the list's lock since logging can come from any
        // thread; every entry is still passed on to the previous sink.
        Debug.Sink = (t, m) => { if (t == LogType.Error) lock (errors) errors.Add(m); oldSink(t, m); };
        return errors;
    }

    /// <summary>A loopback web server of the test's own: answer(path, body) gives the reply, null a 404.</summary>
    static HttpListener Serving(Func<string, byte[], string> answer, out string url)
    {
        int port = FreePort();
        HttpListener l = new HttpListener();
        l.Prefixes.Add("http://127.0.0.1:" + port + "/");
        l.Start();
        url = "http://127.0.0.1:" + port + "/";
        // The loop answers one request at a time until the listener is stopped or disposed, which
        // makes GetContextAsync throw and ends it.
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); } catch (Exception) { return; }
                MemoryStream body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                // The whole body is read first, so a POST of "abc" to /save calls answer("/save",
                // 3 bytes).
                string reply = answer(ctx.Request.Url.AbsolutePath, body.ToArray());
                // A null reply becomes a 404 with an empty body.
                if (reply == null) ctx.Response.StatusCode = 404;
                byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        });
        return l;
    }
}
