/*
 * Places board reveal prefabs on the puzzle grid from one of the level's reveal layouts, then,
 * during play, holds back the next-move check until the set of revealed pieces awaiting collection
 * is empty. For each reveal type, a grid of corner cells records whether that footprint fits there
 * upright and, where rotation is allowed, rotated. Cells that cannot hold a reveal, and cells a
 * placed reveal covers, strike out every corner whose footprint would include them. Each layout
 * entry then takes a random surviving corner inside its region. Reveal and collect events keep the
 * pending set that a coroutine waits on when the check event is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoardRevealManager : MonoBehaviour
{
    /// <summary>
    /// Reveals that raised a reveal event but no collect event yet; being a set, repeated reveal
    /// events for one reveal count once. Stays null until BuildAll gets past its empty-layout
    /// check.
    /// </summary>
    HashSet<BoardReveal> m_pPendingCollectSet;
    /// <summary>
    /// True while crWaitForAllCollects runs, so a second check event does not start a second wait.
    /// </summary>
    bool m_bCollectWaiting;
    ZEventBank m_EventBank;

    /// <summary>
    /// Availability of one grid cell as the lowest column and row corner of a reveal footprint:
    /// m_bFits for the upright width by height shape, m_bFlipFits for the rotated height by width
    /// shape.
    /// </summary>
    struct StartingLocationInfo
    {
        public bool m_bFits;
        public bool m_bFlipFits;
        public int m_col;
        public int m_row;

        /// <summary>
        /// Starts both orientations as fitting; InitializeInfo then clears those that the board
        /// edges or a disallowed rotation rule out.
        /// </summary>
        public void Initialize(int col, int row)
        {
            m_bFits = true;
            m_bFlipFits = true;
            m_col = col;
            m_row = row;
        }
    }

    /// <summary>
    /// Corner availability grid for one reveal size over the whole board; one instance exists per
    /// reveal type.
    /// </summary>
    private class CBoardRevealInfo
    {
        public CBoardRevealInfo(int nWidth, int nHeight, int nExtentWidth, int nExtentHeight, bool bCanFlip)
        {
            m_nWidth = nWidth;
            m_nHeight = nHeight;
            m_ExtentWidth = nExtentWidth;
            m_ExtentHeight = nExtentHeight;
            m_StartingLocationInfo = new StartingLocationInfo[m_ExtentWidth, m_ExtentHeight];

            InitializeInfo(bCanFlip);
        }
        void InitializeInfo(bool bAllowFlip)
        {
            for (int i = 0; i < m_ExtentWidth; ++i)
            {
                for (int j = 0; j < m_ExtentHeight; ++j)
                {
                    m_StartingLocationInfo[i, j].Initialize(i, j);
                    // The upright footprint covers columns i to i+width-1, so a width of 2 on a 6
                    // column board fits only for i up to 4.
                    if (i + m_nWidth > m_ExtentWidth)                 
                        m_StartingLocationInfo[i, j].m_bFits = false;
                    else if (j + m_nHeight > m_ExtentHeight)
                        m_StartingLocationInfo[i, j].m_bFits = false;
                    if (bAllowFlip == true)
                    {              
                        // The rotated footprint swaps the dimensions: height runs along columns
                        // and width along rows.
                        if (i + m_nHeight > m_ExtentWidth)
                            m_StartingLocationInfo[i, j].m_bFlipFits = false;
                        else if (j + m_nWidth > m_ExtentHeight)
                            m_StartingLocationInfo[i, j].m_bFlipFits = false;
                    }
                    else
                        m_StartingLocationInfo[i, j].m_bFlipFits = false;
                }
            }
        }
        /// <summary>
        /// Marks a cell as occupied by clearing every corner whose footprint would cover it:
        /// upright corners from nCol-width+1 to nCol and nRow-height+1 to nRow, and the swapped
        /// ranges for the rotated shape. For width 2, height 3 and cell (4,5), upright corners in
        /// columns 3 to 4 and rows 3 to 5 are cleared. Loops stop at negative indices.
        /// </summary>
        public void RemoveLocation(int nCol, int nRow)
        {
            for (int i = 0; i < m_nWidth; ++i)
            {
                int nColNum = (nCol - i);
                if (nColNum < 0)
                    break;
                for (int j = 0; j < m_nHeight; ++j)
                {
                    int nRowNum = nRow - j;
                    if (nRowNum < 0)
                        break;
                    m_StartingLocationInfo[nColNum, nRowNum].m_bFits = false;
                }
            }
            for (int i = 0; i < m_nHeight; ++i)
            {
                int nColNum = (nCol - i);
                if (nColNum < 0)
                    break;
                for (int j = 0; j < m_nWidth; ++j)
                {
                    int nRowNum = nRow - j;
                    if (nRowNum < 0)
                        break;
                    m_StartingLocationInfo[nColNum, nRowNum].m_bFlipFits = false;
                }
            }
        }
        /// <summary>
        /// Gathers every corner in the region pMin..pMax whose footprint still fits, then picks one
        /// uniformly at random. The upper limits keep the whole shape inside the region, so a 3
        /// wide reveal in columns 2 to 6 may start at 2, 3 or 4; if the region is smaller than the
        /// shape, the loops do not run. Each candidate keeps only the flag for its own orientation,
        /// so the caller reads the orientation from m_bFlipFits, and a corner that fits both ways
        /// is listed twice.
        /// </summary>
        public bool GetStartingLocation(CRPair pMin, CRPair pMax, bool bAllowFlip, out StartingLocationInfo pRevealInfo)
        {
            List<StartingLocationInfo> pPosibilities = new List<StartingLocationInfo>();

            int nMinCol = pMin.col;
            int nMinRow = pMin.row;
            int nMaxCol = pMax.col + 1 - m_nWidth;
            int nMaxRow = pMax.row + 1 - m_nHeight;


            for (int i = nMinCol; i <= nMaxCol; ++i)
            {
                for (int j = nMinRow; j <= nMaxRow; ++j)
                {
                    StartingLocationInfo pInfoPossible = m_StartingLocationInfo[i, j];
                    if (pInfoPossible.m_bFits == true)
                    {
                        StartingLocationInfo pLoc = pInfoPossible;
                        pLoc.m_bFlipFits = false;
                        pPosibilities.Add(pLoc);
                    }
                }
            }

            if (bAllowFlip == true)
            {
                nMaxCol = pMax.col + 1 - m_nHeight;
                nMaxRow = pMax.row + 1 - m_nWidth;
                for (int i = nMinCol; i <= nMaxCol; ++i)
                {
                    for (int j = nMinRow; j <= nMaxRow; ++j)
                    {
                        StartingLocationInfo pInfoPossible = m_StartingLocationInfo[i, j];
                        if (pInfoPossible.m_bFlipFits == true)
                        {
                            StartingLocationInfo pLoc = pInfoPossible;
                            pLoc.m_bFits = false;
                            pPosibilities.Add(pLoc);
                        }
                    }
                }
            }

            int nPosibilities = pPosibilities.Count;
            // On failure both flags of the returned corner may be false, and the caller skips the
            // entry.
            if (nPosibilities == 0)
            {
                // nothing fits, invalid answer
                pRevealInfo = m_StartingLocationInfo[nMinCol, nMinRow];
                return false;
            }
            else
            {
                // Range with int arguments excludes the upper bound, so any index in the list can
                // be chosen.
                int nSelection = UnityEngine.Random.Range(0, nPosibilities);
                pRevealInfo = pPosibilities[nSelection];
                return true;
            }
        }

        StartingLocationInfo[,] m_StartingLocationInfo;
        int m_nHeight;
        int m_nWidth;
        int m_ExtentWidth;
        int m_ExtentHeight;
    };

    /// <summary>
    /// Holds one CBoardRevealInfo per BoardReveal.Type value, sized from the level's reveal info
    /// for that type.
    /// </summary>
    private class BoardRevealStartingLocation
    {
        public BoardRevealStartingLocation(int nExtentWidth, int nExtentHeight)
        {
            m_ExtentWidth = nExtentWidth;
            m_ExtentHeight = nExtentHeight;

            Array values = Enum.GetValues(typeof(BoardReveal.Type));
            m_BoardRevealLocInfo = new Dictionary<BoardReveal.Type, CBoardRevealInfo>();
            foreach (BoardReveal.Type eType in values.Cast<BoardReveal.Type>())
            {
                PuzzleLevelGameRes.BoardRevealInfo pInfo = Puzzle.get.puzzleLevelData.puzzleLevelGameRes.GetRevealInfo(eType);
                CBoardRevealInfo pRevealInfo = new CBoardRevealInfo(pInfo.m_Width, pInfo.m_Height, m_ExtentWidth, m_ExtentHeight, pInfo.m_RotateAllowed);
                m_BoardRevealLocInfo.Add(eType, pRevealInfo);
            }
        }
        /// <summary>
        /// Occupancy is shared: a cell taken by any reveal or by an unusable spot blocks footprints
        /// of every type.
        /// </summary>
        public void RemoveLocation(int nCol, int nRow)
        {
            Array values = Enum.GetValues(typeof(BoardReveal.Type));
            foreach (BoardReveal.Type eType in values.Cast<BoardReveal.Type>())
            {
                m_BoardRevealLocInfo[eType].RemoveLocation(nCol, nRow);
            }
        }
        public bool GetStartingLocation(BoardReveal.Type eType, CRPair pMin, CRPair pMax, bool bAllowFlip, out StartingLocationInfo pInfo)
        {
            return m_BoardRevealLocInfo[eType].GetStartingLocation(pMin, pMax, bAllowFlip, out pInfo);
        }

        Dictionary<BoardReveal.Type, CBoardRevealInfo> m_BoardRevealLocInfo;
        int m_ExtentWidth;
        int m_ExtentHeight;
        int m_nNumRevealInfo;
    };

    BoardRevealStartingLocation m_startingLocationInfo;

    /// <summary>
    /// Picks a random layout, falls back to the first one that has entries, and places its entries
    /// in list order; it returns false only when no layout has entries. Earlier entries claim cells
    /// first, so later entries choose among what is left. Expects a non-empty layout list, which
    /// BuildAll checks.
    /// </summary>
    public bool TryBuildRevealLayout()
    {
        PuzzleLevel.BoardRevealLayout pRevealLayout = AIUtils.RandomElement(Puzzle.get.puzzleLevelData.puzzleLevel.m_RevealLayouts);
        if (pRevealLayout.m_DataList.Count <= 0)
        {
            for (int i = 0; i < Puzzle.get.puzzleLevelData.puzzleLevel.m_RevealLayouts.Count; ++i)
            {
                pRevealLayout = Puzzle.get.puzzleLevelData.puzzleLevel.m_RevealLayouts[i];
                if (pRevealLayout.m_DataList.Count > 0)
                    break;
            }
        }
        if (pRevealLayout.m_DataList.Count <= 0)
            return false;

        int nNumCol = Puzzle.get.puzzleLevelData.columns;
        int nNumRow = Puzzle.get.puzzleLevelData.rows;

        // Built fresh on each call, so availability from an earlier call is discarded.
        m_startingLocationInfo = new BoardRevealStartingLocation(nNumCol, nNumRow);

        for (int i = 0; i < nNumCol; ++i)
            for (int j = 0; j < nNumRow; ++j)
            {
                BoardSpot pBoardSpot = Puzzle.get.GetBoardSpot(new CRPair(i, j));
                // remove location for spots that are not valid reveals
                if (!IsValidRevealSpot(pBoardSpot))
                {
                    m_startingLocationInfo.RemoveLocation(i, j);
                }
            }

        for (int nIndex = 0; nIndex < pRevealLayout.m_DataList.Count; ++nIndex)
        {
            PuzzleLevel.BoardRevealExtentData pRevealExtent = pRevealLayout.m_DataList[nIndex];

            CRPair pSelection1 = new CRPair(pRevealExtent.m_BoardExtent1);
            CRPair pSelection2 = new CRPair(pRevealExtent.m_BoardExtent2);

            CRPair pMin = pSelection1.Min(pSelection2);
            CRPair pMax = pSelection1.Max(pSelection2);

            PuzzleLevelGameRes.BoardRevealInfo pInfo = Puzzle.get.puzzleLevelData.puzzleLevelGameRes.GetRevealInfo(pRevealExtent.m_Type);
            StartingLocationInfo pRevealInfo;

            // An entry with no fitting corner left in its region is not placed.
            if (!m_startingLocationInfo.GetStartingLocation(pInfo.m_Type, pMin, pMax, pRevealExtent.m_RandomRotateIfAllowed, out pRevealInfo))
                continue;

            GameObject obj = Prefabber.Build(pInfo.m_Prefab, Puzzle.get.transform, true);
            BoardReveal pNewBoardReveal = obj.GetComponent<BoardReveal>();
            CRPair pBoardReveal = new CRPair(pRevealInfo.m_col, pRevealInfo.m_row);
            // A true m_bFlipFits means the rotated candidate was chosen, so width and height are
            // swapped both for Setup and for marking cells.
            bool bFlipFits = pRevealInfo.m_bFlipFits;
            int nWidth = (bFlipFits == false ? pInfo.m_Width : pInfo.m_Height);
            int nHeight = (bFlipFits == false ? pInfo.m_Height : pInfo.m_Width);
            pNewBoardReveal.Setup(pBoardReveal, nWidth, nHeight, bFlipFits);

            // Marks every cell of the placed footprint as occupied, so no later entry can overlap
            // it.
            for (int i = 0; i < nWidth; ++i)
                for (int j = 0; j < nHeight; ++j)
                    m_startingLocationInfo.RemoveLocation(pBoardReveal.col + i, pBoardReveal.row + j);
        }

        return true;
    }

    /// <summary>
    /// Does nothing when the level has no reveal layouts, leaving the events unregistered and the
    /// pending set null. Otherwise BoardReveal.InitialPuzzleSetup runs whether or not placement
    /// succeeded.
    /// </summary>
    public void BuildAll()
    {
        if (Puzzle.get.puzzleLevelData.puzzleLevel.m_RevealLayouts.Count <= 0)
            return;
        SetupEvents();
        m_pPendingCollectSet = new HashSet<BoardReveal>();

        // get reveal layout info
        bool bSuccess = TryBuildRevealLayout();

        BoardReveal.InitialPuzzleSetup();
    }

    void SetupEvents()
    {
        m_EventBank = new ZEventBank
            (
            ZEventBank.Listener<BoardReveal.RevealEvent>(OnBoardRevealRevealEvent),
            ZEventBank.Listener<BoardReveal.CollectEvent>(OnBoardRevealCollectEvent),
            ZEventBank.Listener<PuzzlePreEnableNextMoveCheckEvent>(OnPuzzlePreEnableNextMoveCheckEvent)
            );
    }

    /// <summary>
    /// m_EventBank is null if BuildAll never ran or returned early.
    /// </summary>
    void OnDisable()
    {
        if (m_EventBank == null)
            return;
        m_EventBank.RemoveAll();
    }

    private bool IsValidRevealSpot(BoardSpot bs)
    {
        return bs != null && bs.canBeReveal;
    }

    void OnBoardRevealRevealEvent(BoardReveal.RevealEvent e)
    {
        if (e.m_pBoardReveal == null)
            return;

        m_pPendingCollectSet.Add(e.m_pBoardReveal);
    }

    void OnBoardRevealCollectEvent(BoardReveal.CollectEvent e)
    {
        if (e.m_pBoardReveal == null)
            return;

        m_pPendingCollectSet.Remove(e.m_pBoardReveal);
    }

    /// <summary>
    /// Starts a wait only when reveals are pending and no wait is already running.
    /// </summary>
    void OnPuzzlePreEnableNextMoveCheckEvent(PuzzlePreEnableNextMoveCheckEvent e)
    {
        if (!m_bCollectWaiting && m_pPendingCollectSet.Count > 0)
        {
            StartCoroutine(crWaitForAllCollects(e));
        }
    }

    /// <summary>
    /// Between Start and Finish the pending set is rechecked once per frame; it empties only
    /// through collect events, so a reveal that is never collected keeps the wait open.
    /// </summary>
    IEnumerator crWaitForAllCollects(PuzzlePreEnableNextMoveCheckEvent ppe)
    {
        m_bCollectWaiting = true;
        ppe.Start();
        while (m_pPendingCollectSet.Count > 0)
            yield return null;
        ppe.Finish();
        m_bCollectWaiting = false;
    }

}
