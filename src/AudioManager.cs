using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
	/// <summary>
	/// Plays the clip at Resources/Sfx/name on this object's AudioSource, added on first use.
	/// </summary>
	public void PlaySfx(string name)
	{
		AudioSource source = this.GetComponent<AudioSource>();
		if (source == null) {
			source = this.gameObject.AddComponent<AudioSource>();
		}

		source.clip = Resources.Load<AudioClip>("Sfx/" + name);
		source.Play();
	}
}
