/*
 * Plain mutable holder of public fields for custom-level progress, the active event, puzzle
 * sharing, restaurant and post-game-success overrides, and mode names, with no methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleContext
{
	public CustomLevelProgression customProgression;

	public CustomLevelInfo activeCustomLevelInfo;

	public List<LevelProgress> customLevelProgress;

	public GameEvent activeEvent;

	public bool puzzleSharing;

	public string restaurantOverride;

	public GameObject postGameSuccessOverride;

	public string modeName;

	public string modeInstanceName;
}
