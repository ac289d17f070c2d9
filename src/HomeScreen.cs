/// <summary>
/// Announces ShowHomeScreen when shown; its buttons switch to the map screen or open the ranking
/// popup.
/// </summary>
public class HomeScreen : UI.Screen
{
    public override void OnShow(params object[] data)
    {
        base.OnShow(data);
        EventNotifier.Instance.Notify("ShowHomeScreen");
    }

    public void ClickStart()
    {
        UIController.Instance.SwitchScreen<MapScreen>();
    }

    public void ClickRanking()
    {
        UIController.Instance.ShowPopup<RankingPopup>();
    }
}
