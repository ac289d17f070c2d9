/*
 * Tests several helpers the game relies on: a canvas fade tween that keeps running while time is
 * stopped, a keyed key-value store, posting work to the main thread, timed delays, JSON key
 * naming, and the notify popup. Tests that touch scene objects or timing call GameHarness.Reset or
 * Start first, so statics from earlier tests are cleared and each run gets its own data folder.
 * The data-store test works on its own temporary file instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DataService.Internal;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class JoinTests
{
    [Fact]
    public void TweenReachesItsEndOverFramesAndCompletesOnceWhileTimeIsStopped()
    {
        GameHarness.Reset();
        Time.timeScale = 0;
        var group = new GameObject("g").AddComponent<CanvasGroup>();
        int done = 0;
        // The fade goes from 0 to 1 over 0.3 s on a linear curve. With timeScale at 0 it can only
        // advance on unscaled frame time. After 0.15 s of frames alpha should be near halfway, and
        // the check is loose because frames come in 1/30 s steps.
        UI.TweenUtil.AlphaCanvas(group, 0, 1, 0.3f, LeanTweenType.linear, () => done++);
        GameHarness.Run(0.15f);
        Assert.InRange(group.alpha, 0.2f, 0.8f);
        Assert.Equal(0, done);
        // A further second of frames is well past 0.3 s, so alpha must rest at exactly 1. The
        // callback must have run once, not on every frame after the end.
        GameHarness.Run(1);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(1, done);
    }

    [Fact]
    public void DataConnectionStoresQuotedTextAndItsKeyEncryptsTheFile()
    {
        // Each run uses a new file, so GetListTable can expect exactly one table.
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        var db = new DataConnection();
        db.Init(path);
        db.Open();
        // Key is set right after Open and before any table exists, so every write below goes to
        // the keyed file.
        db.Key("secret");
        db.CreateTableIfNotExist("T");
        // The apostrophes in keys and values check that quoting holds through insert, update, get
        // and IsExist.
        db.Insert("T", "it's", "a");
        db.Insert("T", "b", "x");
        db.Update("T", "it's", "it's 'q'");
        Assert.Equal("it's 'q'", db.Get("T", "it's"));
        Assert.True(db.IsExist("T", "it's"));
        db.Delete("T", "b");
        Assert.False(db.IsExist("T", "b"));
        Assert.Equal(new Dictionary<string, string> { { "it's", "it's 'q'" } }, db.GetAll("T"));
        Assert.Equal(new[] { "T" }, db.GetListTable());
        db.Close();

        // Reading the same file without calling Key must throw, which shows the stored content is
        // not readable as plain.
        var plain = new DataConnection();
        plain.Init(path);
        plain.Open();
        Assert.ThrowsAny<Exception>(() => plain.GetListTable());
        plain.Close();
    }

    [Fact]
    public void MainThreadPostRunsNextFrameAndDelaysCountTheirOwnClock()
    {
        GameHarness.Reset();
        // The dispatcher is initialized before any other thread posts to it.
        UniRx.MainThreadDispatcher.Initialize();
        int main = Environment.CurrentManagedThreadId, ranOn = 0;
        var thread = new Thread(() => ThreadHelper.RunOnMainThread(() => ranOn = Environment.CurrentManagedThreadId));
        thread.Start();
        thread.Join();
        // Join proves the post was made, yet the action has not run. It waits for the next frame
        // and then runs on the test thread.
        Assert.Equal(0, ranOn);
        Engine.Frame(0.1f);
        Assert.Equal(main, ranOn);

        Time.timeScale = 0;
        bool unscaled = false, scaled = false;
        // With timeScale 0, passing true makes the delay count unscaled time. It fires between 0.4
        // and 0.6 s of frames, while the scaled delay waits until timeScale is back at 1.
        Runner.Delay(0.5f, true, () => unscaled = true);
        Runner.Delay(0.5f, false, () => scaled = true);
        GameHarness.Run(0.4f);
        Assert.False(unscaled);
        GameHarness.Run(0.2f);
        Assert.True(unscaled);
        Assert.False(scaled);
        Time.timeScale = 1;
        GameHarness.Run(0.6f);
        Assert.True(scaled);
    }

    [Fact]
    public void JsonUsesKeyNamesBothWaysAndReadsErrorAtTopLevel()
    {
        // RankInfo writes its fields under the short keys N and S.
        var json = new RankInfo { Name = "a", Score = 5 }.GetDict().ToJson();
        Assert.Equal("{\"N\":\"a\",\"S\":5}", json);
        // Replies wrap the model in Content beside Error. FromJson reads model fields from Content
        // but takes Error from the top level, as RegisterResponse shows.
        var rank = JsonParser.FromJson<RankInfo>("{\"Content\":" + json + ",\"Error\":0}");
        Assert.Equal("a", rank.Name);
        Assert.Equal(5, rank.Score);
        var reply = JsonParser.FromJson<RegisterResponse>("{\"Content\":{\"PlayerId\":3},\"Error\":7}");
        Assert.Equal(3, reply.PlayerId);
        Assert.Equal(7, reply.Error);
        // Input that is not JSON, such as an HTML page, must give null rather than throw.
        Assert.Null(JsonParser.FromJson<RankInfo>("<html>"));
    }

    [Fact]
    public void NotifyShowsTheMessageAndOkClosesIt()
    {
        GameHarness.Start();
        // A second of frames lets the popup open before its text is read. OkButton must leave no
        // active NotifyPopup.
        UIController.Instance.Notify("x");
        GameHarness.Run(1);
        Assert.Equal("x", Object.FindObjectOfType<NotifyPopup>().txtMessage.text);
        GameHarness.Click("OkButton");
        Assert.Null(Object.FindObjectOfType<NotifyPopup>());
    }
}
