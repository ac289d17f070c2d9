/*
 * Raises the drone level by one for 500 coins after confirmation. The check is level below 10, so
 * a level of 9 becomes 10, and 10 returns the max-level error.
 */
using UnityEngine;

public class UpgradeDron : UserAction
{
    protected override void OnExecute()
    {
        var userInfo = Service<UserDataService>.Instance.GetUserInfo();
        if (userInfo.DronLevel < 10)
        {
            int cost = 500;
            if (userInfo.Coin >= cost)
            {
                Confirm(Service<Localize>.Instance.Get("UPGRADE_CONFIRM"), () =>
                {
                    // The deduction and level increase happen inside the confirm callback, so
                    // cancelling leaves the user info unchanged.
                    userInfo.Coin -= cost;
                    userInfo.DronLevel += 1;

                    // Success and the upgrade sound wait for PutUserInfo's completion callback.
                    Service<UserDataService>.Instance.PutUserInfo(userInfo, () =>
                    {
                        Success();
                        AudioManager.Instance.PlaySound(SoundDefine.hangarUpdate);
                    });
                });
            }
            else
            {
                // With too few coins, whether a reward video is loaded decides between showing
                // NotEnoughCoinPopup and showing the localized "NOT_ENOUGH_COIN" text.
                if (Ads.Instance.IsRewardVideoLoaded())
                {
                    Error(() =>
                    {
                        UIController.Instance.ShowPopup<NotEnoughCoinPopup>();
                    });
                }
                else
                {
                    Error(Service<Localize>.Instance.Get("NOT_ENOUGH_COIN"));
                }
            }
        }
        else
        {
            Error(Service<Localize>.Instance.Get("ALREADY_MAX_LEVEL"));
        }
    }
}
