/*
 * Runs the client's leaderboard code against a GameServer started in the test process on a free
 * loopback port. Constants.ServerUrl points at that port before Main starts. xUnit builds a new
 * instance for each test, so every test gets its own server and game, and Dispose stops the
 * server. Replies arrive from other threads, so the tests wait with RunUntil rather than a fixed
 * number of frames. Register and Ranks turn the callback calls into blocking helpers.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderboardTests : IDisposable
{
    private readonly GameServer _server;

    public LeaderboardTests()
    {
        int port = GameHarness.FreePort();
        _server = new GameServer(port);
        _server.Start();
        Constants.ServerUrl = "http://127.0.0.1:" + port;
        GameHarness.Start();
    }

    public void Dispose()
    {
        _server.Stop();
    }

    [Fact]
    public void RegisterStoresServerPlayerIdAndEmptyNicknameSendsNothing()
    {
        // An empty nickname is rejected before any request: a message is shown, no HttpClient
        // object appears, and the player stays unregistered.
        new RegisterAction { Nickname = "" }.Execute();
        Assert.Equal("Please enter a nickname.", GameHarness.Text("Message"));
        Assert.Null(GameHarness.Find("HttpClient"));
        Assert.False(Service<LeaderboardService>.Instance.IsRegistered());
        Register("Ann");
        Register("Bob");
        // The server numbers players in order of registration, so Bob, the second player in this
        // test, gets id 2. The service keeps the latest id.
        Assert.Equal(2, Service<LeaderboardService>.Instance.PlayerId);
    }

    [Fact]
    public void RanksListBestScorePerPlayerBestFirstAndRepeatWithin30sComesFromCache()
    {
        var board = Service<LeaderboardService>.Instance;
        Register("Ann");
        // Ann posts 300 and then 100, and only her best score should count. Each PostScore goes
        // out for whichever player registered last, so 500 is Bob's.
        board.PostScore(1, 300);
        board.PostScore(1, 100);
        Register("Bob");
        board.PostScore(1, 500);
        // A new LeaderboardService has nothing cached, so polling it shows when the server has
        // applied the posts. The shared instance then fetches and keeps this list.
        Assert.True(GameHarness.RunUntil(() => Ranks(new LeaderboardService()) == "Bob 500,Ann 300"));
        Assert.Equal("Bob 500,Ann 300", Ranks(board));
        board.PostScore(1, 900);
        Assert.True(GameHarness.RunUntil(() => Ranks(new LeaderboardService()) == "Bob 900,Ann 300"));
        // A fresh service sees Bob's 900. The shared one, asked again within its 30 s cache
        // period, still returns the earlier list.
        Assert.Equal("Bob 500,Ann 300", Ranks(board));
    }

    [Fact]
    public void ServerDownGivesCannotConnectNoticeAndHidesLoading()
    {
        // A port that was just freed has no listener, so every request fails to connect.
        Constants.ServerUrl = "http://127.0.0.1:" + GameHarness.FreePort();
        var ui = UnityEngine.Object.FindObjectOfType<UIController>();
        // The register request and the rank request are checked the same way. Each must turn input
        // off while waiting, show the error, fade the loading layer to 0 and turn input back on.
        foreach (Action request in new Action[] { () => new RegisterAction { Nickname = "Ann" }.Execute(), () => Service<LeaderboardService>.Instance.GetRanks(1, 0, null) })
        {
            request();
            Assert.False(ui.eventSystem.enabled);
            Assert.True(GameHarness.RunUntil(() => GameHarness.Screen().Contains("Cannot connect to server")));
            GameHarness.Run(1);
            Assert.Equal(0, ui.loadingLayer.alpha);
            Assert.True(ui.eventSystem.enabled);
            // The notice is closed before the next request, so its text cannot satisfy the next
            // check.
            GameHarness.Click("OkButton");
        }
    }

    [Fact]
    public void ApiCacheAsksTheServerAgainOnceItsPeriodIsOver()
    {
        Register("Ann");
        var cache = new ApiCache();
        GetRanksResponseProto reply = null;
        // The cache period is 0.2 s. The first reply comes before any score is posted, so it has
        // no ranks.
        Action ask = () => cache.Request<GetRanksResponseProto>("/GetRanksProto", new GetRanksRequestProto { LeaderboardId = 1 }, r => reply = r, 0.2f);
        ask();
        Assert.True(GameHarness.RunUntil(() => reply != null) && reply.Ranks.Count == 0);
        Service<LeaderboardService>.Instance.PostScore(1, 10);
        Assert.True(GameHarness.RunUntil(() => Ranks(new LeaderboardService()) == "Ann 10"));
        // Waiting 0.3 s, longer than the period, makes the next ask reach the server and see the
        // one new rank.
        GameHarness.RunUntil(() => false, 0.3f);
        reply = null;
        ask();
        Assert.True(GameHarness.RunUntil(() => reply != null) && reply.Ranks.Count == 1);
    }

    /// <summary>
    /// Blocks until the registration callback runs. The test fails if the callback does not arrive
    /// within RunUntil's default 5 s.
    /// </summary>
    private static void Register(string name)
    {
        bool done = false;
        new RegisterAction { Nickname = name }.Execute(() => done = true);
        Assert.True(GameHarness.RunUntil(() => done));
    }

    /// <summary>
    /// Fetches ranks with the arguments every test here uses and returns them as "Name Score" pairs
    /// joined by commas, for example "Bob 500,Ann 300".
    /// </summary>
    private static string Ranks(LeaderboardService board)
    {
        GetRanksResponseProto reply = null;
        board.GetRanks(1, 0, r => reply = r);
        Assert.True(GameHarness.RunUntil(() => reply != null));
        return string.Join(",", reply.Ranks.Select(r => r.Name + " " + r.Score));
    }
}
