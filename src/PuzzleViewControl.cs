/*
 * Each frame, this hides its object by scaling it to zero when a point offset from its parent
 * leaves the puzzle view, and restores the saved scale when the point comes back.
 */
using UnityEngine;

//-------------------------------------------------------------------------------------
public class PuzzleViewControl : MonoBehaviour
{
	public Vector2	m_LocalOffset = Vector2.zero;
	
	/// <summary>
	/// Holds the scale saved at the moment of hiding, and restores it on return.
	/// </summary>
	private Vector3	m_vScale;
	
	//---------------------------------------------------------------------------------

	void Start()
	{
		isInView = true;
	}

	//---------------------------------------------------------------------------------

	public bool isInView
	{
		get; private set;
	}
	
	//---------------------------------------------------------------------------------

	void Update()
	{
		if(Puzzle.get != null)
		{
			PuzzleView	puzzleView = Puzzle.get.puzzleView;
			
			if(puzzleView != null)
			{
				// Offset is relative to our parent object
				Vector2	position = transform.parent.TransformPoint(m_LocalOffset);

				bool	latestIsInView = puzzleView.isInView(position);
				
				// Acting only on a change stops a second hide from saving the zero scale over the
				// real one.
				if(latestIsInView != isInView)
				{
					isInView = latestIsInView;
					
					if(!isInView)
					{
						m_vScale = transform.localScale;
						transform.localScale = Vector3.zero;
					}
					else
					{
						transform.localScale = m_vScale;
					}
				}
			}
		}
	}
}
