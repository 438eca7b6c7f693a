/*
 * A board item sits under a rectangle of puzzle cells and reveals itself once every tracked cell
 * has no blocker and no jelly. Setup sizes and places the display quad over the cells and builds
 * the per-cell dictionary. After that, BoardSpotUpdated and HasPendingReveal can be called, since
 * both read that dictionary. When the last tracked cell clears, a coroutine plays the reveal and
 * waits on a static flag so only one instance reveals at a time. It then sends the item flying to
 * the HUD objective target, raises CollectEvent when that flight completes, and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ParameterSignalData
{
	public string   parameterName;
	public AnimatorParameterType	parameterType;
	public float					value;
	public float					signalTime;		// Time From Start To Signal
};

public class BoardReveal : MonoBehaviour
{
    public enum Type
	{
		RevealItem_1x2 = 0,
		RevealItem_2x3,
		RevealItem_3x4
	};

	public GameObject m_DisplayQuad = null;
	public GameObject m_Character = null;
	public Color m_BackgroundColor;
	public GameObject m_Covering = null;
	public GameObject m_RevealEffect = null;
    public Animation m_animation = null;

	private bool m_bHorizontal = false;
    private Animator m_animator = null;

	public bool m_bRevealed { get; private set; }
	public bool m_bCollectInProgress { get; private set; }
	/// <summary>
	/// Shared by every instance. While it is true, other reveal coroutines spin frame by frame
	/// before starting their own sequence.
	/// </summary>
	static bool m_bRevealInProgress = false;

	private class BoardSpotInfo
	{
		public BoardSpot m_pBoardSpot;
		public bool m_bCleared;
	}
	/// <summary>
	/// Holds only cells that exist and allow reveal. Once an entry's cleared flag becomes true,
	/// BoardSpotUpdated never sets it back to false.
	/// </summary>
	private Dictionary<CRPair, BoardSpotInfo> m_pBoardSpotInfoDictionary;

	/// <summary>
	/// Holds the listener added during the reveal; OnDisable removes it again.
	/// </summary>
	ZEventBank	m_EventBank;

	public class RevealEvent : ZGameEvent
	{
		public RevealEvent( BoardReveal pBoardReveal )
		{
			m_pBoardReveal = pBoardReveal;
		}

		public BoardReveal m_pBoardReveal { get; private set; }
	}

	public class CollectEvent : ZGameEvent
	{
		public CollectEvent( BoardReveal pBoardReveal )
		{
			m_pBoardReveal = pBoardReveal;
		}

		public BoardReveal m_pBoardReveal { get; private set; }
	}

	void Awake()
	{
		m_bRevealed = false;
		m_EventBank = new ZEventBank();
	}

	void OnDisable()
	{
		if ( m_EventBank == null )
			return;
		m_EventBank.RemoveAll();
	}

	// for when the level is reloaded
	public static void InitialPuzzleSetup()
	{
		// The static flag outlives a level. If a reveal coroutine stopped midway, the flag would
		// stay true and every later reveal would wait forever.
		m_bRevealInProgress = false;
	}

	public void Setup( CRPair oTopLeftAlignment, int nCellCountWidth, int nCellCountHeight, bool bRotate )
	{
		BoardSpot pBoardSpot = Puzzle.get.GetBoardSpot(oTopLeftAlignment);
		if ( pBoardSpot == null )
			return;

		Vector3 vPuzzleScale = Puzzle.get.transform.localScale;
		float fPuzzleScale = vPuzzleScale.x;

		int nWidth = nCellCountWidth;
		int nHeight = nCellCountHeight;
		// With rotation the footprint's sides swap for the fit, so a 2x3 item rotated is fitted
		// into 3 cells wide by 2 high.
		if ( bRotate == true )
		{
			nWidth = nCellCountHeight;
			nHeight = nCellCountWidth;
		}

		// World-space size of the footprint is cell count times piece spacing times the puzzle's x
		// scale.
		float fTotalWidth = nWidth * Puzzle.get.m_PieceSpacing.x * fPuzzleScale;
		float fTotalHeight = nHeight * Puzzle.get.m_PieceSpacing.y * fPuzzleScale;
		FitSpriteToPuzzleGridSpace.PerformScaleFit( m_DisplayQuad.gameObject, fTotalWidth, fTotalHeight, FitSpriteToPuzzleGridSpace.FitMethod.LargestDim, nWidth, nHeight );

		// Now reset with actual width and height scale
		float fActualWidth = nCellCountWidth * Puzzle.get.m_PieceSpacing.x;
		float fActualHeight = nCellCountHeight * Puzzle.get.m_PieceSpacing.y;
		// If the quad is already turned a quarter, its local x runs along the board's y, so the
		// unscaled sizes are swapped before scaling.
		float fAbsZRotation = Mathf.Abs ( m_DisplayQuad.transform.localRotation.eulerAngles.z );
		if ( Mathf.Approximately( fAbsZRotation, 90.0f ) || Mathf.Approximately( fAbsZRotation, 270.0f ) ) 
		{
			float fTemp = fActualHeight;
			fActualHeight = fActualWidth;
			fActualWidth = fTemp;
		}
	
		Vector3 vLossyScale = m_DisplayQuad.transform.lossyScale;
		float fLossyWidth = fActualWidth * vLossyScale.x;
		float fLossyHeight = fActualHeight * vLossyScale.y;
		if ( bRotate == true )
		{
			// Applied after the lossy scale is read, so the extents above describe the quad before
			// this extra turn.
			m_DisplayQuad.transform.localRotation *= Quaternion.AngleAxis( -90.0f, new Vector3(0.0f, 0.0f, 1.0f ) ) ;;
		}

		Vector3 vBoardSpotLocalPosition = pBoardSpot.localPosition;
		Vector3 vPieceSpacing = Puzzle.get.m_PieceSpacing * fPuzzleScale;
		Vector3 vParentLossyScale = m_DisplayQuad.gameObject.transform.parent.lossyScale;

		// Half of the rectangle's extent minus one cell moves the object from the alignment cell
		// toward the rectangle's centre. For example, 3 cells of 1 world unit under a parent scale
		// of 0.5 gives (3-1)*0.5 = 1 world unit, or 2 local units.
		float fOffsetX = (fLossyWidth - vPieceSpacing.x) * 0.5f;
		float fOffsetY = (fLossyHeight - vPieceSpacing.y) * 0.5f;
		fOffsetX /= vParentLossyScale.x;
		fOffsetY /= vParentLossyScale.y;
		
		vBoardSpotLocalPosition.x = vBoardSpotLocalPosition.x - fOffsetX;
		vBoardSpotLocalPosition.y = vBoardSpotLocalPosition.y - fOffsetY;
	
		gameObject.transform.localPosition = vBoardSpotLocalPosition;

		// Next setup the cells we care about
		m_pBoardSpotInfoDictionary = new Dictionary<CRPair, BoardSpotInfo>();
		// Cells are gathered from the unrotated width and height, so rotation changes only
		// visuals, not which cells are tracked.
		for ( int i = 0; i < nCellCountWidth; ++i )
		{
			for ( int j = 0; j < nCellCountHeight; ++j )
			{
				AddCareAboutCell( new CRPair( oTopLeftAlignment.col + i, oTopLeftAlignment.row + j )  );
			}
		}

		m_bHorizontal = bRotate;
	}

	void Update()
	{
        if(m_Character)
        {
            // The animator is looked up every frame until found. The idle and the 90-degree
            // character turn happen only on that first frame, and the random normalized start time
            // offsets idles between items.
            if(m_animator == null)
            {
                m_animator = m_Character.GetComponentInChildren<Animator>();
                if (m_animator != null)
                {
                    // Reset to idle for horizontal or vertical objects
                    if (m_bHorizontal)
                        m_animator.Play("puzzle_reveal_horizontal_idle",-1, Random.Range( 0.0f, 1.0f ));
                    else
                        m_animator.Play("puzzle_reveal_vertical_idle",-1, Random.Range( 0.0f, 1.0f ));

                    if (m_bHorizontal)
                        m_Character.transform.localRotation *= Quaternion.AngleAxis( 90.0f, new Vector3(0.0f, 0.0f, 1.0f ) ) ;;
                }
            }
        }
	}

	void AddCareAboutCell( CRPair oCellCoordinate )
	{
		if ( m_pBoardSpotInfoDictionary.ContainsKey( oCellCoordinate ) == true )
			return;

		BoardSpot pBoardSpot = Puzzle.get.GetBoardSpot( oCellCoordinate );
		if ( pBoardSpot == null )
			return;

		if (pBoardSpot.canBeReveal == false)
			return;

		pBoardSpot.TempSetBoardReveal(this);

		BoardSpotInfo pBoardSpotInfo = new BoardSpotInfo();
		pBoardSpotInfo.m_pBoardSpot = pBoardSpot;
		// A cell already free at setup starts out cleared.
		pBoardSpotInfo.m_bCleared = IsClearedForReveal( pBoardSpot );
		m_pBoardSpotInfoDictionary.Add( oCellCoordinate, pBoardSpotInfo );
	}

	bool IsClearedForReveal( BoardSpot pBoardSpot )
	{
		if ( pBoardSpot.hasBlocker == true || pBoardSpot.hasJelly == true )
			return false;

		return true;
	}

	public void BoardSpotUpdated( BoardSpot pBoardSpot )
	{
		BoardSpotInfo pBoardSpotInfo = null; 
		m_pBoardSpotInfoDictionary.TryGetValue( pBoardSpot.coordinates, out pBoardSpotInfo );
		// Untracked cells and cells already cleared are ignored, so clearing is one-way.
		if ( pBoardSpotInfo == null || pBoardSpotInfo.m_bCleared == true )
			return;

		pBoardSpotInfo.m_bCleared = IsClearedForReveal( pBoardSpot );
		// The whole set is rechecked only when a cell turns cleared.
		if ( pBoardSpotInfo.m_bCleared == true )
			UpdateRevealStatus();
	}

	public bool HasPendingReveal( BoardSpot pBoardSpot )
	{
		BoardSpotInfo pBoardSpotInfo = null; 
		m_pBoardSpotInfoDictionary.TryGetValue( pBoardSpot.coordinates, out pBoardSpotInfo );
		if ( pBoardSpotInfo == null )
			return false;

		// Returns true only for a tracked cell that is still covered; untracked cells return
		// false.
		return ( pBoardSpotInfo.m_bCleared == false );
	}

	void UpdateRevealStatus()
	{
		// Don't bother going through our list if we've already been flagged
		if(m_bRevealed)	return;
		// m_bRevealed is set before the coroutine starts, so a later call cannot start a second
		// reveal.
		bool bClearedForAll = true;
		foreach ( System.Collections.Generic.KeyValuePair<CRPair, BoardSpotInfo> kvp in m_pBoardSpotInfoDictionary )
		{
			if ( kvp.Value.m_bCleared == false )
				bClearedForAll = false;
		}

		// Perform our reveal if all the cells are clear
		if ( bClearedForAll == true )
		{
			m_bRevealed = true;
			StartCoroutine( crRevealAndCollect() );
		}
	}

	IEnumerator crRotateUpright( float fDelay, float fRotateTime )
	{
		// A zero or negative duration returns before the delay and leaves the rotation unchanged.
		if ( fRotateTime <= 0.0f )
			yield break;

		yield return new WaitForSeconds( fDelay );

		float fTotalTime = 0.0f;
		Quaternion qBeginningOrient = m_DisplayQuad.transform.localRotation;
		Quaternion qUpright = Quaternion.AngleAxis( 0.0f, new Vector3(0.0f, 0.0f, 1.0f ) ) ;

		while ( fTotalTime < fRotateTime )
		{
			fTotalTime += Time.deltaTime;
			// The ratio can pass 1 on the last frame; the assignment after the loop snaps the quad
			// to exactly upright.
			float fDelta = AIUtils.EaseInOut( fTotalTime / fRotateTime );
			m_DisplayQuad.transform.localRotation = Quaternion.Slerp( qBeginningOrient, qUpright, fDelta );
			yield return null;
		}
		m_DisplayQuad.transform.localRotation = qUpright;
	}

	IEnumerator crRevealAndCollect()
	{
		// Cascades stay held from before the wait for other reveals until just before the flight
		// to the HUD starts.
		Puzzle.get.HoldCascade( true );

		while (m_bRevealInProgress == true)
		{
			yield return null;
		}

		m_bRevealInProgress = true;

		ZEventSystem.Raise( new RevealEvent( this ) );

		if ( m_RevealEffect != null )
		{
			m_RevealEffect.SetActive( true );
		}

		if ( m_animation != null )
		{
			AnimationClip oRevealAnimationClip = m_animation.GetClip( "reveal_scale" );
			m_animation.Play( oRevealAnimationClip.name );

			if ( m_bHorizontal )
				StartCoroutine( crRotateUpright( oRevealAnimationClip.length * 0.1f, oRevealAnimationClip.length * 0.75f ) );

			yield return new WaitForSeconds( oRevealAnimationClip.length );
		}

		if ( m_Covering != null )
		{
			ZDestroy.Destroy(m_Covering, 0.0f, true);
		}

		if ( m_animator != null )
		{
			m_animator.SetTrigger("Reveal");
		}

		yield return new WaitForSeconds( 0.25f );

		zAudioController.Play( "RevealItemCollected", 1.0f, 0.0f, 0.0f );

		yield return new WaitForSeconds( 0.1f );

		if ( m_RevealEffect != null )
		{
			m_RevealEffect.SetActive( false );
		}

		// The listener is registered before AnimateToTargetEvent is raised below, so it is in
		// place when the completion event arrives.
		m_EventBank.Add( 
			  ZEventBank.Listener<AnimateToTargetCompleteEvent>( OnAnimateToTargetCompleteEvent )
			);

		Puzzle.get.HoldCascade( false );

		ZEventSystem.Raise( new AnimateToTargetEvent( gameObject, gameObject.transform, UIGameHUD.get.m_ObjectiveTarget, UIGlobal.instance.m_PrimaryUIPanel.transform, AnimateToTargetEvent.eAnimType.PuzzleToHUDAB_objectivespin, true ) );
		// Cleared as soon as the flight is requested, so another item can begin its reveal while
		// this one is still moving.
		m_bRevealInProgress = false;
	}

	void OnAnimateToTargetCompleteEvent( AnimateToTargetCompleteEvent e )
	{
		// Every item's flight completion goes to every listener; only the event carrying this
		// object is acted on.
		if (e.prop == gameObject)
		{
			ZEventSystem.Raise( new CollectEvent( this ) );

			// Destroying the object disables it, and OnDisable then removes this listener.
			ZDestroy.Destroy(gameObject, 0.0f, true);
		}
	}
}
