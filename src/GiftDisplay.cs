/*
 * Base for gift visuals, with a flag marking an unfinished collect presentation.
 */
using UnityEngine;

public class GiftDisplay : MonoBehaviour 
{

	public bool m_bWaitingForCollectPresentationDone{ get; protected set; }

	
	virtual public void DoCollectPresentation()
	{
		
	}
	

}
