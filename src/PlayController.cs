/*
 * Starts and stops a round on PlayScreen. Showing that screen clears both flags, so nothing fires
 * yet. The main action registered for PlayScreen then turns firing on for every listed gun and
 * continues. EndGame stops all guns, resets the drones and switches to the end screen with the
 * result.
 */
using System.Collections.Generic;

public class PlayController : MonoReference<PlayController>
{
    public bool GameOver;
    public bool StartFire;
    /// <summary>
    /// The player's gun and the drones.
    /// </summary>
    public List<Gun> guns = new List<Gun>();

    public override void OnAwake()
    {
        // Until the main action runs, the background scrolls slowly and nothing fires.
        EventNotifier.Instance.Listen("ShowPlayScreen", () =>
        {
            GameOver = false;
            StartFire = false;
        });

        UIController.Instance.SetMainScreenAction<PlayScreen>(next =>
        {
            GameOver = false;
            StartFire = true;
            foreach (var gun in guns)
            {
                gun.activateGun = true;
            }
            next();
        });
    }

    public void EndGame(bool isWin)
    {
        GameOver = true;
        StartFire = false;
        foreach (var gun in guns)
        {
            gun.activateGun = false;
            // Drones are reset as well as stopped.
            if (gun is Drones)
            {
                ((Drones)gun).Reset();
            }
        }

        UIController.Instance.SwitchScreen<EndGameScreen>(isWin);
    }
}
