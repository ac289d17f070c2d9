/// <summary>
/// Shows a rewarded video; when it completes, adds 500 coins, shows the coin popup with that amount
/// and reports success. On failure it picks a localized message for the error and reports it
/// through Error, and any other error type leaves the message empty.
/// </summary>
public class WatchVideo : UserAction
{
    protected override void OnExecute()
    {
        Ads.Instance.ShowRewardVideo(() =>
        {
            const int reward = 500;
            Service<UserDataService>.Instance.IncreaseCoin(reward, null);
            UIController.Instance.ShowPopup<IncreaseCoinPopup>(null, reward);
            Success();
        }, error =>
        {
            string msg = "";
            switch (error)
            {
                case VideoErrorType.NotAvailable:
                    msg = Service<Localize>.Instance.Get("VIDEO_NOT_AVAILABLE");
                    break;
                case VideoErrorType.NotSuccess:
                    msg = Service<Localize>.Instance.Get("VIDEO_WAS_SKIP");
                    break;
            }
            Error(msg);
        });
    }
}
