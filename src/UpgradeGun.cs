/*
 * Raises the gun level by one for 500 coins once the player confirms. Levels below 11 may upgrade,
 * so 10 becomes 11, and at 11 the max-level error is shown.
 */
using UnityEngine;

public class UpgradeGun : UserAction
{
    protected override void OnExecute()
    {
        var userInfo = Service<UserDataService>.Instance.GetUserInfo();
        if (userInfo.GunLevel < 11)
        {
            int cost = 500;
            if (userInfo.Coin >= cost)
            {
                Confirm(Service<Localize>.Instance.Get("UPGRADE_CONFIRM"), () =>
                {
                    // Coins and level are modified only inside the confirm callback, then saved
                    // through PutUserInfo.
                    userInfo.Coin -= cost;
                    userInfo.GunLevel += 1;
                    Service<UserDataService>.Instance.PutUserInfo(userInfo, () =>
                    {
                        // Success is reported and the sound played only after the save callback
                        // runs.
                        Success();
                        AudioManager.Instance.PlaySound(SoundDefine.hangarUpdate);
                    });
                });
            }
            else
            {
                // When coins are short, a loaded reward video leads to NotEnoughCoinPopup through
                // Error's callback; otherwise the localized error text is shown.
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
