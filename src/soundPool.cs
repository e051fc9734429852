using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The objects that play single sounds (soundManager.playSound): Spawn plays a clip on a free one,
/// Unspawn stops it and takes it back. They are kept across scene loads.
/// </summary>
public class soundPool {

	List<AudioSource> free = new List<AudioSource>();

	public GameObject Spawn(AudioClip clip, bool loop, bool mute) {
		AudioSource source;
		if (free.Count > 0) {
			source = free[0];
			free.RemoveAt(0);
		} else {
			GameObject o = new GameObject("sound");
			Object.DontDestroyOnLoad(o);
			source = o.AddComponent<AudioSource>();
		}
		source.clip = clip;
		source.loop = loop;
		source.mute = mute;
		source.Play();
		return source.gameObject;
	}

	public void Unspawn(GameObject obj) {
		AudioSource source = obj.GetComponent<AudioSource>();
		source.Stop();
		free.Add(source);
	}
}
