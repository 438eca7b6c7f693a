/*
 * Checks a game event's custom rewards and saved progress, and the screen that shows an event's
 * reward and time left. Events come from GameObjects carrying a GameEventBuilder and are read back
 * through GameEventManager.get.availableEvent. JSON goes through ZMiniJSON, with numbers decoded
 * as doubles. Reward, contents list and child helpers come from LevelMapTests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Gift = zSybeZoUser.GiftTypes;
using static LevelMapTests;

public class GameEventTests : EngineTest
{
    static Hashtable Json(string json)
    {
        return (Hashtable)ZMiniJSON.Decode(json, ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble);
    }

    static GameObject EventObject(string name, double days)
    {
        var ev = new GameObject(name);
        // A negative days value gives an event that has already ended.
        ev.AddComponent<GameEventBuilder>().m_Data = new GameEventData { m_Name = name, m_EndDate = DateTime.UtcNow.AddDays(days) };
        return ev;
    }

    [Fact]
    public void CustomRewardsIndexCollectAndReadAndWriteTheirJSON()
    {
        GameObject ev = EventObject("spring", 1);
        GameEvent gameEvent = GameEventManager.get.availableEvent;
        // One reward is marked collected before CustomRewards exists, so its progress entry must
        // survive the setup.
        gameEvent.m_Progress.rewards.Add(new RewardProgress { collected = true });
        // CustomRewards is added while the object is inactive so its list is in place before it
        // starts. On activation, progress grows to one entry per reward and keeps the existing
        // one.
        ev.SetActive(false);
        var rewards = ev.AddComponent<CustomRewards>();
        rewards.rewardList = new List<CustomReward> { Reward("a", "0,2"), Reward("b", "1", (Gift.swaps, 3), (Gift.unlimitedHeart, 2)), Reward("c", "") };
        ev.SetActive(true);

        List<RewardProgress> progress = gameEvent.m_Progress.rewards;
        Assert.Equal(new[] { true, false, false }, progress.Select(r => r.collected));
        Assert.Same(rewards.rewardList[1], rewards.GetReward("b"));
        Assert.Null(rewards.GetReward("x"));
        // The levels have stars 1, 0 and 3. Reward a needs levels 0 and 2, both starred, so index
        // 0 unlocks. Reward b needs level 1, which has no stars. Reward c needs nothing and
        // unlocks. Indexes -1 and 3 are out of range and stay locked.
        var levels = new[] { 1, 0, 3 }.Select(s => new LevelProgress { stars = s }).ToList();
        Assert.Equal(new[] { false, true, false, true, false }, new[] { -1, 0, 1, 2, 3 }.Select(r => rewards.CalcIsRewardUnlocked(r, levels)));

        int swaps = zSybeZoUser.giftCount(Gift.swaps);
        // Collecting b grants its 3 swaps, marks its progress entry and tracks its reward ID in
        // analytics.
        rewards.CollectReward(1, progress);
        Assert.Equal(swaps + 3, zSybeZoUser.giftCount(Gift.swaps));
        Assert.Equal("b", Analytics.tracked.Last().st3);
        Assert.True(progress[1].collected);

        // FromJSON updates existing rewards by rewardID: b gets new levels and gifts. An unknown
        // ID and an entry with no ID are ignored, and the order stays a, b, c.
        rewards.FromJSON(Json("{\"rewardList\": [{\"rewardID\": \"b\", \"requiredLevels\": \"2\", \"gifts\": [{\"gift\": \"gold\", \"quantity\": 40}]}, {\"rewardID\": \"new\", \"requiredLevels\": \"1\"}, {\"requiredLevels\": \"1\"}]}"));
        Assert.Equal(new[] { "a", "b", "c" }, rewards.rewardList.Select(r => r.rewardID));
        Assert.Equal("0,2", rewards.rewardList[0].requiredLevels);
        // Reward b now needs level 2, which has 3 stars.
        Assert.True(rewards.CalcIsRewardUnlocked(1, levels));
        Assert.Equal((Gift.gold, 40), (rewards.rewardList[1].gifts.Single().gift, rewards.rewardList[1].gifts.Single().quantity));

        var table = new Hashtable();
        rewards.ToJSON(table);
        // The table is encoded and decoded again, so the values are checked after a real JSON
        // round trip.
        ArrayList written = (ArrayList)Json(ZMiniJSON.Encode(table, false))["rewardList"];
        var copy = new CustomReward();
        copy.FromJSON((Hashtable)written[1]);
        Assert.Equal(3, written.Count);
        Assert.Equal(("b", "2", 40), (copy.rewardID, copy.requiredLevels, copy.gifts.Single().quantity));
    }

    [Fact]
    public void EventProgressReadsWhatItWritesAndMergesTheLargerValuesOfTheSameEvent()
    {
        var saved = new GameEventProgress { eventID = "spring", completedCount = 2, launchPopupSurfaced = true };
        saved.levels.Add(new LevelProgress { highScore = 1500.5f, stars = 2, failCount = 1 });
        saved.rewards.Add(new RewardProgress { collected = true });
        var table = new Hashtable();
        saved.ToJSON(table);
        var read = new GameEventProgress();
        read.FromJSON(Json(ZMiniJSON.Encode(table, false)));
        Assert.Equal(("spring", 2, true), (read.eventID, read.completedCount, read.launchPopupSurfaced));
        Assert.Equal((1500.5f, 2, 1), (read.levels[0].highScore, read.levels[0].stars, read.levels[0].failCount));
        Assert.True(read.rewards[0].collected);

        var mine = new GameEventProgress { eventID = "spring" };
        mine.levels.Add(new LevelProgress { highScore = 10, stars = 1, failCount = 3 });
        mine.rewards.Add(new RewardProgress());
        var other = new GameEventProgress { eventID = "summer", launchPopupSurfaced = true };
        other.levels.Add(new LevelProgress { stars = 3 });
        // Merging progress that has another event ID changes nothing.
        mine.Merge(other);
        Assert.Equal((1, false), (mine.levels[0].stars, mine.launchPopupSurfaced));

        // For the same event, the larger high score, stars and fail count win, and so do a
        // collected reward, a surfaced popup and the higher completed count.
        mine.Merge(read);
        Assert.Equal((1500.5f, 2, 3), (mine.levels[0].highScore, mine.levels[0].stars, mine.levels[0].failCount));
        Assert.Equal((true, true, 2), (mine.rewards[0].collected, mine.launchPopupSurfaced, mine.completedCount));
    }

    /// <summary>The event screen: the contents of chest b and the timer.</summary>
    static (UIPurchaseContentsList, UILabel) EventScreen()
    {
        // The screen is built inactive so every field is set before its components start.
        var screen = new GameObject("EventScreen");
        screen.SetActive(false);
        var reward = screen.AddComponent<UIGameEventReward>();
        reward.m_RewardID = "b";
        reward.m_PurchaseContentsList = ContentsList(Child(screen, "Contents"));
        var timer = Child(screen, "Timer").AddComponent<UITimer>();
        timer.m_Label = timer.gameObject.AddComponent<UILabel>();
        screen.AddComponent<UIGameEventTimer>().m_uiTimer = timer;
        screen.SetActive(true);
        return (reward.m_PurchaseContentsList, timer.m_Label);
    }

    [Fact]
    public void TheEventScreenShowsTheAvailableEventsRewardAndCountsDownToItsEnd()
    {
        // Only an ended event exists, so the screen lists nothing and the timer label stays empty.
        EventObject("winter", -1);
        var (list, label) = EventScreen();
        Assert.Empty(Items(list));
        Assert.Equal("", label.text);

        EngineLoop.Reset();
        // After EngineLoop.Reset clears the first scene, the new end is 3*60+5.5 = 185.5 minutes
        // away. The timer shows this as 03:05 and about 30 seconds.
        GameObject ev = EventObject("spring", (3 * 60 + 5.5) / (24 * 60));
        ev.SetActive(false);
        ev.AddComponent<CustomRewards>().rewardList = new List<CustomReward> { Reward("b", "", (Gift.gold, 40), (Gift.swaps, 1)) };
        ev.SetActive(true);
        (list, label) = EventScreen();
        // Only gold has an item type in the list, so the swap gift is not shown.
        Assert.Equal(new[] { "40" }, Items(list));
        Assert.StartsWith("03:05:", label.text);
    }
}
