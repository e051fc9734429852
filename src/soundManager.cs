using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Music and sound effects. One instance, created on first use and kept across scene loads, so the
/// soundtrack plays on from one level to the next.
/// </summary>
public class soundManager : MonoBehaviour {

	public enum MUSICROOM {
		menu
	}

	private static soundManager instance;

	public static soundManager Instance {
		get {
			if (instance == null) {
				GameObject o = new GameObject("soundManager");
				instance = o.AddComponent<soundManager>();
				DontDestroyOnLoad(o);
			}
			return instance;
		}
	}

	public bool mute = false;
	public AudioSource _audioSorce;							// music source

	public IEnumerator playSound(AudioClip clip) {
		throw new NotImplementedException();
	}

	/// <summary>
	/// Plays clip on an object of its own and returns it; gameState.audioPool takes it back.
	/// </summary>
	public GameObject playSound(AudioClip clip, bool loop) {
		throw new NotImplementedException();
	}

	public void playMusic(MUSICROOM room) {
		throw new NotImplementedException();
	}

	public IEnumerator switchFadeMusic(float from, float to, AudioClip clip, float time) {
		throw new NotImplementedException();
	}
}
