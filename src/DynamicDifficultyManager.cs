/*
 * Tracks a player skill value in the range -1 to 1 and turns it into a change to a level's move
 * budget. Round-over events raise the value after a win and lower it after a loss. Each change is
 * clamped and saved locally. LocalLoad runs after PlayerPrefs finish loading and again on each
 * config update: it reloads the saved skill and the per-level snapshots and overwrites the tuning
 * fields from config. GetMoveShiftAmount reads skill through GetDifficultyForLevel, so a level can
 * keep the value it was first played with.
 */
using UnityEngine;
using System.Collections;

public class DynamicDifficultyManager : MonoBehaviour {
  /// <summary>
  /// These initial values apply only until LocalLoad replaces them from config. After that, the
  /// ignore threshold defaults to 9.
  /// </summary>
  private float m_fMoveShiftNumWinsToTraverseRange = 20f;
  private float m_fMoveShiftTargetWinRatio = 0.2f;
  private float m_fMoveShiftMaxPercentageChange = 0.125f;
  private int m_nIgnoreLevelsBelow = 1;
  private const float MAX_SKILL = 1f;
  
  private bool m_bMoveShiftAllowMoveIncrement;
  private bool m_bMoveShiftEnabled;
  private bool m_bLockForEachLevelEnabled;
  /// <summary>
  /// Maps a level index, stored as a string, to the skill recorded the first time that level asked
  /// for its difficulty. The table is saved as JSON.
  /// </summary>
  private Hashtable m_oDifficultyLocksPerLevel = new Hashtable();
  private float m_fCurrentDifficulty;

  private ZEventBank m_EventBank;
  private static bool ms_bDebugEnableMoveShift;
  public static DynamicDifficultyManager instance { get; private set; }

  private void Start() {
    instance = this;
    PreviewLabs.PlayerPrefs.ExecuteAfterLoad(LocalLoad);
  }

  private void OnEnable() {
    m_EventBank = new ZEventBank(new ZEventBank.ListenerSet[] {
      ZEventBank.Listener<GameConfigUpdatedEvent>(OnGameConfigUpdated),
      ZEventBank.Listener<ProgressRoundOverCalculated>(OnProgressRoundOverCalculated),
    });
  }

  private void OnDisable() {
    if (m_EventBank != null) {
      m_EventBank.RemoveAll();
    }
  }

  private void OnProgressRoundOverCalculated(ProgressRoundOverCalculated e) {
    // levelIndex is zero-based. With a threshold of 9, indices 0 through 7 change nothing.
    if (e.m_LevelInfo.levelIndex+1 < m_nIgnoreLevelsBelow) {
      return;
    }

    if (e.m_Completed && e.m_Passed) {
      OnRoundWon ();
    } else {
      OnRoundLost ();
    }
  }

  void OnGameConfigUpdated(GameConfigUpdatedEvent oEvent) {
    LocalLoad();
  }

  /// <summary>
  /// The first request for a level records the current skill, saves the table and returns that
  /// skill. Later requests return the recorded value only when per-level locking is enabled, and
  /// otherwise return the live skill.
  /// </summary>
  public float GetDifficultyForLevel(int nLevelIndex) {
    string nLevelString = nLevelIndex.ToString();
    if (m_oDifficultyLocksPerLevel.ContainsKey(nLevelString)) {
      if (m_bLockForEachLevelEnabled) {
        object oDifficultyForLevel = m_oDifficultyLocksPerLevel[nLevelString];
        // Entries decoded from JSON come back as doubles, while entries added in this session are
        // floats. ChangeType handles both.
        return (float)System.Convert.ChangeType(oDifficultyForLevel, typeof(float));
      }
    } else {
      m_oDifficultyLocksPerLevel.Add(nLevelString, m_fCurrentDifficulty);
      string sDifficultyLocksPerLevelJson = ZMiniJSON.Encode(m_oDifficultyLocksPerLevel, false);
      LocalSaveData.setString("DynamicDifficultySkillWhenStartingLevel", sDifficultyLocksPerLevelJson);
    }

    return m_fCurrentDifficulty;
  }

  public int GetMoveShiftAmount(int nAllowedMoves, int nLevelIndex) {
    // The debug flag is ORed in, so once move shift turns on it stays on until LocalLoad reads
    // config again.
    m_bMoveShiftEnabled |= ms_bDebugEnableMoveShift;

    float fSkillWhenStartingLevel = GetDifficultyForLevel(nLevelIndex);
    int nMoveShiftAmount = 0;
    if (m_bMoveShiftEnabled) {            
      float fMaxAmount = nAllowedMoves * m_fMoveShiftMaxPercentageChange;
      // Example: 20 allowed moves times 0.125 gives 2.5; with skill 0.5, -1.25 rounds to -1 move.
      nMoveShiftAmount = Mathf.RoundToInt(-fMaxAmount * fSkillWhenStartingLevel); // positive amount of skill means negative move shift
      if (!m_bMoveShiftAllowMoveIncrement) {
        nMoveShiftAmount = Mathf.Min(nMoveShiftAmount, 0);
      }
    }
    return nMoveShiftAmount;
  }
  
  private void OnRoundWon() {
    ModifyCurrentDifficulty(1f / m_fMoveShiftNumWinsToTraverseRange);
  }
  
  private void OnRoundLost() {
    // With the defaults, a win adds 1/20 = 0.05 and a loss subtracts 0.05 × 0.2 = 0.01. Skill
    // holds steady when there are five losses for every win.
    ModifyCurrentDifficulty(-(1f / m_fMoveShiftNumWinsToTraverseRange) * m_fMoveShiftTargetWinRatio);
  }

  private void ModifyCurrentDifficulty(float fAmount) {
    m_fCurrentDifficulty += fAmount;

    // Clamp the skill
    float fMaxSkill = MAX_SKILL;
    m_fCurrentDifficulty = Mathf.Min(m_fCurrentDifficulty, fMaxSkill);

    // Skill can only go negative, which means adding moves, when move increment is allowed.
    float fMinSkill = !m_bMoveShiftAllowMoveIncrement ? 0f : -fMaxSkill;
    m_fCurrentDifficulty = Mathf.Max(m_fCurrentDifficulty, fMinSkill);

    LocalSaveData.setFloat("DynamicDifficultyCurrent", m_fCurrentDifficulty);
  }

  static void EnableDynamicDifficultyMoveShiftEvent(bool bEnabled) {
    ms_bDebugEnableMoveShift = bEnabled;
  }
  private void LocalLoad() {
    DebugMenu.AddBool("Puzzle/EnableDynamicDifficultyMoveShift", false, new DebugMenuDelegate<bool>(EnableDynamicDifficultyMoveShiftEvent), true, null, true);

    m_fCurrentDifficulty = LocalSaveData.getFloat("DynamicDifficultyCurrent", 0f);
    
    m_bMoveShiftEnabled = Config.getValue<bool>("DynamicDifficultyMoveShiftEnabled", false);
    m_bLockForEachLevelEnabled = Config.getValue<bool>("DynamicDifficultyLockForEachLevelEnabled", false);
    m_fMoveShiftNumWinsToTraverseRange = Config.getValue<float>("DynamicDifficultyMoveShiftNumWinsToTraverseRange", 20);
    m_fMoveShiftTargetWinRatio = Config.getValue<float>("DynamicDifficultyMoveShiftTargetWinRatio", 0.2f);
    m_fMoveShiftMaxPercentageChange = Config.getValue<float>("DynamicDifficultyMoveShiftMaxPercentageChange", 0.125f);
    m_bMoveShiftAllowMoveIncrement = Config.getValue<bool>("DynamicDifficultyMoveShiftAllowMoveIncrement", false);
    m_nIgnoreLevelsBelow = Config.getValue<int>("DynamicDifficultyIgnoreLevelsBelow", 9);

    string sDifficultyLocksPerLevelJson = LocalSaveData.getString("DynamicDifficultySkillWhenStartingLevel", string.Empty);
    // If decoding gives no table, the current in-memory table is kept.
    Hashtable oDifficultyForAndLevelHashtable = (Hashtable)ZMiniJSON.Decode(sDifficultyLocksPerLevelJson, ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble);
    if (oDifficultyForAndLevelHashtable != null) {
      m_oDifficultyLocksPerLevel = oDifficultyForAndLevelHashtable;
    }
  }
}
