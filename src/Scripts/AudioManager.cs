/*
 * Plays looping music from Resources on this object's AudioSource and ducks its volume with
 * LeanTween; Awake must run first so that Source is set. Asking for a track that is already
 * playing, or for a list that holds the playing track, leaves it running.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	AudioSource Source;

	void Awake() {
		Source = GetComponent<AudioSource>();
	}

	public void PlayTrack(string _name) {
		if (Source.clip != null && Source.clip.name == _name && Source.isPlaying)
			return;
		LeanTween.cancel(gameObject);
		Source.clip = Resources.Load<AudioClip>(_name);
		Source.loop = true;
		Source.volume = Reg.VolumeMusic;
		Source.Play();
	}

	public void PlayMusicArray(string[] _tracks) { //одна из мелодий экрана
		foreach (string t in _tracks)
			if (Source.clip != null && Source.clip.name == t && Source.isPlaying)
				return;
		PlayTrack(_tracks[Reg.Rand(_tracks.Length)]);
	}

	public void VolumeDown(float _seconds) { //приглушить музыку на время
		LeanTween.cancel(gameObject);
		// The volume drops to 30% over 0.5 s and comes back over 0.5 s after _seconds; the cancel
		// above drops any earlier duck first.
		LeanTween.value(gameObject, Source.volume, Reg.VolumeMusic * 0.3f, 0.5f).setOnUpdate(SetVolume);
		LeanTween.value(gameObject, Reg.VolumeMusic * 0.3f, Reg.VolumeMusic, 0.5f).setDelay(_seconds).setOnUpdate(SetVolume);
	}

	void SetVolume(float _volume) {
		Source.volume = _volume;
	}
}
