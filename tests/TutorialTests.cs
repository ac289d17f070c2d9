/*
 * Plays through the tutorials with Main started three times on one data folder, so what each run
 * saves decides what the next run shows. The first run follows the main tutorial's pointer button
 * by button through a game that ends in a win or a loss. The second run shows only the upgrade
 * tutorial, and the third shows none.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    static TutorialPointer Pointer()
    {
        return UnityEngine.Object.FindObjectOfType<TutorialPointer>();
    }

    static void PointerAt(string name)
    {
        // Passes when the pointer is within 100.5 units of the object, and puts the name in the
        // failure message.
        Assert.True((Pointer().transform.position - GameHarness.Find(name).transform.position).magnitude <= 100.5f, name);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MainTutorialWalksToEndThenUpgradeTutorialThenNeither(bool isWin)
    {
        // Kept in a variable because all three starts must share this folder.
        string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        GameHarness.Start(data);
        PointerAt("StartButton");
        GameHarness.Click("StartButton");
        PointerAt("Stage1");
        var grid = GameHarness.Find("Stage1").transform.parent;
        // While the pointer is on Stage1, the grid's layout components are off, and the click
        // turns them back on.
        Assert.False(grid.GetComponent<ContentSizeFitter>().enabled || grid.GetComponent<GridLayoutGroup>().enabled);
        GameHarness.Click("Stage1");
        Assert.True(grid.GetComponent<ContentSizeFitter>().enabled && grid.GetComponent<GridLayoutGroup>().enabled);
        PointerAt("UpgradeStartButton");
        GameHarness.Click("UpgradeStartButton");
        PlayController.Instance.EndGame(isWin);
        GameHarness.Run(1);
        string home = isWin ? "GoHomeWin" : "GoHomeLose";
        PointerAt(home);
        GameHarness.Click(home);
        GameHarness.Run(1);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<RankingPopup>());
        Assert.Null(Pointer());

        var main = GameHarness.Start(data);
        Assert.Null(Pointer());
        GameHarness.Click("StartButton");
        GameHarness.Click("Stage1");
        PointerAt("UpgradeButton");
        GameHarness.Click("UpgradeButton");
        Assert.Null(Pointer());
        Assert.True(main.GetComponentInChildren<UpgradeTutorial>().IsCompleted);

        GameHarness.Start(data);
        GameHarness.Click("StartButton");
        Assert.Null(Pointer());
        GameHarness.Click("Stage1");
        Assert.Null(Pointer());
    }
}
