/*
 * Serializable view-step data: a set holds a list of entries, each with trigger type, location,
 * speed, delay and transition settings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ViewControlDataSet {
  public List<PuzzleViewData> m_Data;
}

[System.Serializable]
public class PuzzleViewData {
  public enum eTriggerType {
    custom,
    post_entry,
    puzzle_objective,
    collectible_count,
    post_intro
  }

  public bool m_WaitForPrev = true;
  public eTriggerType m_Trigger;
  public string m_Options;
  public string m_Location;
  public float m_Speed = 1;
  public bool m_Persistent;
  public float m_PreDelay;
  public PuzzleViewStage.eTransition m_Transition;

  /// <summary>
  /// Returns a new entry on every access, with location "full", no wait on the previous entry, and
  /// other defaults such as speed 1.
  /// </summary>
  public static PuzzleViewData fullView {
    get {
      PuzzleViewData data = new PuzzleViewData();
      data.m_Location = "full";
      data.m_WaitForPrev = false;
      return data;
    }
  }
}
