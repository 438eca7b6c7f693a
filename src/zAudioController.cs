using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound player: sounds play by name, each on its own AudioSource under the player, with a delay,
/// fade in and fade out; a sound is released once its clip has played out or it is stopped. A sound's clip is
/// Resources/Audio/name; a sound the project doesn't ship plays a blank clip, which ends at once.
/// </summary>
public class zAudioController : MonoBehaviour
{
	public class zAudioItem
	{
		public readonly string name;
		public readonly AudioSource source;

		internal zAudioItem(string name, AudioSource source)
		{
			this.name = name;
			this.source = source;
		}

		public bool isPlaying
		{
			get { return source != null && source.isPlaying; }
		}

		/// <summary>
		/// Fades the sound out over fadeOutTime seconds and stops it; its sound object is released unless bKeep.
		/// </summary>
		public void Stop(float fadeOutTime, bool bKeep)
		{
			ms_Playing.Remove(this);
			if (source != null)
				player.StartCoroutine(crStop(fadeOutTime, bKeep));
		}

		IEnumerator crStop(float fadeOutTime, bool bKeep)
		{
			float start = source.volume;
			for (float t = 0; t < fadeOutTime; t += Time.unscaledDeltaTime)
			{
				source.volume = start * (1 - t / fadeOutTime);
				yield return null;
			}
			source.Stop();
			if (!bKeep)
				Destroy(source.gameObject);
		}
	}

	static zAudioController ms_Player;
	static readonly List<zAudioItem> ms_Playing = new List<zAudioItem>();

	static zAudioController player
	{
		get
		{
			if (ms_Player == null)
				ms_Player = new GameObject("zAudioController").AddComponent<zAudioController>();
			return ms_Player;
		}
	}

	void Awake()
	{
		if (ms_Player == null)
			ms_Player = this;
	}

	public static zAudioItem Play(string name, float volume = 1, float delay = 0, float fadeIn = 0)
	{
		var source = new GameObject("Sound " + name).AddComponent<AudioSource>();
		source.transform.parent = player.transform;
		source.clip = Resources.Load<AudioClip>("Audio/" + name) ?? new AudioClip(name, 0f);
		var item = new zAudioItem(name, source);
		ms_Playing.Add(item);
		player.StartCoroutine(crPlay(item, volume, delay, fadeIn));
		return item;
	}

	static IEnumerator crPlay(zAudioItem item, float volume, float delay, float fadeIn)
	{
		AudioSource source = item.source;
		if (delay > 0)
			yield return new WaitForSeconds(delay);
		source.volume = fadeIn > 0 ? 0 : volume;
		source.Play();
		for (float t = 0; t < fadeIn; t += Time.unscaledDeltaTime)
		{
			yield return null;
			source.volume = volume * Mathf.Min(1, (t + Time.unscaledDeltaTime) / fadeIn);
		}
		while (source.isPlaying)
			yield return null;
		// The clip has played out: the sound is released, unless a Stop has taken it already.
		if (ms_Playing.Remove(item))
			Destroy(source.gameObject);
	}

	/// <summary>
	/// Stops every playing sound of that name.
	/// </summary>
	public static void Stop(string name, float fadeOutTime)
	{
		foreach (zAudioItem item in ms_Playing.ToArray())
			if (item.name == name)
				item.Stop(fadeOutTime, false);
	}

	/// <summary>
	/// The sounds playing now, newest last.
	/// </summary>
	public static IList<zAudioItem> playing
	{
		get { return ms_Playing.FindAll(item => item.isPlaying); }
	}
}
