using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
	AudioSource source;
	
	public void Play(AudioClip clip)
	{
		Play(clip, 1f);
	}
	
	/// <summary>
	/// Plays only while the sound setting is on.
	/// </summary>
	public void Play(AudioClip clip, float volume)
	{
		if(Vars.snd != 1) return;
		if(source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.PlayOneShot(clip, volume);
	}
}
