/*
 * Guides a first session as a chain of steps: home screen, Start button, the stage numbered 1 on
 * the map, the upgrade screen's start button, then the home button on the win or lose screen. Each
 * step's next action is its final callback, so a step begins only after the previous pointer has
 * been used. After Complete, the next "ShowHomeScreen" event opens the ranking view.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MainTutorial : TutorialAction
{
    protected override void OnExecute()
    {
        LockUntilEvent("ShowHomeScreen", () =>
        {
            ShowPointer("StartButton", (pointer) =>
            {
                // The pointer sits 100 units below the Start button, rotated 180 degrees.
                pointer.Translate(0, -100.0f).SetRotate(180);

            }, () =>
            {
                LockUntilEvent("ShowMapScreen", () =>
                {
                    // If no icon has stage number 1, nothing happens in this branch and the later
                    // steps are never registered.
                    var firstStage = FindObjectsOfType<StageIcon>().FirstOrDefault(x => x.Data.Number == 1);
                    if (firstStage != null)
                    {
                        var contentSizeFitter = firstStage.transform.parent.GetComponent<ContentSizeFitter>();
                        var gridLayout = firstStage.transform.parent.GetComponent<GridLayoutGroup>();

                        // Both layout components on the icon's parent are off while the pointer is
                        // shown. They are turned back on only in the completion callback below.
                        contentSizeFitter.enabled = false;
                        gridLayout.enabled = false;

                        ShowPointer(firstStage.gameObject, firstStage.GetComponent<UIButton>(), (pointer) =>
                        {
                            pointer.Translate(0, +20.0f).SetRotate(180);
                        }, () =>
                        {
                            gridLayout.enabled = true;
                            contentSizeFitter.enabled = true;

                            LockUntilEvent("ShowUpgradeScreen", () =>
                            {
                                ShowPointer("UpgradeStartButton", (pointer) =>
                                {
                                    pointer.Translate(0, +20.0f).SetRotate(180);
                                }, () =>
                                {
                                    // The bool carried by the event selects which home button is
                                    // pointed at: "GoHomeWin" when true, "GoHomeLose" otherwise.
                                    OnEvent<bool>("ShowEndGameScreen", (isWin) =>
                                    {
                                        ShowPointer(isWin ? "GoHomeWin" : "GoHomeLose", (pointer) =>
                                        {
                                            pointer.Translate(0, +20.0f).SetRotate(180);
                                        }, () =>
                                        {
                                            Complete(() =>
                                            {
                                                // This subscription is made inside Complete's
                                                // callback, so the ranking opens only after the
                                                // tutorial has finished.
                                                OnEvent("ShowHomeScreen", () =>
                                                {
                                                    HomeScreen screen = UIController.Instance.GetScreen<HomeScreen>();
                                                    screen.ClickRanking();
                                                });
                                            });
                                        });
                                    });
                                });
                            });
                        });
                    }
                });
            });
        });
    }
}
