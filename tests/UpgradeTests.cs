/*
 * Drives the game through a test harness to check the upgrade flow: a confirmation popup before
 * coins are spent, per-item level caps, the not-enough-coins path, and a rewarded video that
 * grants coins. Each test seeds the saved user with SetUser, reads popup text with Reply or the
 * "Message" element, and checks the stored UserInfo. The first test starts the harness twice on
 * one folder to show the purchase was saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests
{
    private const string Ask = "Upgrade for 500 coins?", Max = "Already at max level.";

    [Fact]
    public void UpgradeAsksThenTakesCoinsRaisesLevelSavesAndPlaysSound()
    {
        // A unique folder per run, so the second Start on this path reloads only what this test
        // wrote.
        var path = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString());
        GameHarness.Start(path);
        SetUser(1000, 0, 0, 0);
        GameHarness.Click("StartButton");
        GameHarness.Click("Stage1");
        Assert.True(Engine.Click(GameHarness.Find("Gun").transform.Find("UpgradeButton").gameObject));
        GameHarness.Run(1);
        Assert.Equal(Ask, GameHarness.Text("Message"));
        // Still 1000 because nothing is charged until the popup is confirmed.
        Assert.Equal(1000, User().Coin);

        var audio = Object.FindObjectOfType<AudioManager>();
        var clip = audio.SoundList.First(s => s.Key == SoundDefine.hangarUpdate).AudioClip;
        Assert.True(Engine.Click(GameHarness.Find("YesButton")));
        Assert.True(GameHarness.RunUntil(() => audio.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip == clip)));
        Assert.Equal(500, User().Coin);
        Assert.Equal(1, User().GunLevel);

        // Starting again on the same path reloads the saved data, so matching values show the
        // purchase was persisted.
        GameHarness.Start(path);
        Assert.Equal(500, User().Coin);
        Assert.Equal(1, User().GunLevel);
    }

    [Fact]
    public void CapsAreElevenForGunAndArmorAndTenForDrone()
    {
        GameHarness.Start();
        // At level 10 gun and armor still offer the upgrade while the drone is already capped; 11,
        // 11, 9 reverses each case.
        SetUser(500, 10, 10, 10);
        Assert.Equal(Ask, Reply(new UpgradeGun()));
        Assert.Equal(Ask, Reply(new UpgradeArmor()));
        Assert.Equal(Max, Reply(new UpgradeDron()));
        SetUser(500, 11, 11, 9);
        Assert.Equal(Max, Reply(new UpgradeGun()));
        Assert.Equal(Max, Reply(new UpgradeArmor()));
        Assert.Equal(Ask, Reply(new UpgradeDron()));
    }

    [Fact]
    public void ShortOfCoinsOffersVideoOnlyWhenLoadedAndVideoPays500()
    {
        GameHarness.Reset();
        // With reward videos disabled, 499 coins (one short of 500) leads to the no-video reply.
        Object.Instantiate(Resources.Load<GameObject>("Main")).GetComponentInChildren<Ads>().EnableRewardVideo = false;
        SetUser(499, 0, 0, 0);
        Assert.Equal("Not enough coins.", Reply(new UpgradeGun()));
        Assert.Equal("No video is available right now.", Reply(new WatchVideo()));

        GameHarness.Start();
        SetUser(499, 0, 0, 0);
        Assert.True(GameHarness.RunUntil(() => Ads.Instance.IsRewardVideoLoaded()));
        new UpgradeArmor().Execute();
        GameHarness.Run(1);
        GameHarness.Click("WatchVideoButton");
        Assert.True(GameHarness.RunUntil(() => Object.FindObjectOfType<IncreaseCoinPopup>() != null));
        Assert.Equal("+500", GameHarness.Text("Amount"));
        // 499 plus the 500 reward gives 999.
        Assert.Equal(999, User().Coin);
    }

    private static UserInfo User()
    {
        return Service<UserDataService>.Instance.GetUserInfo();
    }

    private static void SetUser(int coin, int gun, int armor, int drone)
    {
        var user = User();
        user.Coin = coin;
        user.GunLevel = gun;
        user.ArmorLevel = armor;
        user.DronLevel = drone;
        Service<UserDataService>.Instance.PutUserInfo(user, null);
    }

    /// <summary>Runs the action, returns the message its popup shows, and closes the popup.</summary>
    private static string Reply(UserAction action)
    {
        action.Execute();
        GameHarness.Run(1);
        var message = GameHarness.Text("Message");
        // Back closes the popup, so a later Reply reads its own popup's message.
        UIController.Instance.Back();
        GameHarness.Run(1);
        return message;
    }
}
