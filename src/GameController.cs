public class GameController : GameControllerBase<GameController>
{
    protected override void OnStart()
    {
        // The tutorial listens first, so it hears the home screen's show event.
        var mainTutorial = GetComponent<MainTutorial>();
        if (!mainTutorial.IsCompleted)
        {
            mainTutorial.Execute();
        }
        else
        {
            GetComponent<UpgradeTutorial>().Execute();
        }

        UIController.Instance.SwitchScreen<HomeScreen>();
    }
}
