using UnityEngine;

/// <summary>
/// Settings for a test run, read from Resources/TestSetup when the project ships one; m_StartupStageIndex set
/// to a state makes the game start there, and none leaves the startup alone.
/// </summary>
public class TestSetup : ScriptableObject
{
	public Game.eStates m_StartupStageIndex = Game.eStates.none;

	static TestSetup ms_Instance;

	public static TestSetup get
	{
		get
		{
			if (ms_Instance == null)
				ms_Instance = Resources.Load<TestSetup>("TestSetup") ?? CreateInstance<TestSetup>();
			return ms_Instance;
		}
	}
}
