/*
 * Runs the game through GameHarness and checks its ads and audio: when ads load and reload, how
 * rewards and errors are reported, how ad units fall back and retry, the disable-ads setting, the
 * test panel, and how sounds, music, volumes and mute are played and applied. Each test captures
 * console output into _log, so it can look for lines the ads code and ad stubs write. Tests that
 * pass one path to two Start calls check what is kept from one start to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

public class AdsAudioTests : IDisposable
{
    readonly TextWriter _out = Console.Out;
    readonly StringWriter _log = new StringWriter();

    /// <summary>
    /// Console output is captured for this test only, and Dispose restores the previous writer.
    /// </summary>
    public AdsAudioTests() { Console.SetOut(_log); }

    public void Dispose() { Console.SetOut(_out); }

    /// <summary>
    /// Console.SetOut installs a synchronized writer, so locking Console.Out keeps writes from
    /// other threads out while the log is read.
    /// </summary>
    string Log() { lock (Console.Out) return _log.ToString(); }

    /// <summary>
    /// Reads the private _banner field of the Ads singleton by reflection; null means no banner
    /// exists.
    /// </summary>
    static object Banner() { return typeof(Ads).GetField("_banner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ads.Instance); }

    /// <summary>
    /// Gives a new folder under the temp path on each call, so data saved in one test is not seen
    /// by another.
    /// </summary>
    static string NewPath() { return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()); }

    /// <summary>
    /// Each Request is counted and answered at once with Ok; Show and Hide do nothing.
    /// </summary>
    class FakeUnit : IAdUnit
    {
        public bool Ok;
        public int Requests;
        public void Request(Action<bool> callback) { Requests++; callback(Ok); }
        public void Show(Action<bool> callback) { }
        public void Hide() { }
    }

    [Fact]
    public void AdsLoadASecondAfterStartAndRewardOnlyAVideoWatchedToItsEnd()
    {
        Reset();
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Main"));
        // At 0.9 seconds no ad has loaded yet; the waits below show they arrive after that.
        Run(0.9f);
        var ads = Ads.Instance;
        Assert.True(Banner() == null && !ads.IsInterstitialLoaded());
        Assert.True(RunUntil(() => ads.IsInterstitialLoaded() && ads.IsRewardVideoLoaded()));
        Assert.NotNull(Banner());
        ads.ShowInterstitial();
        // Three parts means "loaded test-interstitial" was logged twice: the first load and a
        // reload after the show.
        Assert.True(RunUntil(() => Log().Split("loaded test-interstitial").Length == 3));
        int watched = 0, main = Environment.CurrentManagedThreadId;
        var errors = new List<VideoErrorType>();
        // The reward is reported on the main thread only.
        ads.ShowRewardVideo(() => watched += Environment.CurrentManagedThreadId == main ? 1 : 9, errors.Add);
        // A reward from another thread would add 9, so reaching exactly 1 shows it came on the
        // main thread.
        Assert.True(RunUntil(() => watched == 1));
        // Asked again before a new video has loaded, this show gives NotAvailable, the first
        // expected error.
        ads.ShowRewardVideo(() => watched++, errors.Add);
        Assert.True(RunUntil(ads.IsRewardVideoLoaded));
        // Watched outside this show: its reward must not count for the next one.
        RewardBasedVideoAd.Instance.Show();
        Thread.Sleep(200);
        // The video was already watched by the direct Show above, so this show gives NotSuccess
        // and no reward, leaving watched at 1.
        ads.ShowRewardVideo(() => watched++, errors.Add);
        Run(0.5f);
        Assert.Equal(1, watched);
        Assert.Equal(new[] { VideoErrorType.NotAvailable, VideoErrorType.NotSuccess }, errors);
    }

    [Fact]
    public void FailedUnitFallsThroughAndAnAllFailedListRetriesAfter15s()
    {
        Start();
        var request = typeof(Ads).GetMethod("RequestUnitList", BindingFlags.NonPublic | BindingFlags.Instance);
        FakeUnit bad = new FakeUnit(), good = new FakeUnit { Ok = true }, last = new FakeUnit();
        var loaded = new List<IAdUnit>();
        Action<IAdUnit> onSuccess = loaded.Add;
        // In list "a", bad fails and good succeeds, so last is never requested.
        request.Invoke(Ads.Instance, new object[] { "a", new List<IAdUnit> { bad, good, last }, onSuccess });
        Assert.Equal(0, last.Requests);
        // In list "b" both units fail; at 14 seconds bad has been requested twice (once per list),
        // so no retry has run yet.
        request.Invoke(Ads.Instance, new object[] { "b", new List<IAdUnit> { bad, last }, onSuccess });
        Run(14);
        Assert.Equal(2, bad.Requests);
        last.Ok = true;
        // Between 14 and 16 seconds list "b" is retried: bad is requested a third time and last,
        // now Ok, loads.
        Run(2);
        Assert.Equal(3, bad.Requests);
        Assert.Equal(new IAdUnit[] { good, last }, loaded);
    }

    [Fact]
    public void DisableAdRemovesTheBannerAndIsKeptAcrossStarts()
    {
        string path = NewPath();
        Start(path);
        Assert.True(RunUntil(() => Banner() != null));
        Ads.Instance.DisableAd = true;
        // Setting DisableAd removes the banner at once, without a restart.
        Assert.Null(Banner());
        Start(path);
        Assert.True(RunUntil(Ads.Instance.IsRewardVideoLoaded));
        // After the restart the reward video still loads, but the banner and interstitial stay
        // off.
        Assert.True(Banner() == null && !Ads.Instance.IsInterstitialLoaded());
    }

    [Fact]
    public void MainLoadedAgainKeepsOneAdsWithOneBanner()
    {
        Start();
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Main"));
        Assert.True(RunUntil(() => Ads.Instance.IsRewardVideoLoaded()));
        Run(2);
        // A second Main still leaves one banner load and one MobileAds initialization in the log.
        Assert.Single(Log().Split('\n'), line => line.Contains("[BannerView] loaded"));
        Assert.Single(Log().Split('\n'), line => line.Contains("[MobileAds] Initialize"));
    }

    [Fact]
    public void TestPanelLoadsAndShowsEachFacebookAdForATypedUnitId()
    {
        Start();
        Click("AdTestButton");
        Click("FacebookBanner");
        Click("InputOkButton");
        // Confirming with an empty unit id closes the input panel and loads no Facebook banner.
        Assert.Null(Find("InputPanel"));
        Assert.DoesNotContain("[AdView]", Log());
        foreach (var (button, shown) in new[] { ("FacebookInterstitial", "[InterstitialAd] Show"), ("FacebookBanner", "[AdView at y 100] Show"), ("FacebookReward", "[RewardedVideoAd] Show") })
        {
            Click(button);
            Find("AdUnitInput").GetComponent<InputField>().text = "unit";
            Click("InputOkButton");
            Assert.True(RunUntil(() => Log().Contains(shown)), button);
        }
        Click("CloseTestButton");
        Assert.Null(Find("FacebookReward"));
    }

    [Fact]
    public void SoundsPlayByKeyOrClipAtMostTenAndTheSameMusicKeyDoesNotRestart()
    {
        Start();
        var audio = (AudioManager)AudioManager.Instance;
        var sources = audio.GetComponents<AudioSource>();
        AudioClip click = audio.SoundList[1].AudioClip;
        audio.PlaySound(SoundDefine.hangarUpdate);
        for (int i = 0; i < 10; i++)
            audio.PlaySound(click);
        Assert.Equal(audio.SoundList[0].AudioClip, sources[0].clip);
        // Sources 0 to 9 play sounds: with one busy on hangarUpdate, only nine of the ten click
        // plays find a free source.
        Assert.Equal(9, sources.Count(s => s.isPlaying && s.clip == click));
        Assert.False(sources[10].isPlaying);
        audio.PlayMusic("main");
        Run(0.5f);
        audio.PlayMusic("main");
        // Playing the same music key again does not restart it, so its time is still past the 0.5
        // seconds run.
        Assert.True(sources[10].clip == audio.MusicList[0].AudioClip && sources[10].time > 0.4f);
    }

    [Fact]
    public void VolumesAndMuteAreKeptAndAppliedToMixerAndSourcesAfterRestart()
    {
        string path = NewPath();
        Start(path);
        var audio = (AudioManager)AudioManager.Instance;
        audio.SoundVolume = 0.5f;
        audio.MusicVolume = 2;
        audio.SoundOff = true;
        audio.MusicOff = true;
        AssertApplied();
        // The mixer is set to other values before the restart, so the second check proves the
        // saved settings are applied again.
        audio.mixer.SetFloat("SoundVolume", 0);
        audio.mixer.SetFloat("MusicVolume", -80);
        Start(path);
        AssertApplied();
        audio = (AudioManager)AudioManager.Instance;
        audio.SoundOff = false;
        // Unmuting sound brings the ten sound sources back to volume 1, while the music source
        // stays muted.
        Assert.Equal(10, audio.GetComponents<AudioSource>().Count(s => s.volume == 1));
    }

    static void AssertApplied()
    {
        var audio = (AudioManager)AudioManager.Instance;
        // Muted sources must stay at volume 0 even after a sound and the music start.
        Action muted = () => Assert.All(audio.GetComponents<AudioSource>(), s => Assert.Equal(0, s.volume));
        muted();
        audio.PlaySound("click");
        audio.PlayMusic("main");
        muted();
        audio.mixer.GetFloat("SoundVolume", out float sound);
        audio.mixer.GetFloat("MusicVolume", out float music);
        // The mixer holds decibels: 20·log10(0.5) ≈ -6.02 for sound, and a music volume of 2 gives
        // 0 dB, the same as 1.
        Assert.Equal((-6.02, 0f), (Math.Round(sound, 2), music));
    }
}
