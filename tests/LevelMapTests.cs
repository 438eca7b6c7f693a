/*
 * Builds a custom level map for an event with three levels and three chests. It checks how the map
 * lays out nodes, unlocks levels, opens earned chests and starts a level on a tap, and how object
 * pools hand out instances. BuildMap wires a Game, the UI, an event with rewards and level
 * progression, a pooled node prefab, a path and chest objects, then calls Setup on the map.
 * Components whose fields must be set before they start are added while their GameObject is
 * inactive, then activated. GameEventTests also uses the static helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Gift = zSybeZoUser.GiftTypes;

public class LevelMapTests : EngineTest
{
    internal static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // Parenting comes first, then the requested active state; passing false lets a caller add
        // components and set fields before they wake.
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    internal static CustomReward Reward(string id, string requiredLevels, params (Gift, int)[] gifts)
    {
        var reward = new CustomReward { rewardID = id, requiredLevels = requiredLevels };
        foreach (var (gift, quantity) in gifts)
            reward.gifts.Add(new CustomGift { gift = gift, quantity = quantity });
        return reward;
    }

    /// <summary>A contents list showing gold gifts as label items.</summary>
    internal static UIPurchaseContentsList ContentsList(GameObject go)
    {
        // Only gold has an item type, so gifts of other kinds are never listed.
        GameObject itemPrefab = EngineLoop.NewPrefab("Item");
        var item = itemPrefab.AddComponent<UIPurchaseContentsListItem>();
        item.m_Label = itemPrefab.AddComponent<UILabel>();
        var list = go.AddComponent<UIPurchaseContentsList>();
        list.m_ItemTypes.Add(new UIPurchaseContentsList.ItemType { m_GiftType = Gift.gold, m_Prefab = item });
        return list;
    }

    internal static string[] Items(Component list)
    {
        // GetComponentsInChildren skips inactive objects by default, so only shown items are read.
        return list.GetComponentsInChildren<UIPurchaseContentsListItem>().Select(i => i.m_Label.text).ToArray();
    }

    /// <summary>A pool as a scene holds it: its fields are set before it wakes.</summary>
    static ObjectPoolGame Pool(GameObject parent, string name, ZPoolObject prefab, int initialSize, int capacity)
    {
        // The pool starts inactive and its private fields are set by reflection, so they are in
        // place when activation wakes it.
        var pool = Child(parent, name, false).AddComponent<ObjectPoolGame>();
        SetFields(pool, ("m_PoolName", name), ("m_Prefab", prefab), ("m_InitialSize", initialSize), ("m_Capacity", capacity));
        pool.gameObject.SetActive(true);
        return pool;
    }

    static void SetFields(ObjectPoolGame pool, params (string, object)[] fields)
    {
        foreach (var (field, value) in fields)
            typeof(ObjectPoolGame).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pool, value);
    }

    CustomLevelMap m_Map;
    GameEvent m_Event;
    CustomLevelProgression m_Progression;
    MapNode[] m_Nodes;
    GameObject m_Path, m_Chests;

    /// <summary>Three levels (stars 2, 0, 0) and chests a (level 0, collected), b (level 0), c (level 1).</summary>
    void BuildMap()
    {
        new GameObject("Game").AddComponent<Game>();
        Game.LoadUI();

        var ev = new GameObject("Event");
        ev.SetActive(false);
        ev.AddComponent<GameEventBuilder>().m_Data = new GameEventData { m_Name = "spring", m_EndDate = DateTime.UtcNow.AddDays(1) };
        var rewards = ev.AddComponent<CustomRewards>();
        rewards.rewardList = new List<CustomReward> { Reward("a", "0"), Reward("b", "0", (Gift.gold, 25), (Gift.heart, 1)), Reward("c", "1") };
        m_Progression = ev.AddComponent<CustomLevelProgression>();
        m_Progression.levelList.AddRange(new[] { new CustomLevelInfo(), new CustomLevelInfo(), new CustomLevelInfo() });
        ev.SetActive(true);
        m_Event = GameEventManager.get.availableEvent;
        // Level 0 gets two stars and chest a is already collected; the tests start from this
        // state.
        m_Event.m_Progress.levels[0].stars = 2;
        m_Event.m_Progress.rewards[0].collected = true;

        GameObject nodePrefab = EngineLoop.NewPrefab("MapButton");
        var node = nodePrefab.AddComponent<MapNode>();
        node.m_Button = nodePrefab.AddComponent<UIButtonZ>();
        node.m_Button.m_ClickCommand = "map point";
        for (int i = 0; i < 3; i++)
            node.m_Stars.Add(Child(nodePrefab, "Star"));
        // The looks are added in the order Locked, Fx, Unlocked, and Look reads whichever single
        // one is active.
        foreach (string look in new[] { "Locked", "Fx", "Unlocked" })
            node.m_StateLooks.Add(Child(nodePrefab, look));

        var mapObject = new GameObject("Map");
        // A pool with capacity 0 grows as needed, as the pool test shows with five stars.
        Pool(mapObject, "nodes", node, 0, 0);
        mapObject.AddComponent<Map>().m_PoolManager = mapObject.AddComponent<ObjectPoolManagerGame>();
        m_Path = Child(mapObject, "Path");
        for (int i = 0; i < 3; i++)
            Child(m_Path, "Point").transform.localPosition = new Vector3(i, 2 * i, 0);
        m_Chests = Child(mapObject, "Chests");
        foreach (string id in new[] { "a", "b", "c" })
        {
            var chest = Child(m_Chests, id).AddComponent<CustomLevelMapReward>();
            GameObject open = Child(chest.gameObject, "Open"), closed = Child(chest.gameObject, "Closed");
            chest.rewardID = id;
            // The open state shows Open and hides Closed, the closed state does the reverse, and
            // ChestOpen reads Open.
            chest.m_openState = State(open, closed);
            chest.m_closedState = State(closed, open);
        }

        GameObject popup = EngineLoop.NewPrefab("TreasurePopup");
        popup.AddComponent<UICustomRewardsCollect>().m_ContentsList = ContentsList(popup);

        m_Map = Child(mapObject, "LevelMap").AddComponent<CustomLevelMap>();
        m_Map.m_MapPath = m_Path.AddComponent<MapPath>();
        m_Map.m_MapButton = nodePrefab;
        m_Map.m_MapRewardNodes = m_Chests;
        m_Map.m_DelayRewardOpening = 1f;
        m_Map.m_PreUnlockDelay = 0.5f;
        // Setup receives the progress lists themselves, so star changes the tests make later are
        // seen by the map.
        m_Map.Setup(new PuzzleContext(), m_Progression, rewards, m_Event.m_Progress.levels, m_Event.m_Progress.rewards, "UI/OutOfLivesPopup", popup);
        m_Nodes = mapObject.GetComponentsInChildren<MapNode>();
    }

    void Tap(int node)
    {
        // A tap goes through the button's OnClick handler, and m_IntData on the button carries the
        // node index.
        m_Nodes[node].m_Button.SendMessage("OnClick");
    }

    static CustomLevelMapReward.State State(GameObject on, GameObject off)
    {
        return new CustomLevelMapReward.State { m_enable = new List<GameObject> { on }, m_disable = new List<GameObject> { off } };
    }

    static string Look(MapNode node)
    {
        return node.m_StateLooks.Single(l => l.activeSelf).name;
    }

    bool ChestOpen(int chest)
    {
        return m_Chests.transform.GetChild(chest).Find("Open").gameObject.activeSelf;
    }

    [Fact]
    public void SetupLaysTheNodesAndChestsAndTryOpenRewardsOpensTheFirstEarnedChest()
    {
        int unlocks = 0;
        // Counts the LevelUnlock presentations raised while the map works.
        var bank = new ZEventBank(ZEventBank.Listener<PuzzlePresentationEvent>(e => unlocks += e.type == PuzzlePresentationEvent.types.LevelUnlock ? 1 : 0));
        BuildMap();
        for (int i = 0; i < 3; i++)
            Assert.Equal((m_Path.transform.GetChild(i).position, i), (m_Nodes[i].transform.position, m_Nodes[i].m_Button.m_IntData));
        // Node 0 shows two of its three stars, only level 0 is unlocked and only chest a is open.
        Assert.Equal(new[] { true, true, false }, m_Nodes[0].m_Stars.Select(s => s.activeSelf));
        Assert.Equal(new[] { "Unlocked", "Locked", "Locked" }, m_Nodes.Select(Look));
        Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(ChestOpen));

        int saves = 0;
        EngineLoop.Step();
        // This first call handles unlocking level 1 and shows no popup.
        m_Map.TryOpenRewards(() => saves++);
        Assert.Null(UIGlobal.instance.topPopup());

        // At 0.6 s, past the 0.5 s pre-unlock delay, node 1 plays its Fx look and one unlock has
        // been raised; 0.5 s later it shows Unlocked.
        EngineLoop.Run(0.6f);
        Assert.Equal("Fx", Look(m_Nodes[1]));
        Assert.Equal(1, unlocks);
        EngineLoop.Run(0.5f);
        Assert.Equal("Unlocked", Look(m_Nodes[1]));

        int gold = zSybeZoUser.giftCount(Gift.gold), hearts = zSybeZoUser.giftCount(Gift.heart);
        // Chest b, earned by level 0's stars, opens on the next call. The second call, made while
        // its popup is up, neither collects again nor saves, so saves is 1.
        m_Map.TryOpenRewards(() => saves++);
        m_Map.TryOpenRewards(() => saves++);
        GameObject popup = UIGlobal.instance.topPopup();
        Assert.Equal("TreasurePopup(Clone)", popup.name);
        // The popup lists only the 25 gold; the heart is granted too but has no item type.
        Assert.Equal(new[] { "25" }, Items(popup.transform));
        Assert.Equal((gold + 25, hearts + 1), (zSybeZoUser.giftCount(Gift.gold), zSybeZoUser.giftCount(Gift.heart)));
        Assert.Equal(new[] { true, true, false }, m_Event.m_Progress.rewards.Select(r => r.collected));
        Assert.Equal((1, true), (saves, ChestOpen(1)));
        // Analytics records the event name and the reward ID.
        Assert.Equal(("spring", "b"), (Analytics.tracked.Last().st2, Analytics.tracked.Last().st3));

        // Without a treasure popup the earned chest is still collected.
        m_Map.HidePopup();
        // One star on level 1 earns chest c.
        m_Event.m_Progress.levels[1].stars = 1;
        typeof(CustomLevelMap).GetField("m_uiTreasurePopupPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_Map, null);
        m_Map.TryOpenRewards(() => saves++);
        Assert.Equal((2, true), (saves, ChestOpen(2)));
        bank.RemoveAll();
    }

    [Fact]
    public void ATapStartsItsLevelThroughGameOrShowsTheOutOfLivesPopupAndAPopupSwallowsTaps()
    {
        BuildMap();
        EngineLoop.Step();
        // The test expects a null puzzle request to leave the game on the map, so the taps below
        // start there.
        Game.Get.RequestPuzzleState(null);
        Assert.Equal(Game.eStates.map, Game.Get.gameState);

        // Tapping node 1 starts that level's puzzle through Game and plays SelectPlay.
        Tap(1);
        Assert.Equal(Game.eStates.puzzle, Game.Get.gameState);
        Assert.Same(m_Progression.levelList[1], Game.Get.puzzleContext.activeCustomLevelInfo);
        Assert.Contains(zAudioController.playing, s => s.name == "SelectPlay");

        Game.Get.progressTracking.life.lives = 0;
        // With no lives, a tap opens the out-of-lives popup instead of a level.
        Tap(0);
        Assert.Equal("OutOfLivesPopup(Clone)", UIGlobal.instance.topPopup().name);
        Game.Get.progressTracking.life.lives = 1;
        // While that popup is up the tap is swallowed, so the active level is still level 1.
        Tap(0);
        Assert.Same(m_Progression.levelList[1], Game.Get.puzzleContext.activeCustomLevelInfo);

        m_Map.HidePopup();
        // A step passes after the popup is hidden, and the tap then starts level 0 with no popup.
        EngineLoop.Step();
        Tap(0);
        Assert.Same(m_Progression.levelList[0], Game.Get.puzzleContext.activeCustomLevelInfo);
        Assert.Null(UIGlobal.instance.topPopup());
    }

    [Fact]
    public void PoolsAreBuiltFoundAndHandOutInstancesUpToTheirCapacity()
    {
        ZPoolObject coin = EngineLoop.NewPrefab("Coin").AddComponent<ZPoolObject>();
        ZPoolObject star = EngineLoop.NewPrefab("Star").AddComponent<ZPoolObject>();
        var root = new GameObject("Pools");
        // coins starts with 2 instances and caps at 3; stars starts empty with capacity 0.
        ObjectPoolGame coins = Pool(root, "coins", coin, 2, 3), stars = Pool(root, "stars", star, 0, 0);
        // gems is never activated and has no prefab, yet the manager still finds it by name.
        var gems = Child(root, "gems", false).AddComponent<ObjectPoolGame>();
        SetFields(gems, ("m_PoolName", "gems"));
        var manager = root.AddComponent<ObjectPoolManagerGame>();
        Assert.Same(coins.Pool, manager.FindPool(coin));
        Assert.Same(stars.Pool, manager.FindPool("stars"));
        Assert.NotNull(manager.FindPool("gems"));
        Assert.Null(manager.FindPool("rubies"));

        Assert.Equal(2, coins.transform.childCount);
        // The two prewarmed instances are inactive, so GetComponentsInChildren, which skips
        // inactive objects, finds none.
        Assert.Empty(coins.GetComponentsInChildren<ZPoolObject>());
        ZPoolObject[] taken = { coins.Pool.Acquire(), coins.Pool.Acquire(), coins.Pool.Acquire() };
        Assert.Equal(3, coins.GetComponentsInChildren<ZPoolObject>().Distinct().Count());
        // A fourth Acquire at capacity 3 returns null, and a released instance is the next one
        // handed out.
        Assert.Null(coins.Pool.Acquire());
        taken[1].Release();
        Assert.Same(taken[1], coins.Pool.Acquire());
        // Capacity 0 sets no cap, so five acquires make five children.
        for (int i = 0; i < 5; i++)
            stars.Pool.Acquire();
        Assert.Equal(5, stars.transform.childCount);

        // OnValidate clamps the initial size to the capacity, 15 down to 10, and negative values
        // to 0.
        SetFields(coins, ("m_InitialSize", 15), ("m_Capacity", 10));
        coins.SendMessage("OnValidate");
        Assert.Equal(10, coins.InitialSize);
        SetFields(coins, ("m_InitialSize", -1), ("m_Capacity", -2));
        coins.SendMessage("OnValidate");
        Assert.Equal((0, 0), (coins.InitialSize, coins.Capacity));
    }
}
