/*
 * Exercises the game's UI components on the simulated engine loop from EngineTest. Each fact
 * builds objects or loads the UI, drives them through direct calls, SendMessage, ZEventSystem
 * events or EngineLoop steps, and then asserts on labels, active flags and popup state. The
 * powerup confirm fact reuses one PopupManager across three open and close cycles, so its
 * `finished` list builds up in call order. Static state such as zHelpshift.shown and
 * CrossPromotionApps.instance.promotions is cleared around its use so that other facts start
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Gift = zSybeZoUser.GiftTypes;

public class UITests : EngineTest
{
    /// <summary>
    /// Forwards to LevelMapTests.Child so that both test classes build named children, optionally
    /// inactive, in the same way.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        return LevelMapTests.Child(parent, name, active);
    }

    /// <summary>
    /// Wires m_Label onto the same object before the caller runs Setup, because each Setup below is
    /// checked through m_Label.text.
    /// </summary>
    static T Label<T>(GameObject go) where T : UIPurchaseContentsListItem
    {
        var item = go.AddComponent<T>();
        item.m_Label = go.AddComponent<UILabel>();
        return item;
    }

    static void Click(GameObject popup, string command)
    {
        // Sends OnClick to the first UIButtonZ under the popup whose m_ClickCommand matches. This
        // is the message a tap delivers. First throws if no button carries the command, which
        // fails the fact.
        popup.GetComponentsInChildren<UIButtonZ>().First(b => b.m_ClickCommand == command).SendMessage("OnClick");
    }

    [Fact]
    public void PowerupConfirmPopupOpensOnceBuysAndReportsHowItClosed()
    {
        // The UI is loaded on a fresh Game so that UIGlobal.instance and UIGlobal.PopupManager are
        // ready for the popup calls below.
        new GameObject("Game").AddComponent<Game>();
        Game.LoadUI();
        var inv = new PowerupInventoryEvent.Inventory("shuffle", new Powerup());
        var bought = new List<PowerupInventoryEvent.Inventory>();
        bool buySucceeds = false;
        // The buy callback records each inventory it is given and answers through done with the
        // current buySucceeds. Flipping that flag lets one fact cover both a failed purchase and a
        // successful one.
        UIPowerup.BuyPowerupConfirmed buy = (i, done) => { bought.Add(i); done(buySucceeds); };
        var finished = new List<bool>();
        PopupManager popups = UIGlobal.PopupManager;

        // The popup is requested twice before any step. After the step, exactly one
        // UIPowerupConfirmScreen exists beside it, so the second request adds nothing.
        UIPowerupConfirmScreen.ShowPowerupConfirmPopup(inv, buy, finished.Add);
        UIPowerupConfirmScreen.ShowPowerupConfirmPopup(inv, buy, finished.Add);
        EngineLoop.Step();
        GameObject popup = UIGlobal.instance.topPopup();
        Assert.Single(popup.transform.parent.GetComponentsInChildren<UIPowerupConfirmScreen>());
        Assert.Same(inv, popup.GetComponent<UIPowerup>().inventory);
        Assert.True(popups.m_ConsumeBackButton);

        // The first confirm fails: buy is called once, the popup stays active and nothing is
        // reported to finished.
        Click(popup, "confirmBuyPowerup");
        Assert.Equal(new[] { inv }, bought);
        Assert.True(popups.IsActivePopup("PowerupConfirm"));
        buySucceeds = true;
        // The second confirm succeeds. After one step the popup object reads as destroyed,
        // back-button consumption is released and finished receives true exactly once.
        Click(popup, "confirmBuyPowerup");
        EngineLoop.Step();
        Assert.False(popup);
        Assert.False(popups.IsActivePopup("PowerupConfirm"));
        Assert.False(popups.m_ConsumeBackButton);
        Assert.Equal(new[] { true }, finished);

        // Backing out reports false; a press while the back button is disabled is ignored.
        UIPowerupConfirmScreen.ShowPowerupConfirmPopup(inv, buy, finished.Add);
        // An Escape press within the one-second disable window leaves the popup open. After
        // EngineLoop.Run(1f) the next Escape closes it, and finished receives false for backing
        // out.
        UIGlobal.instance.disableBackbutton(1f);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Assert.True(popups.IsActivePopup("PowerupConfirm"));
        EngineLoop.Run(1f);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(popups.IsActivePopup("PowerupConfirm"));
        Assert.Null(UIGlobal.instance.topPopup());
        Assert.Equal(new[] { true, false }, finished);

        // Cleared from outside, as the map's play does: it is done once, not backed out.
        UIPowerupConfirmScreen.ShowPowerupConfirmPopup(inv, buy, finished.Add);
        // destroyModalsAndPopups closes the popup from outside, and two frames let the teardown
        // complete. finished gets true rather than false, and the back button is released.
        UIGlobal.instance.destroyModalsAndPopups();
        EngineLoop.RunFrames(2);
        Assert.False(popups.m_ConsumeBackButton);
        Assert.Equal(new[] { true, false, true }, finished);
    }

    [Fact]
    public void ConfirmScreenShowsTheBankOnlyDuringAPuzzle()
    {
        Game game = new GameObject("Game").AddComponent<Game>();
        Game.LoadUI();
        // Each call opens a popup with a no-op buy and a null finished callback. It checks that
        // m_Bank is a direct child of the popup, then pops the popup so the next call starts with
        // none open. The bank's activeSelf is read after popping.
        GameObject OpenBank()
        {
            UIPowerupConfirmScreen.ShowPowerupConfirmPopup(new PowerupInventoryEvent.Inventory("shuffle", new Powerup()), (i, done) => { }, null);
            EngineLoop.Step();
            GameObject popup = UIGlobal.instance.topPopup(), bank = popup.GetComponent<UIPowerupConfirmScreen>().m_Bank;
            Assert.Same(popup.transform, bank.transform.parent);
            UIGlobal.PopupManager.PopPopup("PowerupConfirm");
            return bank;
        }
        Assert.False(OpenBank().activeSelf);
        // Entering a puzzle state through RequestPuzzleState is the only change between the two
        // calls, and it turns the bank from hidden to shown.
        game.RequestPuzzleState(new PuzzleContext());
        Assert.True(OpenBank().activeSelf);
    }

    [Fact]
    public void ActivationScreenShowsTheMatchingIconAndGoesWhenTheRoundEnds()
    {
        var screen = new GameObject("Activation").AddComponent<UIPowerupActivationScreen>();
        // Only the shuffle icon starts active, so SetPowerup("hammer") has to switch both icons
        // for the assertions to hold.
        var icons = new[] { "shuffle", "hammer" }.Select(id => new UIPowerupActivationScreen.PowerupIconObject { id = id, icon = Child(screen.gameObject, id, id == "shuffle") }).ToArray();
        screen.m_IconObjects = icons;
        screen.SetPowerup(new PowerupInventoryEvent.Inventory("hammer", new Powerup()));
        Assert.False(icons[0].icon.activeSelf);
        Assert.True(icons[1].icon.activeSelf);

        // The screen handles a round-over event raised with a null argument, and after one step
        // the screen is destroyed.
        ZEventSystem.Raise(new PuzzleRoundOverEvent(null));
        EngineLoop.Step();
        Assert.False(screen);
    }

    [Fact]
    public void ScreenLabelsComeFromTheLocalizedTexts()
    {
        var go = new GameObject("Screens");
        var quit = go.AddComponent<UIQuitConfirmScreen>();
        quit.m_TitleLabel = go.AddComponent<UILabel>();
        // The bool picks the title: true gives the Retry text and false gives the Quit text, both
        // read from the localized strings.
        quit.SetupQuitConfirm(true);
        Assert.Equal("Retry", quit.m_TitleLabel.text);
        quit.SetupQuitConfirm(false);
        Assert.Equal("Quit", quit.m_TitleLabel.text);

        var ftue = go.AddComponent<UIPowerupSelectFTUE>();
        ftue.m_Label = Child(go, "Label").AddComponent<UILabel>();
        // A powerup that names its own FTUE key and one that names none are both expected to show
        // the same sentence.
        ftue.SetPowerup(new PowerupInventoryEvent.Inventory("shuffle", new Powerup { m_PresSelectFTUEText = "#PowerupSelectFTUE" }));
        Assert.Equal("Tap a power-up to take it into the puzzle!", ftue.m_Label.text);
        ftue.SetPowerup(new PowerupInventoryEvent.Inventory("shuffle", new Powerup()));
        Assert.Equal("Tap a power-up to take it into the puzzle!", ftue.m_Label.text);
    }

    [Fact]
    public void PurchaseItemsAndQuantityLabelsShowTheirCounts()
    {
        var go = new GameObject("Items");
        var gold = Label<UIPurchaseContentsListItemGold>(Child(go, "Gold"));
        var swaps = Label<UIPurchaseContentsListItemSwaps>(Child(go, "Swaps"));
        // Setup fills the m_Base key with the count, so 3 becomes "3 Swaps". Gold gets no base and
        // shows the bare number.
        swaps.m_Base = "#Quantity_Swaps";
        var hearts = Label<UIPurchaseContentsListItemUnlimitedHeart>(Child(go, "Hearts"));
        gold.Setup(250);
        swaps.Setup(3);
        Assert.Equal("250", gold.m_Label.text);
        Assert.Equal("3 Swaps", swaps.m_Label.text);
        // Heart hours switch between singular and plural: 1 shows "1 Hour" and 6 shows "6 Hours".
        hearts.Setup(1);
        Assert.Equal("1 Hour", hearts.m_Label.text);
        hearts.Setup(6);
        Assert.Equal("6 Hours", hearts.m_Label.text);

        var quantity = go.AddComponent<UIQuantityLabel>();
        quantity.m_QuantityLabel = go.AddComponent<UILabel>();
        // A quantity of 5 is shown, but a quantity of 1 leaves the label empty, so a single item
        // shows no count.
        quantity.SetQuantity(5);
        Assert.Equal("5", quantity.m_QuantityLabel.text);
        quantity.SetQuantity(1);
        Assert.Equal("", quantity.m_QuantityLabel.text);
    }

    [Fact]
    public void HelpshiftButtonShowsItsScreen()
    {
        // zHelpshift.shown is static, so it is cleared before and after the fact to keep other
        // facts' entries out.
        zHelpshift.shown.Clear();
        var go = new GameObject("Help");
        go.AddComponent<UIHelpshiftButton>().m_Action = UIHelpshiftButton.EButtonAction.ShowConversation;
        // Each OnClick records the screen for the m_Action in force at that moment, which gives
        // Conversation then FAQ.
        go.SendMessage("OnClick");
        go.GetComponent<UIHelpshiftButton>().m_Action = UIHelpshiftButton.EButtonAction.ShowFAQ;
        go.SendMessage("OnClick");
        Assert.Equal(new[] { "Conversation", "FAQ" }, zHelpshift.shown);
        zHelpshift.shown.Clear();
    }

    [Fact]
    public void MeterMarkerActivatesOnceTheScoreIsReached()
    {
        var marker = new GameObject("Marker").AddComponent<UIMeterMarker>();
        marker.m_ActivateVX = Child(marker.gameObject, "VX", false);
        // The threshold is set to 500 through SendMessage. A progress of 499 leaves the effect
        // off, and exactly 500 turns it on, so the comparison includes equality.
        marker.SendMessage("SetScore", 500);
        ZEventSystem.Raise(new PuzzleProgressEvent(499));
        Assert.False(marker.m_ActivateVX.activeSelf);
        ZEventSystem.Raise(new PuzzleProgressEvent(500));
        Assert.True(marker.m_ActivateVX.activeSelf);

        // After the effect is switched off by hand, a later score of 800 does not switch it back
        // on, so the marker fires once only.
        marker.m_ActivateVX.SetActive(false);
        ZEventSystem.Raise(new PuzzleProgressEvent(800));
        Assert.False(marker.m_ActivateVX.activeSelf);
    }

    [Fact]
    public void BankHackHidesTheActiveObjectsWhileTheCoinStoreShows()
    {
        var root = new GameObject("Root");
        GameObject shown = Child(root, "Shown"), hidden = Child(root, "Hidden", false);
        var mesh = shown.AddComponent<MeshRenderer>();
        var label = Child(shown, "Label").AddComponent<UILabel>();
        var skin = Child(shown, "Skin").AddComponent<SkinnedMeshRenderer>();
        var hiddenMesh = hidden.AddComponent<MeshRenderer>();
        // The list holds a null entry and an already inactive object. The null is passed over
        // without error, and the inactive object's renderer is left as it was.
        root.AddComponent<UIDisableForBankHack>().m_ObjectsToHide.AddRange(new[] { shown, null, hidden });

        // Showing the coin store disables the MeshRenderer, UILabel and SkinnedMeshRenderer on the
        // active object and its children.
        ZEventSystem.Raise(new ShowCoinStoreEvent());
        Assert.False(mesh.enabled || label.enabled || skin.enabled);
        Assert.True(hiddenMesh.enabled);
        // The inactive object's renderer is turned off by hand, and hiding the store must not turn
        // it on. Only what was hidden gets restored.
        hiddenMesh.enabled = false;
        ZEventSystem.Raise(new HideCoinStoreEvent());
        Assert.True(mesh.enabled && label.enabled && skin.enabled);
        Assert.False(hiddenMesh.enabled);
    }

    [Fact]
    public void CrossPromotionButtonShowsTheMapPromotionOrHides()
    {
        var raised = new List<string>();
        // The listeners record the order in which events arrive. They are removed before the
        // asserts, so they are gone even if an assert fails.
        System.Action<UICrossPromotionsMapButton.ShowEvent> onShow = e => raised.Add("show");
        System.Action<UICrossPromotionsMapButton.HideEvent> onHide = e => raised.Add("hide");
        System.Action<UICrossPromotionsMapButton.ClickedEvent> onClick = e => raised.Add("click");
        ZEventSystem.AddListener(onShow);
        ZEventSystem.AddListener(onHide);
        ZEventSystem.AddListener(onClick);
        // The button is built inactive and its m_Texture is set before activation, so the
        // activation logic finds the texture.
        UICrossPromotionsMapButton Button()
        {
            var go = new GameObject("Promo");
            go.SetActive(false);
            var button = go.AddComponent<UICrossPromotionsMapButton>();
            button.m_Texture = go.AddComponent<UITexture>();
            go.SetActive(true);
            return button;
        }

        // With no "map_screen" promotion registered, the button deactivates its own object and
        // raises HideEvent.
        UICrossPromotionsMapButton none = Button();
        Assert.False(none.gameObject.activeSelf);
        // Once a map image is registered, the new button raises ShowEvent and loads promo.png into
        // its texture, and OnClicked raises ClickedEvent. The events arrive as hide, show, click.
        CrossPromotionApps.instance.promotions["map_screen"] = new CrossPromotionApps.CCrossPromoEventInfo { MapImage = "promo.png" };
        UICrossPromotionsMapButton shown = Button();
        shown.OnClicked();
        CrossPromotionApps.instance.promotions.Clear();
        ZEventSystem.RemoveListener(onShow);
        ZEventSystem.RemoveListener(onHide);
        ZEventSystem.RemoveListener(onClick);

        Assert.Equal(new[] { "hide", "show", "click" }, raised);
        Assert.Equal("promo.png", shown.m_Texture.mainTexture.name);
    }

    [Fact]
    public void GummyUnlockEnablesTheThanksLevelCharacterElseTheFirst()
    {
        var unlocks = new GameObject("Unlocks").AddComponent<GummyCharacterUnlock>();
        // Gummy2 unlocks at level 10 and Gummy3 at level 20. Level 15, set just below, is the
        // thanks-for-sharing level.
        unlocks.m_Unlocks.Add(new GummyCharacterUnlock.Unlock { m_LevelIndex = 10, m_Character = GummyCharacter.eCharacter.Gummy2 });
        unlocks.m_Unlocks.Add(new GummyCharacterUnlock.Unlock { m_LevelIndex = 20, m_Character = GummyCharacter.eCharacter.Gummy3 });
        unlocks.m_ShowThanksForSharingLoadingScreenLevel = 15;
        // Builds a fresh enabler whose objects G1 to G3 map to gummy numbers 1 to 3. It steps once
        // so the enabler applies the unlocks, then returns the objects in order.
        GameObject[] Objects()
        {
            var enabler = new GameObject("Enabler").AddComponent<EnableBasedOnGummyUnlocks>();
            enabler.m_ObjectsToEnable = Enumerable.Range(1, 3).Select(n => new EnableBasedOnGummyUnlocks.ObjectToEnable { m_Object = Child(enabler.gameObject, "G" + n), m_GummyNumber = n }).ToList();
            EngineLoop.Step();
            return enabler.m_ObjectsToEnable.Select(o => o.m_Object).ToArray();
        }

        // Level 15 comes after the level 10 unlock and before level 20, so only G2 shows. At level
        // 5 no unlock is reached, so only G1 shows.
        Assert.Equal(new[] { false, true, false }, Objects().Select(o => o.activeSelf));
        unlocks.m_ShowThanksForSharingLoadingScreenLevel = 5;
        Assert.Equal(new[] { true, false, false }, Objects().Select(o => o.activeSelf));
    }

    [Fact]
    public void HeartDisplayWaitsOnTheHeartEffect()
    {
        // Takes the heart prefab for NormalConfirm from the gift display table and instantiates
        // it.
        GameObject prefab = GiftDisplayRes.LoadResource().GetDisplayPrefab(GiftDisplayRes.Context.NormalConfirm, Gift.heart);
        var display = Object.Instantiate(prefab).GetComponent<GiftDisplayHeart>();
        // The collect presentation adds one child effect and sets the waiting flag. The flag is
        // still set at 0.9 seconds and cleared by 1.1 seconds, when the child is gone.
        display.DoCollectPresentation();
        Assert.True(display.m_bWaitingForCollectPresentationDone);
        Assert.Equal(1, display.transform.childCount);
        EngineLoop.Run(0.9f);
        Assert.True(display.m_bWaitingForCollectPresentationDone);
        EngineLoop.Run(0.2f);
        Assert.False(display.m_bWaitingForCollectPresentationDone);
        Assert.Equal(0, display.transform.childCount);
    }

    [Fact]
    public void GiftDisplayTableFindsTheFirstMatchPerContextAndGift()
    {
        GiftDisplayRes res = GiftDisplayRes.LoadResource();
        Assert.Equal("GiftDisplaySwaps", res.GetGiftInfo(GiftDisplayRes.Context.HiddenReveal, Gift.swaps).m_DisplayPrefabName);
        Assert.NotNull(res.GetDisplayPrefab(GiftDisplayRes.Context.NormalConfirm, Gift.heart).GetComponent<GiftDisplayHeart>());

        // A second NormalConfirm group that maps gold to "Other" is appended. The lookup still
        // returns GiftDisplayGold, so the first matching group and entry win.
        res.m_GroupList.Add(new GiftDisplayRes.ContextGroup { m_Context = GiftDisplayRes.Context.NormalConfirm, m_InfoList = new List<GiftDisplayRes.GiftInfo> { new GiftDisplayRes.GiftInfo { m_GiftType = Gift.gold, m_DisplayPrefabName = "Other" } } });
        Assert.Equal("GiftDisplayGold", res.GetGiftInfo(GiftDisplayRes.Context.NormalConfirm, Gift.gold).m_DisplayPrefabName);
        // With every NormalConfirm group removed, GetDisplayPrefab returns null rather than
        // throwing.
        res.m_GroupList.RemoveAll(g => g.m_Context == GiftDisplayRes.Context.NormalConfirm);
        Assert.Null(res.GetDisplayPrefab(GiftDisplayRes.Context.NormalConfirm, Gift.gold));
    }
}
