/*
 * Checks the event core: ZEventSystem must keep dispatching correctly when listeners are added or
 * removed during a raise, and a ZEventBank registers and removes its listeners as one group.
 * MainMenu and AnimatorListener must react to events only while enabled or active.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EventCoreTests : EngineTest
{
    class Ping : ZGameEvent { }
    class Pong : ZGameEvent { }

    [Fact]
    public void ListenersChangedDuringARaiseDoNotBreakIt()
    {
        var calls = new List<string>();
        System.Action<Ping> second = e => calls.Add("second");
        System.Action<Ping> late = e => calls.Add("late");
        System.Action<Ping> first = e =>
        {
            calls.Add("first");
            // Removing second here keeps it from being called in this same raise; late, added now,
            // is first called on the next raise.
            ZEventSystem.RemoveListener(second);
            ZEventSystem.AddListener(late);
        };
        ZEventSystem.AddListener(first);
        ZEventSystem.AddListener(second);
        try
        {
            ZEventSystem.Raise(new Ping());
            Assert.Equal(new[] { "first" }, calls);
            ZEventSystem.Raise(new Ping());
            Assert.Equal(new[] { "first", "first", "late" }, calls);
        }
        finally
        {
            // Registrations made through ZEventSystem outlive the test unless removed, so the
            // finally block removes them even when an assertion fails.
            ZEventSystem.RemoveListener(first);
            ZEventSystem.RemoveListener(late);
        }
    }

    [Fact]
    public void EventBankRegistersItsListenersAndRemovesThemAll()
    {
        int pings = 0, pongs = 0;
        var bank = new ZEventBank(ZEventBank.Listener<Ping>(e => pings++));
        bank.Add(ZEventBank.Listener<Pong>(e => pongs++));
        ZEventSystem.Raise(new Ping());
        ZEventSystem.Raise(new Pong());
        bank.RemoveAll();
        ZEventSystem.Raise(new Ping());
        ZEventSystem.Raise(new Pong());
        // Each counter stops at 1 because the second pair of raises comes after RemoveAll.
        Assert.Equal((1, 1), (pings, pongs));
    }

    [Fact]
    public void MainMenuHidesAndShowsTheTitleOnlyWhileEnabled()
    {
        var title = new GameObject("Title");
        var menu = new GameObject("Menu").AddComponent<MainMenu>();
        menu.m_TitleAnim = title;

        ZEventSystem.Raise(new TitleToPhotoBoothEvent());
        Assert.False(title.activeSelf);
        ZEventSystem.Raise(new PhotoBoothToTitleEvent());
        Assert.True(title.activeSelf);

        menu.enabled = false;
        ZEventSystem.Raise(new TitleToPhotoBoothEvent());
        Assert.True(title.activeSelf);
    }

    [Fact]
    public void AnimatorListenerSetsTheTriggerWhileListening()
    {
        var go = new GameObject("Chef");
        var animator = go.AddComponent<Animator>();
        go.AddComponent<AnimatorListener>();
        // One step lets the listener run its startup and register before the first raise.
        EngineLoop.Step();

        ZEventSystem.Raise(new AnimatorListener.AnimatorTriggerEvent("wave"));
        go.SetActive(false);
        ZEventSystem.Raise(new AnimatorListener.AnimatorTriggerEvent("jump"));

        // firedTriggers holds hashed names, and the jump sent while the object is inactive is not
        // recorded.
        Assert.Equal(new[] { Animator.StringToHash("wave") }, animator.firedTriggers);
    }
}
