/// <summary>
/// A screen that announces ShowMapScreen each time it is shown.
/// </summary>
public class MapScreen : UI.Screen
{
    public override void OnShow(params object[] data)
    {
        base.OnShow(data);
        EventNotifier.Instance.Notify("ShowMapScreen");
    }
}
