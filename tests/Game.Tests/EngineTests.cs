/*
 * Runs the engine's simulated frame loop through the game's own scripts to pin down the engine
 * rules they depend on: timed deactivation, reference remapping when a hierarchy is copied,
 * destruction that lands at the end of the frame, and scene loading that keeps persistent objects.
 * Each test builds its objects directly, advances time with Engine.RunSeconds, RunFrames or Step,
 * and then asserts on active state, identity or lookup results.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The frame loop and the engine rules the game's scripts rest on, through the scripts.</summary>
public class EngineTests : World
{
    /// <summary>
    /// Parents the new object through its transform, so path lookups such as "to" and
    /// GetComponentInChildren reach it.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    [Fact]
    public void UpdateHidesAPopupWhenItsTimeIsUp()
    {
        var popup = new GameObject("popup");
        var text = Child(popup, "text");
        var hide = popup.AddComponent<AutoHideAfterTime>();
        hide.timeForActive = 1f;
        hide.isAffectChildren = true;
        // The popup is still active after two seconds, so the countdown starts only when SetActive
        // is called, not when the component is added.
        Engine.RunSeconds(2f);
        Assert.True(popup.activeSelf);

        hide.SetActive();
        Engine.RunSeconds(0.9f);
        Assert.True(popup.activeSelf);
        // 0.9 s leaves the popup shown, and 0.2 s more makes 1.1 s, which passes timeForActive of
        // 1 s; because isAffectChildren is set, the child text is hidden as well.
        Engine.RunSeconds(0.2f);
        Assert.False(popup.activeSelf);
        Assert.False(text.activeSelf);
    }

    [Fact]
    public void ACopiedMenuSwitchesItsOwnPanels()
    {
        var menu = new GameObject("menu");
        var from = Child(menu, "from").AddComponent<PanelObject>();
        var to = Child(menu, "to").AddComponent<PanelObject>();
        to.gameObject.SetActive(false);
        var button = Child(from.gameObject, "button").AddComponent<SwitchToPanel>();
        button.toPanel = to;

        // Instantiate must retarget toPanel, which points inside the copied hierarchy, to the
        // clone's own "to" panel rather than the original's.
        var copy = (GameObject)Object.Instantiate(menu);
        var copyButton = copy.GetComponentInChildren<SwitchToPanel>();
        Assert.Equal("menu(Clone)", copy.name);
        Assert.Same(copy.transform.Find("to").GetComponent<PanelObject>(), copyButton.toPanel);

        // Input is ignored for delayInputFrame frames after start, so one more frame runs before
        // the click counts.
        Engine.RunFrames(GameConfiguration.delayInputFrame + 1);
        UICamera.Click(copyButton.gameObject);
        Engine.RunSeconds(copyButton.moveDuration + 0.1f);
        Assert.True(copyButton.toPanel.gameObject.activeSelf);
        Assert.False(copy.transform.Find("from").gameObject.activeSelf);
        // The originals keep their states: only the copy switched panels.
        Assert.False(to.gameObject.activeSelf);
        Assert.True(from.gameObject.activeSelf);
    }

    [Fact]
    public void DestroyedObjectIsGoneAtTheEndOfTheFrame()
    {
        var replay = new GameObject("ReplayResetAll");
        var boot = new GameObject("boot");
        boot.SetActive(false);
        // Reset on the inactive FE_BootUp destroys the object named ReplayResetAll, but until the
        // frame ends that object is still alive and findable.
        boot.AddComponent<FE_BootUp>().Reset();
        Assert.False(replay == null);
        Assert.Same(replay, GameObject.Find("ReplayResetAll"));

        // After one Step, the destroyed object compares equal to null through UnityEngine's
        // overloaded ==, and Find no longer returns it.
        Engine.Step();
        Assert.True(replay == null);
        Assert.Null(GameObject.Find("ReplayResetAll"));
    }

    [Fact]
    public void LoadingSceneLoadsTheMapKeepingPersistentObjectsAndTellingThem()
    {
        // Each loaded scene gets a new ResetInput on an object named after the scene; the last
        // assertion expects only the kept instance to remain afterwards.
        Engine.SceneLoader = name => new GameObject(name).AddComponent<ResetInput>();
        var keeper = new GameObject("input").AddComponent<ResetInput>();
        Engine.RunFrames(GameConfiguration.delayInputFrame + 5);
        Assert.False(GameConfiguration.CheckDelayInput());

        var loading = new GameObject("loading").AddComponent<LoadingMainMap>();
        // The first Step starts LoadingMainMap, and the level name changes only on the next Step,
        // so the load completes one frame later.
        Engine.Step();
        Assert.Equal("", Application.loadedLevelName);
        Engine.Step();
        Assert.Equal("FE_MainMap", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("FE_MainMap"));
        Assert.True(loading == null);
        Assert.False(keeper == null);
        // The load turns the input delay back on, and it clears again after delayInputFrame + 1
        // frames.
        Assert.True(GameConfiguration.CheckDelayInput());
        Engine.RunFrames(GameConfiguration.delayInputFrame + 1);
        Assert.False(GameConfiguration.CheckDelayInput());
        Assert.Same(keeper, Object.FindObjectsOfType(typeof(ResetInput)).Single());
    }
}
