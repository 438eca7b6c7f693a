/*
 * Drives audio tests from Update, firing each enabled inspector toggle in a burst every
 * nFramesPerPlay+1 frames. One test recycles plain AudioSources through a queue; the others play
 * through zAudioController, play then fade-stop, or keep one loop alive.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


[Serializable]
public class Unity5AudioTester : MonoBehaviour
{
	public bool bTestSimpleUnity5Audio;
	public bool bTestZAudioController;
	public bool bTestZAudioControllerPlayAndStop;
	public bool bTestZAudioControllerLoop;

	public AudioClip clip;

	private Queue< AudioSource > m_pooledSources = new Queue< AudioSource >();

	private int m_nCount;

	[Range( 0, 1 )]
	public float fZAudioControllerTestFadeOutTime = 0.2f;

	public string clipName = "PuzzlePieceSelect";
	public string loopClipName = "KitchenAmbience";

	[Range(0,300)]
	public int nFramesPerPlay = 3;

	zAudioController.zAudioItem m_loopedAudioObject;

	void Update()
	{
		// With nFramesPerPlay 3, the counter reaches 4 on the fourth frame, so bursts fire every
		// fourth frame.
		if ( ++m_nCount > nFramesPerPlay )
		{
			m_nCount = 0;

			if ( bTestSimpleUnity5Audio )
			{
				// Only the oldest source is reused, and only once it has finished; otherwise a new
				// source is created and the pool grows.
				AudioSource audioSource = ( (m_pooledSources.Count > 0) && m_pooledSources.Peek().isPlaying == false ) ? m_pooledSources.Dequeue() : null;

				if ( audioSource == null )
				{
					GameObject go = new GameObject();
					audioSource = go.AddComponent<AudioSource>();
					audioSource.clip = clip;
					audioSource.volume = 0.2f;
				}

				m_pooledSources.Enqueue( audioSource );

				audioSource.Play();
			}


			if ( bTestZAudioController )
			{
				zAudioController.Play( clipName, 1f, 0f, 0f );
			}

			if ( bTestZAudioControllerPlayAndStop )
			{
				zAudioController.Play( clipName, 1f, 0f, 0f );
				zAudioController.Stop( clipName, fZAudioControllerTestFadeOutTime );
			}

			if ( bTestZAudioControllerLoop )
			{
				if ( m_loopedAudioObject == null )
				{
					m_loopedAudioObject = zAudioController.Play( loopClipName, 1f, 0f, 0f );
				}
			}
			else
			{ 
				if ( m_loopedAudioObject != null )
				{
					// Turning the toggle off stops the loop at once and clears it, so turning it
					// back on starts a new loop.
					m_loopedAudioObject.Stop( 0f, false );
					m_loopedAudioObject = null;
				}
			}
		}
	}
}
