using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager instance;

	AudioSource source;

	void Awake () {
		instance = this;
		source = gameObject.AddComponent<AudioSource> ();
	}

	/// <summary>
	/// A one shot plays over whatever is playing; otherwise the clip replaces the current one.
	/// </summary>
	public void Play(string name, bool loop, bool oneShot){
		AudioClip clip = Resources.Load<AudioClip> (name);
		if (oneShot) {
			source.PlayOneShot (clip);
		} else {
			source.clip = clip;
			source.loop = loop;
			source.Play ();
		}
	}
}
