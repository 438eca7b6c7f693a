/*
 * Boots a minimal scene with a Game and a Boot component and checks which game states it passes
 * through. A bank of listeners logs each state event as a line of text. Dispose empties the bank
 * before the engine teardown, so no listener outlives a test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests : EngineTest
{
    readonly List<string> m_Events = new List<string>();
    readonly ZEventBank m_Listeners = new ZEventBank();

    void Record<T>(System.Func<T, string> describe) where T : ZGameEvent
    {
        m_Listeners.Add(ZEventBank.Listener<T>(e => m_Events.Add(describe(e))));
    }

    public override void Dispose()
    {
        m_Listeners.RemoveAll();
        base.Dispose();
    }

    GameObject BootScene()
    {
        // Each listener adds one line per event, so the exact expected sequence in the first test
        // also checks that each event fires only once.
        Record<GameStateEndingEvent>(e => "ending " + e.ending + ">" + e.next);
        Record<GameStateBeginTransition>(e => "transition " + e.ending + ">" + e.next);
        Record<GameStateEvent>(e => "state " + e.state);
        var boot = new GameObject("Boot");
        boot.AddComponent<Game>().m_Splash = new GameObject("Splash");
        boot.AddComponent<Boot>();
        return boot;
    }

    [Fact]
    public void BootEntersTheTitleOnceLoadsTheUIAndRemovesTheSplashWhenDisabled()
    {
        GameObject boot = BootScene();
        GameObject splash = Game.Get.m_Splash;
        EngineLoop.RunFrames(5);

        Assert.Equal(new[] { "ending boot>title", "transition boot>title", "state title" }, m_Events);
        Assert.Equal(Game.eStates.title, Game.Get.gameState);
        Assert.True(UIGlobal.instance);
        // The splash still exists while Boot is enabled; a Unity object tests false only once it
        // has been destroyed, which happens one step after Boot is disabled.
        Assert.True(splash);

        boot.GetComponent<Boot>().enabled = false;
        EngineLoop.Step();
        Assert.False(splash);
    }

    [Fact]
    public void TestSetupStartupStateOverridesTheNextState()
    {
        // TestSetup.get is shared by every test, so the finally block sets the override back to
        // none even when an assertion fails.
        TestSetup.get.m_StartupStageIndex = Game.eStates.map;
        try
        {
            BootScene();
            EngineLoop.RunFrames(2);
            Assert.Equal(Game.eStates.map, Game.Get.gameState);
        }
        finally
        {
            TestSetup.get.m_StartupStageIndex = Game.eStates.none;
        }
    }

    [Fact]
    public void AStateThatCannotBeEnteredGivesWayToTheFallback()
    {
        new GameObject("Game").AddComponent<Game>();
        // With no Boot present, a request for none ends in map, the state Game falls back to.
        ZEventSystem.Raise(new GameRequestStateEvent(Game.eStates.none));
        Assert.Equal(Game.eStates.map, Game.Get.gameState);
    }
}
