/// <summary>
/// When shown, picks the win or lose home button from its bool first argument and announces
/// ShowEndGameScreen with that value; GoHome returns to the home screen.
/// </summary>
public class EndGameScreen : UI.Screen
{
    public override void OnShow(params object[] data)
    {
        base.OnShow(data);
        bool isWin = (bool)data[0];
        GetComponent<ObjectSwitcher>().Switch(isWin ? "GoHomeWin" : "GoHomeLose");
        EventNotifier.Instance.Notify("ShowEndGameScreen", isWin);
    }

    public void GoHome()
    {
        UIController.Instance.SwitchScreen<HomeScreen>();
    }
}
