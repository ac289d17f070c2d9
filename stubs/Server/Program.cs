// Stand-in for the game's server: keeps players and best scores in memory and answers /Register, /PostScore and /GetRanksProto.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Google.Protobuf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer
{
    private readonly HttpListener _listener = new HttpListener();
    private readonly Dictionary<long, string> _names = new Dictionary<long, string>();
    private readonly Dictionary<long, Dictionary<long, long>> _scores = new Dictionary<long, Dictionary<long, long>>();

    public GameServer(int port)
    {
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        new GameServer(port).Start();
        Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        _listener.Start();
        new Thread(Loop) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        _listener.Close();
    }

    private void Loop()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }
            try
            {
                Handle(context);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }
    }

    private void Handle(HttpListenerContext context)
    {
        var body = new MemoryStream();
        context.Request.InputStream.CopyTo(body);
        var path = context.Request.HttpMethod == "POST" ? context.Request.Url.AbsolutePath : "";
        context.Response.StatusCode = 400;
        byte[] reply;
        if (path == "/Register" || path == "/PostScore")
        {
            var content = (JObject)JObject.Parse(Encoding.UTF8.GetString(body.ToArray()))["Content"];
            var result = path == "/Register" ? Register(content) : PostScore(content);
            reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Content = result.Item2, Error = result.Item1 }));
            context.Response.ContentType = "application/json";
        }
        else if (path == "/GetRanksProto")
        {
            reply = GetRanks(GetRanksRequestProto.Parser.ParseFrom(body.ToArray())).ToByteArray();
            context.Response.ContentType = "application/octet-stream";
        }
        else
        {
            context.Response.StatusCode = 404;
            return;
        }
        context.Response.StatusCode = 200;
        context.Response.OutputStream.Write(reply, 0, reply.Length);
    }

    private Tuple<int, object> Register(JObject content)
    {
        var name = (string)content["Name"];
        if (string.IsNullOrEmpty(name))
        {
            return Tuple.Create(1, (object)new { });
        }
        long id = _names.Count + 1;
        _names[id] = name;
        return Tuple.Create(0, (object)new { PlayerId = id });
    }

    private Tuple<int, object> PostScore(JObject content)
    {
        long playerId = (long)content["PlayerId"], leaderboardId = (long)content["LeaderboardId"], score = (long)content["Score"];
        if (!_names.ContainsKey(playerId))
        {
            return Tuple.Create(2, (object)new { });
        }
        if (!_scores.ContainsKey(leaderboardId))
        {
            _scores[leaderboardId] = new Dictionary<long, long>();
        }
        var board = _scores[leaderboardId];
        board[playerId] = board.ContainsKey(playerId) ? Math.Max(board[playerId], score) : score;
        return Tuple.Create(0, (object)new { });
    }

    private GetRanksResponseProto GetRanks(GetRanksRequestProto request)
    {
        var response = new GetRanksResponseProto();
        Dictionary<long, long> board;
        if (_scores.TryGetValue(request.LeaderboardId, out board))
        {
            int position = 0;
            foreach (var entry in board.OrderByDescending(e => e.Value))
            {
                response.Ranks.Add(new RankProto { Name = _names[entry.Key], Score = entry.Value, Position = ++position });
            }
        }
        return response;
    }
}
