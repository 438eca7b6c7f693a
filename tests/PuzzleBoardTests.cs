/*
 * Tests the puzzle board's reveal items, sprite fitting, board-mod holders, transport loops, view
 * culling, timer, dropper eaters and a few event rules. StartRound builds a Puzzle with reveal
 * sizes 1×2, 2×3 and 3×4, all sharing one prefab, then raises the round-start event that hands the
 * level to it. Tests then add a BoardRevealManager and call BuildAll. Board rows are strings with
 * one character per column, and extents are written "col:row". Game time moves only through
 * EngineLoop, so timings such as the 0.5 s reveal clip are exact.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleBoardTests : EngineTest
{
    /// <summary>
    /// Builds one layout entry: the item type, two corners of the area it may be placed in, and
    /// whether it may turn if its size allows.
    /// </summary>
    static PuzzleLevel.BoardRevealExtentData Item(BoardReveal.Type type, string from, string to, bool rotate)
    {
        return new PuzzleLevel.BoardRevealExtentData { m_Type = type, m_BoardExtent1 = from, m_BoardExtent2 = to, m_RandomRotateIfAllowed = rotate };
    }

    static GameObject RevealPrefab()
    {
        // Quad and Covering are children of the prefab so each copy carries them. The 0.5 s
        // "reveal_scale" clip is what the reveal test waits on.
        GameObject prefab = EngineLoop.NewPrefab("Reveal");
        BoardReveal reveal = prefab.AddComponent<BoardReveal>();
        reveal.m_DisplayQuad = new GameObject("Quad");
        reveal.m_DisplayQuad.transform.parent = prefab.transform;
        reveal.m_Covering = new GameObject("Covering");
        reveal.m_Covering.transform.parent = prefab.transform;
        reveal.m_animation = prefab.AddComponent<Animation>();
        reveal.m_animation.AddClip(new AnimationClip("reveal_scale", 0.5f), "reveal_scale");
        return prefab;
    }

    // A puzzle object as the scene holds it, with its level handed over by the round's start.
    static Puzzle StartRound(PuzzleLevel level, bool bRotateAllowed = true)
    {
        GameObject prefab = RevealPrefab();
        var res = ScriptableObject.CreateInstance<PuzzleLevelGameRes>();
        // bRotateAllowed applies to all three sizes, so passing false forbids turning whatever a
        // layout entry asks.
        res.m_RevealInfo.Add(new PuzzleLevelGameRes.BoardRevealInfo { m_Type = BoardReveal.Type.RevealItem_1x2, m_Width = 1, m_Height = 2, m_RotateAllowed = bRotateAllowed, m_Prefab = prefab });
        res.m_RevealInfo.Add(new PuzzleLevelGameRes.BoardRevealInfo { m_Type = BoardReveal.Type.RevealItem_2x3, m_Width = 2, m_Height = 3, m_RotateAllowed = bRotateAllowed, m_Prefab = prefab });
        res.m_RevealInfo.Add(new PuzzleLevelGameRes.BoardRevealInfo { m_Type = BoardReveal.Type.RevealItem_3x4, m_Width = 3, m_Height = 4, m_RotateAllowed = bRotateAllowed, m_Prefab = prefab });
        Puzzle puzzle = new GameObject("Puzzle").AddComponent<Puzzle>();
        puzzle.m_GameRes = res;
        // The Puzzle must already exist here, since the level reaches it only through this event.
        ZEventSystem.Raise(new PuzzleRoundStartEvent(level));
        return puzzle;
    }

    [Fact]
    public void GameTracksTheRound()
    {
        // Game is created before the round starts so it hears both the start event and the over
        // event.
        Game game = new GameObject("Game").AddComponent<Game>();
        Puzzle puzzle = StartRound(new PuzzleLevel { m_Board = { "." } });
        Assert.True(game.puzzleRoundInProgress);
        ZEventSystem.Raise(new PuzzleRoundOverEvent(puzzle));
        Assert.False(game.puzzleRoundInProgress);
    }

    [Fact]
    public void BuildAllPlacesEachItemWhereItFitsTurningItOnlyWhenAllowedAndChosen()
    {
        bool bTurned = false;
        // Turning is random, so twelve seeds are tried, and bTurned makes sure at least one of
        // them turned an item.
        for (int seed = 0; seed < 12; seed++)
        {
            Random.InitState(seed);
            // Six columns by five rows, with two 'X' cells and one '-' hole. The second entry
            // gives its corners in reverse order. The third item is limited to rows 2 to 4 and may
            // not turn.
            var level = new PuzzleLevel { m_Board = { "..X...", "......", "...-..", "......", "X....." } };
            level.m_RevealLayouts.Add(new PuzzleLevel.BoardRevealLayout { m_DataList = {
                Item(BoardReveal.Type.RevealItem_2x3, "0:0", "5:4", true),
                Item(BoardReveal.Type.RevealItem_1x2, "5:4", "0:0", true),
                Item(BoardReveal.Type.RevealItem_1x2, "0:2", "5:4", false) } });
            Puzzle puzzle = StartRound(level);
            puzzle.gameObject.AddComponent<BoardRevealManager>().BuildAll();

            BoardReveal[] reveals = puzzle.GetComponentsInChildren<BoardReveal>();
            Assert.Equal(3, reveals.Length);
            for (int i = 0; i < 3; i++)
            {
                // The spots an item covers form its whole rectangle: none is missing to a hole, an 'X' or another item.
                var cells = new List<CRPair>();
                for (int c = 0; c < 6; c++)
                    for (int r = 0; r < 5; r++)
                        if (puzzle.GetBoardSpot(new CRPair(c, r))?.boardReveal == reveals[i])
                            cells.Add(new CRPair(c, r));
                // These are the width and height of the box around the covered cells. A 2×3 item
                // spans 6 cells and a 1×2 item spans 2. The cell count must equal that area, so
                // the box has no gaps.
                int w = cells.Max(p => p.col) - cells.Min(p => p.col) + 1, h = cells.Max(p => p.row) - cells.Min(p => p.row) + 1;
                Assert.Equal(i == 0 ? 6 : 2, w * h);
                Assert.Equal(w * h, cells.Count);
                // The item sits over the middle of its cells.
                Assert.Equal(cells.Aggregate(Vector3.zero, (v, p) => v + puzzle.GetBoardSpot(p).localPosition) / cells.Count, reveals[i].transform.localPosition);
                // A display quad rotated 270° about z marks a turned item, and it must be turned
                // exactly when the covered box is wider than tall.
                bool bQuadTurned = Mathf.Approximately(reveals[i].m_DisplayQuad.transform.localRotation.eulerAngles.z, 270f);
                Assert.Equal(w > h, bQuadTurned);
                bTurned |= bQuadTurned;
                if (i == 2)
                    Assert.True(cells.Min(p => p.row) >= 2 && !bQuadTurned);
            }
            // Removes this seed's puzzle and its reveals before the next seed's round starts.
            Object.DestroyImmediate(puzzle.gameObject);
        }
        Assert.True(bTurned);

        // Two rows of six: the entries ask to turn but the sizes forbid it, so every quad keeps
        // the identity rotation.
        Puzzle unturned = StartRound(new PuzzleLevel { m_Board = { "......", "......" }, m_RevealLayouts = { new PuzzleLevel.BoardRevealLayout { m_DataList = {
            Item(BoardReveal.Type.RevealItem_1x2, "0:0", "5:1", true), Item(BoardReveal.Type.RevealItem_1x2, "0:0", "5:1", true) } } } }, false);
        unturned.gameObject.AddComponent<BoardRevealManager>().BuildAll();
        Assert.All(unturned.GetComponentsInChildren<BoardReveal>(), r => Assert.Equal(Quaternion.identity, r.m_DisplayQuad.transform.localRotation));

        // An item with no fitting corner left is not placed: not over the first item, not off the board.
        Puzzle full = StartRound(new PuzzleLevel { m_Board = { "..", "..", ".." }, m_RevealLayouts = { new PuzzleLevel.BoardRevealLayout { m_DataList = {
            Item(BoardReveal.Type.RevealItem_2x3, "0:0", "1:2", true), Item(BoardReveal.Type.RevealItem_3x4, "0:0", "1:2", true) } } } });
        // On this two-column, three-row board the 2×3 item covers every spot.
        full.gameObject.AddComponent<BoardRevealManager>().BuildAll();
        Assert.Single(full.GetComponentsInChildren<BoardReveal>());

        // A level with no reveal layouts builds no items.
        Puzzle empty = StartRound(new PuzzleLevel { m_Board = { "..", ".." } });
        empty.gameObject.AddComponent<BoardRevealManager>().BuildAll();
        Assert.Empty(empty.GetComponentsInChildren<BoardReveal>());
    }

    [Fact]
    public void AClearedItemIsRevealedThenFliesToTheHUDAndIsCollectedWhileTheNextMoveWaits()
    {
        // The UI is loaded because the collected item is moved under the primary UI panel. The HUD
        // objective at (10, 10, 0) is where the item flies.
        Game.LoadUI();
        UIGameHUD hud = new GameObject("HUD").AddComponent<UIGameHUD>();
        hud.m_ObjectiveTarget = new GameObject("Objective").transform;
        hud.m_ObjectiveTarget.position = new Vector3(10, 10, 0);
        // One column of two spots, both covered by the single unturned 1×2 item.
        var level = new PuzzleLevel { m_Board = { "B", "J" } };
        level.m_RevealLayouts.Add(new PuzzleLevel.BoardRevealLayout { m_DataList = { Item(BoardReveal.Type.RevealItem_1x2, "0:0", "0:1", false) } });
        Puzzle puzzle = StartRound(level);
        puzzle.gameObject.AddComponent<BoardRevealManager>().BuildAll();
        var events = new List<string>();
        Vector3 vCollectedAt = Vector3.zero;
        System.Action<BoardReveal.RevealEvent> onReveal = e => events.Add("reveal");
        System.Action<BoardReveal.CollectEvent> onCollect = e => { events.Add("collect"); vCollectedAt = e.m_pBoardReveal.transform.position; };
        ZEventSystem.AddListener(onReveal);
        ZEventSystem.AddListener(onCollect);
        try
        {
            BoardReveal reveal = puzzle.GetBoardSpot(new CRPair(0, 0)).boardReveal;
            GameObject covering = reveal.m_Covering;
            // Clearing one covered spot is not enough, nor is a spot left with jelly. The reveal
            // event fires only once both spots are set clear.
            puzzle.GetBoardSpot(new CRPair(0, 0)).SetBlockerAndJelly(false, false);
            Assert.Empty(events);
            puzzle.GetBoardSpot(new CRPair(0, 1)).SetBlockerAndJelly(false, true);
            Assert.Empty(events);
            puzzle.GetBoardSpot(new CRPair(0, 1)).SetBlockerAndJelly(false, false);
            Assert.Equal(new[] { "reveal" }, events);
            Assert.True(puzzle.cascadeHeld);
            Assert.Equal("reveal_scale", reveal.m_animation.playingClip);

            // This check is raised while the item is being revealed, and it must stay undone until
            // the item is collected and destroyed.
            var check = new PuzzlePreEnableNextMoveCheckEvent();
            ZEventSystem.Raise(check);
            Assert.False(check.isDone);

            // The covering goes once the 0.5 s clip has played. The collect sound then starts
            // while the cascade is still held.
            EngineLoop.RunUntil(() => !covering);
            Assert.True(Time.time >= 0.5f);
            Assert.True(EngineLoop.RunUntil(() => zAudioController.playing.Any(s => s.name == "RevealItemCollected")));
            Assert.True(puzzle.cascadeHeld);
            // Releasing the cascade moves the item under the primary UI panel, yet the next move
            // still waits.
            EngineLoop.RunUntil(() => !puzzle.cascadeHeld);
            Assert.Equal(UIGlobal.instance.m_PrimaryUIPanel.transform, reveal.transform.parent);
            Assert.False(check.isDone);

            // Collect fires with the item at the HUD objective's position. One more step destroys
            // the item, and only then is the check done.
            EngineLoop.RunUntil(() => events.Count == 2);
            Assert.Equal(new[] { "reveal", "collect" }, events);
            Assert.Equal(new Vector3(10, 10, 0), vCollectedAt);
            EngineLoop.Step();
            Assert.False(reveal);
            Assert.True(check.isDone);
        }
        finally
        {
            ZEventSystem.RemoveListener(onReveal);
            ZEventSystem.RemoveListener(onCollect);
        }
    }

    [Fact]
    public void FitScalesASpriteToCoverCellsOfThePuzzleSpacing()
    {
        // A cell is 0.6 × 2 = 1.2 world units on each side. Each sprite's bounds are 0.6 × 0.3,
        // and it starts at world scale 2 × 0.5 = 1.
        Puzzle puzzle = new GameObject("Puzzle").AddComponent<Puzzle>();
        puzzle.m_PieceSpacing = new Vector3(0.6f, 0.6f, 1);
        puzzle.transform.localScale = new Vector3(2, 2, 1);
        SpriteRenderer MakeSprite(float fTurn)
        {
            var parent = new GameObject("Parent");
            parent.transform.localScale = new Vector3(2, 2, 1);
            var sr = new GameObject("Sprite").AddComponent<SpriteRenderer>();
            sr.transform.SetParent(parent.transform, false);
            sr.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            sr.transform.localRotation = Quaternion.AngleAxis(fTurn, Vector3.forward);
            sr.sprite = Sprite.Create(new Bounds(Vector3.zero, new Vector3(0.6f, 0.3f, 0)));
            return sr;
        }
        SpriteRenderer largest = MakeSprite(0), stretch = MakeSprite(0), turned = MakeSprite(90), turnedStretch = MakeSprite(90);
        FitSpriteToPuzzleGridSpace.PerformScaleFit(largest, FitSpriteToPuzzleGridSpace.FitMethod.LargestDim, 2, 2);
        FitSpriteToPuzzleGridSpace.PerformScaleFit(stretch, FitSpriteToPuzzleGridSpace.FitMethod.Stretch, 2, 2);
        FitSpriteToPuzzleGridSpace.PerformScaleFit(turned, FitSpriteToPuzzleGridSpace.FitMethod.LargestDim, 2, 1);
        FitSpriteToPuzzleGridSpace.PerformScaleFit(turnedStretch, FitSpriteToPuzzleGridSpace.FitMethod.Stretch, 2, 1);
        // LargestDim scales both axes alike so the longer 0.6 side spans 2 cells: 2.4 / 0.6 = 4.
        // Stretch scales each axis on its own: 2.4 / 0.6 = 4 wide and 2.4 / 0.3 = 8 high.
        Assert.Equal(new Vector3(4, 4, 1), largest.transform.lossyScale);
        Assert.Equal(new Vector3(4, 8, 1), stretch.transform.lossyScale);
        // Turned over 2 × 1 cells, the uniform scale of 2 makes the sprite's 0.6 side 1.2, the
        // height of the single row.
        Assert.Equal(new Vector3(2, 2, 1), turned.transform.lossyScale);
        // Turned, the sprite's 0.3 height lies across the cells: 2.4 x 1.2 in the world.
        Assert.Equal(new Vector3(2, 8, 1), turnedStretch.transform.lossyScale);
    }

    [Fact]
    public void BoardModsAndPieceForbidsCreationSwapsInClonesAndReplacesPieces()
    {
        // The round gives Puzzle.get the level data that the expected add-on is read from.
        StartRound(new PuzzleLevel { m_Board = { "." } });
        var mods = new PuzzlePieceSet.BoardMods { m_Block = 0, m_Honey = 2 };
        var psd = new PieceSetData { m_PieceSet = new PuzzlePieceSet { m_BoardMods = mods }, m_AddOn = "key" };
        PuzzlePiece piece = new GameObject("Piece").AddComponent<PuzzlePiece>();
        var wp = new PuzzlePieceSet.WeightedPiece { puzzlePiece = piece };
        piece.Setup(wp, psd);

        var bmp = new BoardModsAndPiece(wp, psd);
        // Honey 2 forbids creating a piece, and forcing honey to 1 lifts that. The mods object
        // passed in stays at 2, so the holder changed its own copy.
        Assert.True(bmp.noPieceCreateAllowed);
        Assert.Same(Puzzle.get.puzzleLevelData.GetAddOn(piece, psd), bmp.aot);
        bmp.ForceHoneyValue(1);
        Assert.False(bmp.noPieceCreateAllowed);
        Assert.Equal(2, mods.m_Honey);
        bmp.ForceHoneyValue(0);
        // Replacing with null drops the piece and its add-on but keeps the board mods.
        bmp.ReplacePiece(null);
        Assert.Null(bmp.puzzlePiece);
        Assert.Null(bmp.aot);
        Assert.NotNull(bmp.boardMods);

        var blocked = new BoardModsAndPiece(null, new PieceSetData { m_PieceSet = new PuzzlePieceSet { m_BoardMods = new PuzzlePieceSet.BoardMods { m_Block = 1 } } });
        Assert.True(blocked.noPieceCreateAllowed);
        blocked.ClearBlock();
        Assert.False(blocked.noPieceCreateAllowed);
        // A live piece brings its own piece-set data and the "key" add-on from Setup. After Die,
        // the same call leaves no weighted piece and no data.
        blocked.ReplacePiece(piece);
        Assert.Same(piece, blocked.puzzlePiece);
        Assert.Same(psd, blocked.psd);
        Assert.Equal("key", blocked.aot.m_Name);
        piece.Die();
        blocked.ReplacePiece(piece);
        Assert.Null(blocked.weightedPiece);
        Assert.Null(blocked.psd);
    }

    [Fact]
    public void TransportBuildLinksALoopOfCellsWithTheirDirections()
    {
        StartRound(new PuzzleLevel { m_Board = { "..", ".." } });
        // Each entry is "in,col:row,out" with L, R, U or D, and D is +1 row. So the first cell
        // enters from (-1, 0) and leaves to (1, 0), and the four cells link into a loop.
        var transport = new Transport { m_Coordinates = new List<string> { "L,0:0,R", "L,1:0,D", "U,1:1,L", "R,0:1,U" } };
        transport.Build();
        Transport.data first = transport.dataSet[0], last = transport.dataSet[3];
        Assert.Same(Puzzle.get.GetBoardCell(new CRPair(1, 1)), transport.dataSet[2].boardCell);
        Assert.Equal(new CRPair(-1, 0), first.crIn);
        Assert.Equal(new CRPair(1, 0), first.crOut);
        Assert.Equal(new CRPair(0, 1), transport.dataSet[1].crOut);
        Assert.Same(transport.dataSet[1], first.next);
        Assert.Same(last, first.prev);
        Assert.Same(first, last.next);
        Assert.Same(transport, last.transport);
    }

    [Fact]
    public void ViewControlHidesItsObjectOutOfViewAndRestoresItsScale()
    {
        Puzzle puzzle = StartRound(new PuzzleLevel { m_Board = { "....", "...." } });
        var parent = new GameObject("Board item");
        var control = new GameObject("Marker").AddComponent<PuzzleViewControl>();
        control.transform.SetParent(parent.transform, false);
        control.transform.localScale = new Vector3(2, 3, 1);
        control.m_LocalOffset = new Vector2(1.5f, 0);
        // After two frames in view, the control keeps its own scale of (2, 3, 1).
        EngineLoop.RunFrames(2);
        Assert.Equal(new Vector3(2, 3, 1), control.transform.localScale);

        // Moving the view centre to (-2, 0) puts the marker out of view: its scale drops to zero
        // and stays there on later frames. Returning the centre restores the scale it had.
        puzzle.puzzleView.m_Center = new Vector2(-2, 0);
        EngineLoop.Step();
        Assert.Equal(Vector3.zero, control.transform.localScale);
        Assert.False(control.isInView);
        EngineLoop.Step();
        Assert.Equal(Vector3.zero, control.transform.localScale);

        puzzle.puzzleView.m_Center = Vector2.zero;
        EngineLoop.Step();
        Assert.Equal(new Vector3(2, 3, 1), control.transform.localScale);
    }

    [Fact]
    public void TimerCountsPausesBuysAndDisablesTime()
    {
        int raised = 0;
        System.Action<PuzzleTimerEvent> onTimer = e => raised++;
        ZEventSystem.AddListener(onTimer);
        try
        {
            // Limit 3: the first tick counts, but the tick while paused does not, nor does the
            // first tick after PauseResume(1). The next two ticks reach the limit, leaving 0 time
            // left and 100% done.
            var timer = new PuzzleTimerEvent(new PuzzleLevel { m_Timed = true, m_TimeLimit = 3 });
            Assert.Equal(3, timer.timeLimit);
            timer.IncTimePlayed();
            timer.Pause();
            timer.IncTimePlayed();
            Assert.Equal(1, timer.timePlayed);
            timer.PauseResume(1);
            timer.IncTimePlayed();
            Assert.Equal(1, timer.timePlayed);
            timer.IncTimePlayed();
            timer.IncTimePlayed();
            Assert.True(timer.timedOut);
            Assert.Equal(0, timer.timeLeft);
            Assert.Equal(1f, timer.percentComplete);

            // After DisableAdds a limit change is ignored, but BuyTime(2) still counts one
            // purchase and adds 2. That makes 3 played of 5, which gives 0.6 done and 2 left.
            timer.DisableAdds();
            timer.AdjustTimeLimit(5);
            Assert.Equal(3, timer.timeLimit);
            timer.BuyTime(2);
            Assert.Equal(1, timer.timeBought);
            Assert.Equal(2, timer.timeLeft);
            Assert.Equal(0.6f, timer.percentComplete);
            Assert.False(timer.timedOut);
            Assert.Equal(5, raised);

            // An untimed level never times out, and a timed level with no limit set gets a limit
            // of 1.
            var untimed = new PuzzleTimerEvent(new PuzzleLevel { m_TimeLimit = 3 });
            for (int i = 0; i < 10; i++)
                untimed.IncTimePlayed();
            Assert.False(untimed.timedOut);
            Assert.Equal(1, new PuzzleTimerEvent(new PuzzleLevel { m_Timed = true }).timeLimit);
        }
        finally
        {
            ZEventSystem.RemoveListener(onTimer);
        }
    }

    [Fact]
    public void DropperEaterEatsTheDropperThenLeavesTwoSecondsLater()
    {
        GameObject character = EngineLoop.NewPrefab("Gummy");
        character.AddComponent<GummyCharacter>();
        character.AddComponent<Animator>();
        GameObject eater = EngineLoop.NewPrefab("Eater");
        eater.AddComponent<GummyCharacterBuilder>().m_CharacterPrefab = character;
        DropperEaterManager manager = new GameObject("Eaters").AddComponent<DropperEaterManager>();
        manager.m_EaterPrefab = eater;
        PuzzlePiece dropper = new GameObject("Dropper").AddComponent<PuzzlePiece>();
        dropper.transform.position = new Vector3(3, 4, 0);

        // The manager builds the eater as its first child, at the dropper's position. The dropper
        // lives on until the animator's Eat flag is set and is gone within two frames of it. The
        // eater leaves about two seconds later, with the range allowing for frame steps.
        ZEventSystem.Raise(new EatDropperPieceEvent(dropper));
        Transform built = manager.transform.GetChild(0);
        Assert.Equal(new Vector3(3, 4, 0), built.position);
        EngineLoop.RunFrames(10);
        Assert.True(dropper);

        built.GetComponentInChildren<Animator>().SetBool("Eat", true);
        EngineLoop.RunFrames(2);
        Assert.False(dropper);
        float fEaten = Time.time;
        EngineLoop.Run(1.9f);
        Assert.True(built);
        EngineLoop.RunUntil(() => !built);
        Assert.InRange(Time.time - fEaten, 1.95f, 2.1f);
    }

    [Fact]
    public void EventRules()
    {
        var check = new PuzzlePiecePostMoveCheckEvent();
        PuzzlePiece first = new GameObject("A").AddComponent<PuzzlePiece>();
        // add refuses null and accepts other pieces, but pp keeps the first piece added.
        Assert.False(check.add(null));
        Assert.True(check.add(first));
        Assert.True(check.add(new GameObject("B").AddComponent<PuzzlePiece>()));
        Assert.Same(first, check.pp);

        // fullView hands out a fresh object on each access, so changing one does not change the
        // next.
        PuzzleViewData full = PuzzleViewData.fullView;
        Assert.Equal("full", full.m_Location);
        Assert.False(full.m_WaitForPrev);
        full.m_Location = "top";
        Assert.Equal("full", PuzzleViewData.fullView.m_Location);
    }
}
