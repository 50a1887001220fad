// Stand-in for the game server: HTTP on 127.0.0.1, POST /{RequestType}[/{userId}] with a plain JSON body, answered
// with plain JSON (errors as {"errMsg":"Code:hint"}) computed from the request and the state the server keeps; GET
// /EventImage/... the event banners' (blank) images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;

namespace GameServer
{
    public class Server
    {
        readonly int port;
        readonly Dictionary<string, Func<Call, object>> handlers = new Dictionary<string, Func<Call, object>>();
        readonly object gate = new object();
        HttpListener listener;
        string stateFile;

        internal State State;
        internal Balance Balance;

        // The balance tables in the game's binary form (BalanceDataSerializer), by type name.
        public Core.RawBalanceData BalanceTables { get { return Balance.tables; } }

        public Server(int port)
        {
            this.port = port;
            new Accounts(this);
            new Teams(this);
            new Mail(this);
            new Events(this);
            new Shop(this);
            new Adventure(this);
            new Friends(this);
            new Daily(this);
            new Activities(this);
            new Pub(this);
            new Explorer(this);
            new Monsters(this);
            new Bag(this);
            new Achievements(this);
            new Training(this);
            new Tactics(this);
            new Colosseum(this);
            new Stores(this);
            new Mentoring(this);
            new Guilds(this);
            new Crafting(this);
            new Raid(this);
            new Survival(this);
            new WorldBoss(this);
        }

        // What GET /EventImage/... answers: the event banners' images, a blank 1x1 PNG (the art is not in the project).
        static readonly byte[] BlankImage = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        // Where this server answers, for the URLs it hands out (event banners).
        internal string BaseUrl { get { return "http://127.0.0.1:" + port + "/"; } }

        // A file of the server's own data, beside the server (coupons, the cash store's products, events, area rewards).
        internal static string DataFile(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), name);
        }

        // A handler answers JSON (a JsonData) or raw bytes (the balance data ZIP).
        internal void Handle(RequestType type, Func<Call, object> handler)
        {
            handlers[type.ToString()] = handler;
        }

        // Listens on 127.0.0.1:port. The server's storage is a file beside the device's data (persistentDataPath),
        // so a run that keeps that folder meets the accounts and teams of the earlier run, and a fresh one a fresh server.
        public void Start()
        {
            Balance = new Balance();
            stateFile = Path.Combine(EngineHost.PersistentDataPath, "GameServer.json");
            State = State.Load(stateFile);
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            listener.Close();
            lock (gate)
            {
                State.Save(stateFile);
            }
        }

        async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;     // stopped
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        // One request at a time: each handler reads and changes the state alone.
        void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            Func<Call, object> handler;
            if (context.Request.HttpMethod == "GET" && path[0] == "EventImage")
            {
                response.ContentType = "image/png";
                response.Close(BlankImage, false);
                return;
            }
            if (context.Request.HttpMethod != "POST" || !handlers.TryGetValue(path[0], out handler))
            {
                Console.Error.WriteLine("GameServer: no answer for " + path[0]);
                response.StatusCode = 404;
                response.Close();
                return;
            }

            object answer;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Call call = new Call(path.Length > 1 ? Uri.UnescapeDataString(path[1]) : null, JsonMapper.ToObject(body));
                lock (gate)
                {
                    answer = handler(call);
                }
            }
            catch (ServerError e)
            {
                JsonData error = new JsonData();
                error["errMsg"] = e.Message;
                answer = error;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + path[0] + " failed: " + e);
                response.StatusCode = 500;
                response.Close();
                return;
            }

            byte[] bytes = answer as byte[];
            response.ContentType = bytes != null ? "application/zip" : "application/json; charset=utf-8";
            response.Close(bytes ?? Encoding.UTF8.GetBytes(((JsonData)answer).ToJson()), false);
        }
    }

    // One request: the user id of its path (none for the requests sent before login) and its JSON body.
    class Call
    {
        public readonly string UserId;
        public readonly JsonData Body;

        public Call(string userId, JsonData body)
        {
            UserId = userId;
            Body = body;
        }

        public string Get(string key)
        {
            return Body.OptString(key, null);
        }
    }

    // Answered as {"errMsg":"Code:hint"} ("Code" without a hint): the client takes a ResponseType named in it, else
    // shows "Error_" + Code.
    class ServerError : Exception
    {
        public ServerError(string code, string hint) : base(hint == null ? code : code + ":" + hint) { }
    }
}
