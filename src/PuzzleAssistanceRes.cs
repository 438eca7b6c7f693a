/*
 * Unity asset holding one PuzzleAssistanceData reference, null until assigned.
 */
using UnityEngine;

public class PuzzleAssistanceRes : ScriptableObject {

  //public
  public PuzzleAssistanceData m_Data = null;

}
