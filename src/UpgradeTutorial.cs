/*
 * Waits for the upgrade screen, points at "UpgradeButton" offset by (-5, -30), and completes the
 * tutorial once it is used.
 */
using UnityEngine;

public class UpgradeTutorial : TutorialAction
{
    protected override void OnExecute()
    {
        LockUntilEvent("ShowUpgradeScreen", () =>
        {
            ShowPointer("UpgradeButton", (pointer) =>
            {
                pointer.Translate(-5, -30);
            }, () =>
            {
                // Passing null means nothing further runs after completion.
                Complete(null);
            });
        });
    }
}
