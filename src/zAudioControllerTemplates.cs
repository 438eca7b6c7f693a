using UnityEngine;

//! zAudioControl audio component. This class is an audio control object. See docs on Component zAudioController for more details.

[System.Serializable]
public class zAudioControllerTemplates : zAudioController
{

	public zAudioControllerTemplates(){
	}
		
	/// <summary>
	/// OnEnable and OnDisable are empty here, so enabling or disabling this template adds no audio
	/// behaviour of its own.
	/// </summary>
	public void OnEnable ()
	{
	}
	
	public void OnDisable(){
	}
}
