/*
 * Raises the armor level by one for 500 coins after the player confirms. Upgrades are allowed
 * while the level is below 11, so a level of 10 becomes 11, and 11 then reports the max-level
 * error.
 */
using UnityEngine;

public class UpgradeArmor : UserAction
{
    protected override void OnExecute()
    {
        var userInfo = Service<UserDataService>.Instance.GetUserInfo();
        if (userInfo.ArmorLevel < 11)
        {
            int cost = 500;
            if (userInfo.Coin >= cost)
            {
                 Confirm(Service<Localize>.Instance.Get("UPGRADE_CONFIRM"), () =>
                 {
                     // Coins and level change only after confirmation. Success and the sound run
                     // only in the callback passed to PutUserInfo, after the record is handed
                     // back.
                     userInfo.Coin -= cost;
                     userInfo.ArmorLevel += 1;

                     Service<UserDataService>.Instance.PutUserInfo(userInfo, () =>
                     {
                         Success();
                         AudioManager.Instance.PlaySound(SoundDefine.hangarUpdate);
                     });
                 });
            }
            else
            {
                // When short of coins, a loaded reward video leads to the NotEnoughCoinPopup
                // through Error's callback; otherwise a localized message is shown.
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
