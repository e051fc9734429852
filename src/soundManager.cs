using UnityEngine;
using System.Collections;

/// <summary>
/// Music and sound effects. One instance, created on first use and kept across scene loads, so the
/// soundtrack plays on from one level to the next. Muted, nothing is played.
/// </summary>
public class soundManager : MonoBehaviour {

	//###################################################################
	// CLASS MEMBERS
	//###################################################################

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

	private bool _mute;
	public AudioSource _audioSorce;							// music source

	public bool mute {
		get { return _mute; }
		set {
			_mute = value;
			_audioSorce.mute = value;
		}
	}

	//###################################################################
	// CLASS METHODS
	//###################################################################

	void Awake() {
		_audioSorce = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Plays clip once on a source of the audio pool and gives the source back when it ends.
	/// </summary>
	public IEnumerator playSound(AudioClip clip) {
		if (mute)
			yield break;
		GameObject o = playSound(clip, false);
		yield return new WaitForSeconds(clip.length);
		yield return 0;
		gameState.Instance.audioPool.Unspawn(o);
	}

	/// <summary>
	/// Plays clip on a source of the audio pool and returns it; gameState.audioPool takes it back.
	/// </summary>
	public GameObject playSound(AudioClip clip, bool loop) {
		return gameState.Instance.audioPool.Spawn(clip, loop, mute);
	}

	public void playMusic(MUSICROOM room) {
		_audioSorce.clip = res.music[room.ToString()];
		_audioSorce.loop = true;
		_audioSorce.volume = 1f;
		_audioSorce.Play();
	}

	/// <summary>
	/// Starts clip as the music and brings its volume from one value to the other over time.
	/// </summary>
	public IEnumerator switchFadeMusic(float from, float to, AudioClip clip, float time) {
		_audioSorce.clip = clip;
		_audioSorce.volume = from;
		_audioSorce.Play();
		for (float t = 0; t < time; t += Time.deltaTime) {
			_audioSorce.volume = Mathf.Lerp(from, to, t / time);
			yield return 0;
		}
		_audioSorce.volume = to;
	}
}
