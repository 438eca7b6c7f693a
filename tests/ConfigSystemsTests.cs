/*
 * Exercises the config-driven systems (dynamic difficulty, dynamic messages and config switches)
 * against a temporary persistent data folder made for each test instance. SetConfig applies config
 * values and remembers what each key held before. Dispose puts those values back and clears the
 * debug switch. It then removes the folder inside a finally block, so the folder goes even if
 * teardown throws. Helpers raise round-over events, build the JSON a message is read from and
 * close popups through their button, so the tests can check what each system shows and saves.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each test saves into its own persistent data folder and gives back the settings it changed.</summary>
public class ConfigSystemsTests : EngineTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test writes into its own folder.
    /// </summary>
    readonly string m_Data = Directory.CreateTempSubdirectory("config-systems").FullName;
    readonly Hashtable m_OldConfig = new Hashtable();

    public ConfigSystemsTests()
    {
        // Set in the constructor, before any system is created, so every save and bundle file the
        // tests touch lands in the temporary folder.
        Application.persistentDataPath = m_Data;
    }

    public override void Dispose()
    {
        try
        {
            // Keys that were absent before the test were recorded as null, so applying the table
            // resets them as well.
            GameConfig.Apply(m_OldConfig);
            DebugMenu.SetBool("Puzzle/EnableDynamicDifficultyMoveShift", false);
            base.Dispose();
        }
        finally
        {
            Application.persistentDataPath = null;
            Directory.Delete(m_Data, true);
        }
    }

    void SetConfig(Hashtable values)
    {
        // Only the first value seen for a key is kept, so setting the same key twice in one test
        // still restores the value from before the test.
        foreach (string key in values.Keys)
            if (!m_OldConfig.ContainsKey(key))
                m_OldConfig[key] = GameConfig.TryGetValue(key, out string old) ? old : null;
        GameConfig.Apply(values);
    }

    static DynamicDifficultyManager NewDifficultyManager()
    {
        var ddm = new GameObject("Difficulty").AddComponent<DynamicDifficultyManager>();
        // One step lets the new manager run its startup before the test raises any events.
        EngineLoop.Step();
        return ddm;
    }

    static void Round(int levelIndex, bool passed)
    {
        // The middle argument is always true here; the last one says whether the round was passed.
        ZEventSystem.Raise(new ProgressRoundOverCalculated(new LevelInfo(levelIndex), true, passed));
    }

    [Fact]
    public void DifficultyMovesWithCountedRoundsAndIsFixedPerLevelAcrossRuns()
    {
        // The stored difficulty is seeded before the manager starts, so it begins from 0.5.
        LocalSaveData.setFloat("DynamicDifficultyCurrent", 0.5f);
        DynamicDifficultyManager ddm = NewDifficultyManager();
        SetConfig(new Hashtable { { "DynamicDifficultyMoveShiftEnabled", true }, { "DynamicDifficultyLockForEachLevelEnabled", true }, { "DynamicDifficultyIgnoreLevelsBelow", 3 } });

        // The test expects these two passes plus the failed round at index 2 to leave 0.54 saved,
        // and expects level 10 to report that same value.
        Round(1, true);
        Round(2, true);
        ZEventSystem.Raise(new ProgressRoundOverCalculated(new LevelInfo(2), true, false));
        Assert.Equal(0.54f, LocalSaveData.getFloat("DynamicDifficultyCurrent", 0f), 4);
        Assert.Equal(0.54f, ddm.GetDifficultyForLevel(10), 4);

        // Five more wins move the shared value. Level 10 still gets a shift of -7 on 100 moves
        // while level 11 gets -10, so a level keeps the difficulty it was first given.
        for (int i = 0; i < 5; i++)
            Round(5, true);
        Assert.Equal(-7, ddm.GetMoveShiftAmount(100, 10));
        Assert.Equal(-10, ddm.GetMoveShiftAmount(100, 11));

        // A new manager made after the old one is destroyed still reports 0.54 for level 10, so
        // the per-level value comes back from saved data.
        Object.DestroyImmediate(ddm.gameObject);
        Assert.Equal(0.54f, NewDifficultyManager().GetDifficultyForLevel(10), 4);
    }

    [Fact]
    public void SkillIsClampedAndMoveIncrementsAndTheDebugSwitchGateTheShift()
    {
        // With a traverse range of two wins, three wins leave the stored value clamped at 1.
        SetConfig(new Hashtable { { "DynamicDifficultyIgnoreLevelsBelow", 1 }, { "DynamicDifficultyMoveShiftNumWinsToTraverseRange", 2 }, { "DynamicDifficultyMoveShiftTargetWinRatio", 1 } });
        DynamicDifficultyManager ddm = NewDifficultyManager();

        for (int i = 0; i < 3; i++)
            Round(0, true);
        Assert.Equal(1f, LocalSaveData.getFloat("DynamicDifficultyCurrent", 0f));
        // Until the debug switch is on, the shift is 0 even at full difficulty; with it on, 16
        // moves lose 2.
        Assert.Equal(0, ddm.GetMoveShiftAmount(16, 0));
        DebugMenu.SetBool("Puzzle/EnableDynamicDifficultyMoveShift", true);
        Assert.Equal(-2, ddm.GetMoveShiftAmount(16, 0));

        for (int i = 0; i < 3; i++)
            Round(0, false);
        // Without move increment, three losses stop at 0.
        Assert.Equal(0f, LocalSaveData.getFloat("DynamicDifficultyCurrent", 1f));

        // Once move increment is allowed, the same losses go down to -1, and the shift turns
        // positive: 2 extra moves on 16.
        SetConfig(new Hashtable { { "DynamicDifficultyMoveShiftAllowMoveIncrement", true } });
        for (int i = 0; i < 3; i++)
            Round(0, false);
        Assert.Equal(-1f, LocalSaveData.getFloat("DynamicDifficultyCurrent", 0f));
        Assert.Equal(2, ddm.GetMoveShiftAmount(16, 1));

        SetConfig(new Hashtable { { "DynamicDifficultyMoveShiftAllowMoveIncrement", false } });
        // With the increment turned off again there is no shift, although the stored value is
        // still -1.
        Assert.Equal(0, ddm.GetMoveShiftAmount(16, 2));
    }

    static string Message(string id, string extra)
    {
        // Every message gets a start and end date wide enough to be current now, and extra must
        // begin with a comma. Where extra repeats StartDate or EndDate, the tests expect the later
        // value to be used.
        return "{\"MessageID\": \"" + id + "\", \"StartDate\": \"2000-01-01\", \"EndDate\": \"2100-01-01\"" + extra + "}";
    }

    static UIDynamicMessagePopup[] Popups()
    {
        return Object.FindObjectsOfType<UIDynamicMessagePopup>();
    }

    static void Close(UIDynamicMessagePopup popup)
    {
        // The click reaches the button through SendMessage, and two frames let the popup finish
        // closing before the next one is checked.
        popup.GetComponentInChildren<UIButtonZ>().SendMessage("OnClick");
        EngineLoop.RunFrames(2);
    }

    [Fact]
    public void APlacementShowsItsMessagesOneAfterAnotherFromTheirBundleOrTheDefaultPopup()
    {
        // The JSON file under AssetBundles/promo describes the Popup prefab that message A names:
        // a popup with a Title label and a Close button.
        Directory.CreateDirectory(Path.Combine(m_Data, "AssetBundles", "promo"));
        File.WriteAllText(Path.Combine(m_Data, "AssetBundles", "promo", "Popup.json"),
            "{\"components\": [{\"type\": \"UIDynamicMessagePopup\"}], \"children\": [{\"name\": \"Title\", \"components\": [{\"type\": \"UILabel\"}]}, {\"name\": \"Close\", \"components\": [{\"type\": \"UIButtonZ\"}]}]}");
        SetConfig(new Hashtable {
            { "DynamicMessageA", Message("A", ", \"PrefabName\": \"promo/Popup\", \"TotalNumberTimesShownMax\": 2, \"PlacementContexts\": [\"map\"], \"PrefabStrings\": [{\"StringID\": \"Title\", \"NewString\": {\"English\": \"Sale!\"}}]") },
            { "DynamicMessageB", Message("B", ", \"PlacementContexts\": []") },
            { "DynamicMessageC", Message("C", ", \"PlacementContexts\": [\"store\"]") } });
        // The UI is loaded and the map names a default popup before the messaging system starts,
        // so a message without a PrefabName still has a popup to show.
        Game.LoadUI();
        new GameObject("Map").AddComponent<Map>().m_UI.m_DynamicMessagePopup = "UI/DynamicMessagePopup";
        new GameObject("Messages").AddComponent<DynamicMessagingSystem>();
        Assert.True(ZAssetBundleSystem.IsFetched("promo") && AssetBundleFetcher.IsDone());

        // One successful map placement shows A twice, its limit, and then B in the default popup;
        // C belongs to store and never appears.
        ZEventSystem.Raise(new ContentPlacementEvent(ContentPlacementEvent.eAction.InvokeSuccessful, "map"));
        foreach (string shown in new[] { "Popup(Clone)", "Popup(Clone)", "DynamicMessagePopup(Clone)" })
        {
            UIDynamicMessagePopup popup = Assert.Single(Popups());
            Assert.Equal(shown, popup.name);
            Assert.Same(UIGlobal.instance.m_PrimaryUIPanel.transform, popup.transform.parent);
            // Only A's prefab carries the replaced title text, taken from its PrefabStrings entry
            // for Title.
            if (shown == "Popup(Clone)")
                Assert.Equal("Sale!", popup.GetComponentInChildren<UILabel>().text);
            Close(popup);
        }
        Assert.Empty(Popups());

        // Seen counts are saved per message ID in local user data.
        var saved = (ArrayList)ZMiniJSON.Decode(zCurrentUser.instance.getString("DynamicMessageSaveData", "", UserDataStore.Local), ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble);
        Assert.Equal(new[] { "A:2", "B:1" }, saved.Cast<Hashtable>().Select(r => r["MessageID"] + ":" + r["NumTimesSeen"]));
    }

    [Fact]
    public void MessagesAreChosenByPlacementTimeWindowShowLimitAndFetchedBundle()
    {
        SetConfig(new Hashtable {
            { "DynamicMessage1", "{\"MessageID\": \"Ended\", \"StartDate\": \"2000-01-01\", \"EndDate\": \"2001-01-01\", \"PlacementContexts\": []}" },
            { "DynamicMessage2", Message("Later", ", \"StartDate\": \"2099-01-01\", \"PlacementContexts\": []") },
            { "DynamicMessage3", Message("HardEnd", ", \"EndDate\": \"2001-01-01\", \"HardEndDate\": \"2100-01-01\", \"PlacementContexts\": [\"shop\"]") },
            { "DynamicMessage4", Message("NoBundle", ", \"PrefabName\": \"missing/Popup\", \"PlacementContexts\": []") },
            { "DynamicMessage5", Message("Optional", ", \"PrefabName\": \"missing/Popup\", \"RequireDynamicPrefab\": false, \"PlacementContexts\": [\"map\"]") },
            { "DynamicMessage6", Message("Anywhere", "") },
            { "DynamicMessage7", "not json" },
            { "DynamicMessage8", Message("Lapsed", ", \"EndDate\": \"2001-01-01\", \"HardEndDate\": \"2100-01-01\", \"DurationToShowHours\": 24, \"TotalNumberTimesShownMax\": 5, \"PlacementContexts\": [\"lapsed\"]") },
            { "DynamicMessage9", Message("Recent", ", \"EndDate\": \"2001-01-01\", \"HardEndDate\": \"2100-01-01\", \"DurationToShowHours\": 24, \"TotalNumberTimesShownMax\": 5, \"PlacementContexts\": [\"recent\"]") } });
        // The s format writes the same yyyy-MM-ddTHH:mm:ss shape as the fixed FirstTimeSeen given
        // for Lapsed.
        string sHourAgo = System.DateTime.UtcNow.AddHours(-1).ToString("s");
        // The save is written before the system is created, so it is already there when the system
        // starts.
        zCurrentUser.instance.setString("DynamicMessageSaveData", "[{\"MessageID\": \"Lapsed\", \"NumTimesSeen\": 1, \"FirstTimeSeen\": \"2002-01-01T00:00:00\"}, " +
            "{\"MessageID\": \"Recent\", \"NumTimesSeen\": 1, \"FirstTimeSeen\": \"" + sHourAgo + "\"}]", UserDataStore.LocalAndServer);
        DynamicMessagingSystem dms = new GameObject("Messages").AddComponent<DynamicMessagingSystem>();

        // The missing bundle never finishes fetching, so NoBundle is never offered, while Optional
        // may still show without its prefab.
        Assert.False(AssetBundleFetcher.IsDone());
        Assert.Equal("Optional", dms.GetFirstRelevantMessage("map").UniqueID);
        // A message already handed out once for map is not handed out again.
        Assert.Null(dms.GetFirstRelevantMessage("map"));
        // HardEnd is past its EndDate but before its HardEndDate and has no record of being seen,
        // yet it is still offered.
        Assert.Equal("HardEnd", dms.GetFirstRelevantMessage("shop").UniqueID);
        // Past the soft end, a message seen before shows only within its duration from the first view.
        Assert.Null(dms.GetFirstRelevantMessage("lapsed"));
        // Recent was first seen an hour ago, well inside its 24 hours.
        Assert.Equal("Recent", dms.GetFirstRelevantMessage("recent")?.UniqueID);
        // With no placement given, only Anywhere, which lists no PlacementContexts, comes back;
        // Ended and Later fall outside their dates, and the unparsable entry is skipped without
        // breaking the others.
        Assert.Equal("Anywhere", dms.GetFirstRelevantMessage().UniqueID);
        Assert.Null(dms.GetFirstRelevantMessage());
    }

    [Fact]
    public void AConfigSwitchStaysActiveOnlyWhenEveryFlagHasItsValue()
    {
        GameObject prefab = EngineLoop.NewPrefab("Switched");
        // The switch requires TestFlagOn to be set and TestFlagOff to be unset.
        prefab.AddComponent<ConfigSwitch>().m_KeyValuePairs = new System.Collections.Generic.List<ConfigSwitch.ConfigSet> {
            new ConfigSwitch.ConfigSet { m_Key = "TestFlagOn", m_IsSet = true },
            new ConfigSwitch.ConfigSet { m_Key = "TestFlagOff", m_IsSet = false } };

        SetConfig(new Hashtable { { "TestFlagOn", true } });
        // Each Instantiate checks the config as it stands at that moment.
        Assert.True(Object.Instantiate(prefab).activeSelf);
        // The string true counts as set, so the second condition fails and the copy starts
        // inactive, although TestFlagOn is still true.
        SetConfig(new Hashtable { { "TestFlagOff", "true" } });
        Assert.False(Object.Instantiate(prefab).activeSelf);
    }
}
