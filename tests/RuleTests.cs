/*
 * Unit checks on small shared utilities: the event notifier and its per-type instances, an
 * observable property, the response builder's JSON, weighted random picks and shuffle, stored
 * settings, audio level conversions, a list of cloned prefabs, an object switcher and number
 * formatting. Only the tests that touch settings, scene objects or the frame loop call
 * GameHarness.Reset first. The rest work on plain objects.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// An empty subclass, so that EventNotifier&lt;OtherEvents&gt; is a second type argument
    /// distinct from EventNotifier.
    /// </summary>
    class OtherEvents : EventNotifier { }

    [Fact]
    public void ListenOnceFiresOnceAndPausedListenersWaitRegistered()
    {
        var events = new EventNotifier();
        int once = 0, paused = 0;
        events.ListenOnce("e", () => once++);
        var listener = events.Listen("e", () => paused++);
        // The second listener is set to fire once and is paused. Pausing skips it without removing
        // it, so the event stays registered.
        listener.IsOnce = listener.Pause = true;
        events.Notify("e");
        events.Notify("e");
        Assert.Equal((1, 0), (once, paused));
        Assert.True(events.ContainEvent("e"));
        // Once unpaused, it fires on the next notify only. With both once-listeners spent, the
        // event name is gone.
        listener.Pause = false;
        events.Notify("e");
        events.Notify("e");
        Assert.Equal((1, 1), (once, paused));
        Assert.False(events.ContainEvent("e"));
    }

    [Fact]
    public void RemoveDropsOneListenerOrTheWholeEventType()
    {
        var events = new EventNotifier();
        int a = 0, b = 0;
        var listener = events.Listen("e", () => a++);
        // A typed listener on the same name. Removing the untyped listener leaves this one, and
        // notifying with 2 adds 2 to b.
        events.Listen<int>("e", n => b += n);
        events.Remove(listener);
        events.Notify("e", 2);
        Assert.Equal((0, 2), (a, b));
        // Removing by name drops every listener still on it.
        events.Remove("e");
        events.Notify("e", 2);
        Assert.Equal(2, b);
        Assert.False(events.ContainEvent("e"));
    }

    [Fact]
    public void GenericNotifierIsOnePerTypeArgument()
    {
        // There is one instance per type argument, separate from the non-generic
        // EventNotifier.Instance.
        var first = EventNotifier<EventNotifier>.Instance;
        Assert.Same(first, EventNotifier<EventNotifier>.Instance);
        Assert.NotSame(first, EventNotifier<OtherEvents>.Instance);
        Assert.NotSame(first, EventNotifier.Instance);
        Assert.Same(EventNotifier.Instance, EventNotifier.Instance);
    }

    [Fact]
    public void PropertyNotifiesEveryAssignmentUntilRemoved()
    {
        var property = new Property<int>();
        var seen = new List<int>();
        // Setting the same value twice reports twice, so every assignment is reported. After
        // removal the value still changes but is no longer reported.
        var listener = property.OnChange(seen.Add);
        property.Value = 1;
        property.Value = 1;
        property.RemoveListener(listener);
        property.Value = 2;
        Assert.Equal(new[] { 1, 1 }, seen);
        Assert.Equal(2, property.Value);
    }

    [Fact]
    public void ResponseBuilderWrapsContentKeepsFirstKeyAndSetsError()
    {
        // An empty builder still writes an empty Content object with Error 0.
        Assert.Equal("{\"Content\":{},\"Error\":0}", new ResponseBuilder().GetDict().ToJson());
        // A second "a" is ignored, so 1 is kept. Error sits beside Content whatever the call
        // order, and the model is written with its short keys.
        var json = new ResponseBuilder().AddValue("a", 1).AddValue("a", 2).SetError(5)
            .AddModel("r", new RankInfo { Name = "n", Score = 3 }).GetDict().ToJson();
        Assert.Equal("{\"Content\":{\"a\":1,\"r\":{\"N\":\"n\",\"S\":3}},\"Error\":5}", json);
    }

    [Fact]
    public void RandomSkipsZeroWeightsAndShuffleKeepsElements()
    {
        // Weights 2, 0 and 3 apply to indexes 0 to 2. Over 300 draws, 0 and 2 come up and the
        // zero-weight index 1 never does. Weights of all zeros give 0.
        var picked = Enumerable.Range(0, 300).Select(i => RandomHelper.Random(2, 0, 3)).Distinct().OrderBy(i => i);
        Assert.Equal(new[] { 0, 2 }, picked);
        Assert.Equal(0, RandomHelper.Random(0, 0));
        var list = Enumerable.Range(0, 10).ToList();
        // Shuffle reorders the list in place and keeps the same elements.
        RandomHelper.Shuffle(list);
        Assert.Equal(Enumerable.Range(0, 10), list.OrderBy(i => i));
    }

    [Fact]
    public void GetBoolUsesDefaultWhenMissingAndOnlyPositiveIsTrue()
    {
        GameHarness.Reset();
        // A missing key gives the default. A stored 2 reads true with no default, and -1 reads
        // false even with a default of true, so only positive values are true.
        Assert.True(PlayerSetting.GetBool("k", true));
        PlayerSetting.SetInt("k", 2);
        Assert.True(PlayerSetting.GetBool("k"));
        PlayerSetting.SetInt("k", -1);
        Assert.False(PlayerSetting.GetBool("k", true));
    }

    [Fact]
    public void VolumeAndDecibelsConvertWithinTheirRanges()
    {
        // VolumeToDb maps 0 to -80 and 0.5 to -6.02, which is 20·log10(0.5), and caps inputs above
        // 1 at 0 dB. DbToVolume reverses it. DuckToDb gives -40 for 0.5, halfway to -80, and
        // clamps -1 and 2 to -80 and 0.
        Assert.Equal(-80f, AudioUtil.VolumeToDb(0), 3);
        Assert.Equal(-6.02f, AudioUtil.VolumeToDb(0.5f), 2);
        Assert.Equal(0f, AudioUtil.VolumeToDb(2), 3);
        Assert.Equal(0.5f, AudioUtil.DbToVolume(AudioUtil.VolumeToDb(0.5f)), 4);
        Assert.Equal(-80f, AudioUtil.DuckToDb(-1));
        Assert.Equal(-40f, AudioUtil.DuckToDb(0.5f));
        Assert.Equal(0f, AudioUtil.DuckToDb(2));
    }

    [Fact]
    public void ListElementClonesUnderParentAndDestroysAtFrameEnd()
    {
        GameHarness.Reset();
        var parent = new GameObject("P");
        var list = new ListElement { Parent = parent, Prefab = Resources.Load<GameObject>("Cell/RankElement") };
        var first = list.Add();
        list.Add();
        list.Add();
        Assert.Equal(3, parent.transform.childCount);
        Assert.Same(parent.transform, first.transform.parent);
        // Delete takes the item out of the list at once, but the object is destroyed only at frame
        // end. Unity's overloaded == then reports the destroyed object as null.
        list.Delete(0);
        Assert.Equal(2, list.Count);
        Assert.True(first != null);
        Engine.Frame(0.1f);
        Assert.True(first == null);
        // DeleteAll behaves the same: the count is 0 and the children are gone after the next
        // frame.
        list.DeleteAll();
        Engine.Frame(0.1f);
        Assert.Equal(0, list.Count);
        Assert.Equal(0, parent.transform.childCount);
    }

    [Fact]
    public void SwitcherShowsOnlyTheNamedObjectAndNoDefaultKeepsTheScene()
    {
        GameHarness.Reset();
        var a = new GameObject("A");
        var b = new GameObject("B");
        b.SetActive(false);
        // A starts active and B inactive. With no defaultName, the first frame leaves both as they
        // are.
        var switcher = new GameObject("S").AddComponent<ObjectSwitcher>();
        switcher.listObject.AddRange(new[] { a, b });
        Engine.Frame(0.1f);
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        // Switch activates the named object and deactivates the others in the list, and
        // SwitchDefault does the same for defaultName.
        switcher.Switch("B");
        Assert.False(a.activeSelf);
        Assert.True(b.activeSelf);
        switcher.defaultName = "A";
        switcher.SwitchDefault();
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
    }

    [Fact]
    public void FormatNumberGroupsDigits()
    {
        // The culture is fixed to en-US so digits are grouped with commas.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Assert.Equal("1,234,567", Formatter.FormatNumber(1234567));
        Assert.Equal("999", Formatter.FormatNumber(999));
    }
}
