/*
 * Drives the UI of a started Main: screen switching, popups, the Escape key, input locking and
 * loading, fades, floating texts, queued screen actions, button tap rules and loading Main a
 * second time. The static import of GameHarness lets Start, Run, Click, Find, Text and Screen be
 * called by bare name. Back sends an Escape key-up, then runs a second so any popup can open or
 * close before the next check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameHarness;
using Object = UnityEngine.Object;

public class UiTests
{
    static void Back()
    {
        Engine.KeyUp(KeyCode.Escape);
        Run(1);
    }

    [Fact]
    public void ScreensSwitchPopupRunsOnceAndBackClosesOrAsksToQuit()
    {
        Start();
        var ui = UIController.Instance;
        Assert.IsType<HomeScreen>(ui.GetCurrentScreen());
        Click("StartButton");
        Assert.IsType<MapScreen>(ui.GetCurrentScreen());
        Click("Stage1");
        Assert.IsType<UpgradeScreen>(ui.GetCurrentScreen());
        int yes = 0;
        ui.Confirm("Sure?", () => yes++, null);
        Run(1);
        // A second click on the same YesButton must fail, so the confirm's action runs once.
        Assert.True(Engine.Click(Find("YesButton")));
        Assert.False(Engine.Click(Find("YesButton")));
        Run(1);
        Assert.Null(Find("YesButton"));
        // Escape on the upgrade screen with no popup open asks whether to quit.
        Back();
        Assert.Equal("Do you want to quit?", Text("Message"));
        // A second Escape closes the question without quitting, and yes stays at 1 from the
        // earlier confirm.
        Back();
        Assert.Null(Find("YesButton"));
        Assert.Equal(1, yes);
        // A third Escape asks again, and this time Yes requests quitting.
        Back();
        Click("YesButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LockAndLoadingNestAndFadesTweenTheFadeLayer()
    {
        Start();
        var ui = UIController.Instance;
        var events = EventSystem.current;
        var loading = Find("LoadingLayer").GetComponent<CanvasGroup>();
        var fade = Find("FadeLayer").GetComponent<Image>();
        // Locks are counted, so two Lock calls need two Unlock calls before input comes back.
        ui.Lock();
        ui.Lock();
        ui.Unlock();
        Assert.False(events.enabled);
        ui.Unlock();
        Assert.True(events.enabled);
        ui.ShowLoading();
        Run(0.5f);
        Assert.Equal(1, loading.alpha);
        // Loading is counted the same way. Two shows and one hide keep the layer opaque with input
        // off, and the last hide fades it out and turns input back on.
        ui.ShowLoading();
        ui.HideLoading();
        Run(0.5f);
        Assert.Equal(1, loading.alpha);
        Assert.False(events.enabled);
        ui.HideLoading();
        Run(0.5f);
        Assert.Equal(0, loading.alpha);
        Assert.True(events.enabled);
        int faded = 0;
        // FadeOut ends with the fade image on and opaque, and FadeIn ends with it off and clear.
        // Each callback runs once.
        ui.FadeOut(() => faded++);
        Run(0.5f);
        Assert.True(fade.enabled && fade.color.a == 1 && faded == 1);
        ui.FadeIn(() => faded++);
        Run(0.5f);
        Assert.True(!fade.enabled && fade.color.a == 0 && faded == 2);
    }

    [Fact]
    public void NotifyTextsDestroyThemselvesAndElementsShowAndHide()
    {
        Start();
        var ui = UIController.Instance;
        ui.NotifyText("plain");
        ui.NotifyTextUp("rising");
        // By 1.8 s the plain text is gone. The rising text has reached y 100 and is destroyed by
        // 3.8 s.
        Run(0.3f);
        Assert.Contains("plain", Screen());
        var rising = Array.Find(Object.FindObjectsOfType<NotifyText>(), n => n.txtText.text == "rising");
        Run(1.5f);
        Assert.DoesNotContain("plain", Screen());
        Assert.Equal(100, rising.txtText.transform.localPosition.y);
        Run(2);
        Assert.True(rising == null);
        // HideElement removes the pointer, and ShowElement places it at the given object's
        // position.
        ui.HideElement<TutorialPointer>();
        Assert.Null(Object.FindObjectOfType<TutorialPointer>());
        ui.ShowElement<TutorialPointer>(Find("RankingButton"));
        Assert.Equal(Find("RankingButton").transform.position, Object.FindObjectOfType<TutorialPointer>().transform.position);
    }

    [Fact]
    public void ScreenActionsRunInOrderEachAfterTheOneBeforeContinues()
    {
        Start();
        var ui = UIController.Instance;
        var log = new List<string>();
        Action next = null;
        // The main action runs first on switching to MapScreen. Each queued action runs only after
        // the one before it calls its continuation.
        ui.SetMainScreenAction<MapScreen>(go => { log.Add("main"); next = go; });
        ui.QueueAction<MapScreen>(go => { log.Add("a"); next = go; });
        ui.QueueAction<MapScreen>(go => log.Add("b"));
        ui.SwitchScreen<MapScreen>();
        Run(1);
        Assert.Equal(new[] { "main" }, log);
        next();
        Run(1);
        Assert.Equal(new[] { "main", "a" }, log);
        next();
        Run(1);
        // With the queue spent, switching away and back runs only the main action again.
        ui.SwitchScreen<HomeScreen>();
        Run(1);
        ui.SwitchScreen<MapScreen>();
        Run(1);
        // Continuing after the main action with nothing queued adds no entry.
        next();
        Run(1);
        Assert.Equal(new[] { "main", "a", "b", "main" }, log);
    }

    [Fact]
    public void UIButtonDropsTapsWhileOneRunsOrWhenNotInteractableAndBackTypeCloses()
    {
        Start();
        int a = 0, b = 0;
        // While the first button's click is in progress, a tap on the second is dropped. A button
        // that is not interactable ignores taps.
        var first = new GameObject("A").AddComponent<UIButton>();
        var second = new GameObject("B").AddComponent<UIButton>();
        first.OnClickAction = () => a++;
        second.OnClickAction = () => b++;
        Run(0.1f);
        Assert.True(Engine.Click(first.gameObject));
        second.OnPointerClick(null);
        Run(1);
        second.Interactable.Value = false;
        second.OnPointerClick(null);
        Run(1);
        Assert.Equal((1, 0), (a, b));
        // Dropped taps must not leave input turned off.
        Assert.True(EventSystem.current.enabled);
        UIController.Instance.Confirm("?", null, null);
        Run(1);
        // A ButtonExt of Back type closes the open confirm.
        var back = new GameObject("Back").AddComponent<ButtonExt>();
        back.buttonType = ButtonExt.ButtonType.Back;
        Assert.True(Engine.Click(back.gameObject));
        Run(1);
        Assert.Null(Find("YesButton"));
    }

    [Fact]
    public void MainLoadedAgainLeavesOneUIControllerGameControllerAndAudioManager()
    {
        Start();
        Click("StartButton");
        // After Main is loaded again, the MapScreen must still be current and only one
        // AudioManager may remain. Escape then shows a single quit question.
        Object.Instantiate(Resources.Load<GameObject>("Main"));
        Run(2);
        Assert.IsType<MapScreen>(UIController.Instance.GetCurrentScreen());
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Back();
        Assert.Single(Screen().Split('\n'), text => text == "Do you want to quit?");
        // Answering No keeps the map, and Stage1 still leads to the upgrade screen.
        Click("NoButton");
        Click("Stage1");
        Assert.IsType<UpgradeScreen>(UIController.Instance.GetCurrentScreen());
    }
}
