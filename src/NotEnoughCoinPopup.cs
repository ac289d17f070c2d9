/// <summary>
/// Its WatchVideo closes the popup, passing a new WatchVideo action to Close.
/// </summary>
public class NotEnoughCoinPopup : UI.Popup
{
    public void WatchVideo()
    {
        Close(() => new global::WatchVideo().Execute());
    }
}
