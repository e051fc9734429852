using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The hero in the dungeon: animations, hit sounds and the ids of its skills.
/// </summary>
public class hero : MonoBehaviour {

	public enum ANIMTYPE {
		_Idle,
		_Attack,
		_Hurt,
		_Parish
	}

	public Transform selfTransform;
	public bool perished = false;
	public string[] hitSoundIDS;								// res.music keys
	public string skill1ID;										// playerHero.skills keys
	public string skill3ID;

	void Awake() {
		selfTransform = transform;
		gameState.Instance.hScript = this;
	}

	/// <summary>
	/// Comes into the dungeon with the run's hearts and attack, and from then on watches the hearts.
	/// </summary>
	void Start() {
		dungeonManager.use.heroEvent += heartsChanged;
		dungeonManager.use.heartAmount = gameState.Instance.hp;
		dungeonManager.use.baseAt = gameState.Instance.str;
	}

	/// <summary>
	/// With no hearts left the hero perishes and the run ends, once.
	/// </summary>
	void heartsChanged() {
		if (perished || dungeonManager.use.heartAmount > 0)
			return;
		perished = true;
		dungeonManager.use.GameOver();
	}

	/// <summary>
	/// Plays the animation to its end, then the hero stands idle again.
	/// </summary>
	public IEnumerator PlayAnim(ANIMTYPE type) {
		animation.Play(type.ToString());
		animation.PlayQueued(ANIMTYPE._Idle.ToString());
		yield return new WaitForSeconds(animation[type.ToString()].length);
	}

	/// <summary>
	/// Tints the hero for a moment.
	/// </summary>
	public IEnumerator blink(Color color, float time) {
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		sprite.color = color;
		yield return new WaitForSeconds(time);
		sprite.color = new Color(1, 1, 1, 1);
	}

	/// <summary>
	/// The first strike rune: the hero glows until the next strike, which battleManager makes
	/// first and then clears runes.usingFirstStrike.
	/// </summary>
	public IEnumerator firstStrikeBoost() {
		return glowWhile(() => runes.use.usingFirstStrike, new Color(0.6f, 0.8f, 1f, 1f));
	}

	/// <summary>
	/// The power rune: the hero glows until the next strike, which battleManager makes stronger
	/// and then clears runes.usingPowerBoost.
	/// </summary>
	public IEnumerator powerBoost() {
		return glowWhile(() => runes.use.usingPowerBoost, new Color(1f, 0.6f, 0.4f, 1f));
	}

	IEnumerator glowWhile(Func<bool> on, Color color) {
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		while (on()) {
			sprite.color = color;
			yield return 0;
		}
		sprite.color = new Color(1, 1, 1, 1);
	}
}
