// Stand-in for the 2D Toolkit animated sprite: blank art; a clip has no frames and finishes on the next frame.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A sprite that plays clips from an animation library. Clips have no frames: a clip played now
/// finishes on the next frame, and then animationCompleteDelegate (if set) is called. The
/// finish runs as a coroutine on this sprite, so it does not happen while the object is inactive.
/// </summary>
public class tk2dAnimatedSprite : tk2dSprite {
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	/// <summary>The animation library (made blank on first Play if none is set).</summary>
	public tk2dSpriteAnimation anim;
	/// <summary>The clip Play() plays; Play(name) sets it.</summary>
	public int clipId = 0;
	/// <summary>When set, Start plays the clip.</summary>
	public bool playAutomatically = false;

	/// <summary>Called when a clip finishes (not when it is stopped).</summary>
	[NonSerialized] public AnimationCompleteDelegate animationCompleteDelegate;

	private bool playing = false;
	private int playCount = 0;

	void Start() {
		if (playAutomatically) Play();
	}

	/// <summary>Plays clip clipId.</summary>
	public void Play() {
		playClip(clipId);
	}

	/// <summary>Plays the named clip.</summary>
	public void Play(string name) {
		if (anim == null) anim = new tk2dSpriteAnimation();
		playClip(anim.GetClipIdByName(name));
	}

	private void playClip(int id) {
		clipId = id;
		playing = true;
		playCount++;
		StartCoroutine(finishClip(playCount));
	}

	private IEnumerator finishClip(int play) {
		yield return null;
		// A later Play or a Stop replaces this one.
		if (play != playCount || !playing) yield break;
		playing = false;
		if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
	}
}
