using UnityEngine;

/// <summary>
/// The game's root component: it holds the game state and moves to a requested state, raising the ending,
/// transition and entered events in that order.
/// </summary>
public class Game : MonoBehaviour
{
	public enum eStates
	{
		none,
		boot,
		title,
		map,
		puzzle,
	}

	/// <summary>
	/// The project's quality levels, lowest first, as Unity's quality settings list them.
	/// </summary>
	public enum eQuality
	{
		low,
		normal,
		high,
	}

	/// <summary>
	/// The splash screen shown while the game boots.
	/// </summary>
	public GameObject m_Splash;

	static Game ms_Instance;
	static GameObject ms_UI;

	public static Game Get
	{
		get { return ms_Instance; }
	}

	public eStates gameState
	{
		get;
		private set;
	}

	public bool puzzleRoundInProgress { get; private set; }

	public ProgressTracking progressTracking
	{
		get;
		private set;
	}

	/// <summary>
	/// The context of the puzzle asked for last: the level to play and where it comes from.
	/// </summary>
	public PuzzleContext puzzleContext
	{
		get;
		private set;
	}

	/// <summary>
	/// The engine's quality level in use, read as the game's; levels past the last count as the highest.
	/// </summary>
	public static eQuality qualityLevel
	{
		get { return (eQuality)Mathf.Min(QualitySettings.GetQualityLevel(), (int)eQuality.high); }
	}

	void Awake()
	{
		ms_Instance = this;
		gameState = eStates.boot;
		progressTracking = new ProgressTracking();
		ZEventSystem.AddListener<GameRequestStateEvent>(OnGameRequestStateEvent);
		ZEventSystem.AddListener<PuzzleRoundStartEvent>(OnPuzzleRoundStartEvent);
		ZEventSystem.AddListener<PuzzleRoundOverEvent>(OnPuzzleRoundOverEvent);
	}

	void OnDestroy()
	{
		ZEventSystem.RemoveListener<GameRequestStateEvent>(OnGameRequestStateEvent);
		ZEventSystem.RemoveListener<PuzzleRoundStartEvent>(OnPuzzleRoundStartEvent);
		ZEventSystem.RemoveListener<PuzzleRoundOverEvent>(OnPuzzleRoundOverEvent);
		if (ms_Instance == this)
			ms_Instance = null;
	}

	/// <summary>
	/// A state that can't be entered gives way to the request's fallback.
	/// </summary>
	void OnGameRequestStateEvent(GameRequestStateEvent e)
	{
		eStates next = CanEnter(e.requestState) ? e.requestState : e.fallback;
		eStates ending = gameState;
		ZEventSystem.Raise(new GameStateEndingEvent(ending, next));
		ZEventSystem.Raise(new GameStateBeginTransition(ending, next));
		gameState = next;
		ZEventSystem.Raise(new GameStateEvent(next));
	}

	void OnPuzzleRoundStartEvent(PuzzleRoundStartEvent e)
	{
		puzzleRoundInProgress = true;
	}

	void OnPuzzleRoundOverEvent(PuzzleRoundOverEvent e)
	{
		puzzleRoundInProgress = false;
	}

	/// <summary>
	/// Keeps the context and asks to enter the puzzle state.
	/// </summary>
	public void RequestPuzzleState(PuzzleContext context)
	{
		puzzleContext = context;
		ZEventSystem.Raise(new GameRequestStateEvent(eStates.puzzle));
	}

	/// <summary>
	/// The puzzle needs a context to play.
	/// </summary>
	bool CanEnter(eStates eState)
	{
		return eState != eStates.none && (eState != eStates.puzzle || puzzleContext != null);
	}

	/// <summary>
	/// Builds the UI root with its primary panel, once.
	/// </summary>
	public static void LoadUI()
	{
		if (ms_UI)
			return;
		ms_UI = new GameObject("UI");
		var panel = new GameObject("PrimaryPanel");
		panel.transform.parent = ms_UI.transform;
		ms_UI.AddComponent<UIGlobal>().m_PrimaryUIPanel = panel;
	}

	public static void RemoveSplash()
	{
		if (ms_Instance != null && ms_Instance.m_Splash)
			Destroy(ms_Instance.m_Splash);
	}
}
