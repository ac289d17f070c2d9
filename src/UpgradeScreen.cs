/*
 * An upgrade screen that redraws the coins and three levels from the stored user record every
 * frame, so the results of upgrade actions appear without any refresh call. Its buttons run the
 * matching upgrade action or switch to play, and showing it announces ShowUpgradeScreen.
 */
using UnityEngine.UI;

public class UpgradeScreen : UI.Screen
{
    public Text txtCoin;
    public Text txtGunLevel;
    public Text txtArmorLevel;
    public Text txtDronLevel;

    public override void OnShow(params object[] data)
    {
        base.OnShow(data);
        EventNotifier.Instance.Notify("ShowUpgradeScreen");
    }

    private void Update()
    {
        // This is a cache lookup, not a file read, because UserInfo is registered with memory
        // caching.
        var userInfo = Service<UserDataService>.Instance.GetUserInfo();
        txtCoin.text = userInfo.Coin.ToString();
        txtGunLevel.text = userInfo.GunLevel.ToString();
        txtArmorLevel.text = userInfo.ArmorLevel.ToString();
        txtDronLevel.text = userInfo.DronLevel.ToString();
    }

    public void UpgradeGun()
    {
        new UpgradeGun().Execute();
    }

    public void UpgradeArmor()
    {
        new UpgradeArmor().Execute();
    }

    public void UpgradeDron()
    {
        new UpgradeDron().Execute();
    }

    public void StartPlay()
    {
        UIController.Instance.SwitchScreen<PlayScreen>();
    }
}
