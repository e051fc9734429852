using UnityEngine;
using System.Collections;

/// <summary>
/// Fights between the hero and a monster: a tap on a monster is one exchange of blows, and each
/// exchange is a move of the dungeon.
/// </summary>
public class battleManager : MonoBehaviour {
	public static battleManager use;

	public bool isAttack = false;							// an exchange is under way

	void Awake() {
		use = this;
	}

	/// <summary>
	/// The hero strikes m with the attack (twice it on a critical hit, critChance in 100, and twice
	/// again after a power rune); a monster that lives strikes back unless the hero has the
	/// initiative (initiativeChance in 100, or a first strike rune). The runes last one strike. A
	/// monster that dies ends the fight itself (DestroySelf clears isAttack).
	/// </summary>
	public IEnumerator attackPerform(monster m) {
		isAttack = true;
		Vector3 pos = m.transform.position;
		int damage = dungeonManager.use.swordAmount;
		if (Random.Range(0, 100) < dungeonManager.use.critChance) {
			damage *= 2;
			StartCoroutine(guiController.use.showTextSplash(new Vector3(pos.x, pos.y + 20, pos.z), "Critical!"));
		}
		if (runes.use.usingPowerBoost)
			damage *= 2;
		bool firstStrike = runes.use.usingFirstStrike;
		runes.use.usingPowerBoost = runes.use.usingFirstStrike = false;
		m.attemps++;

		StartCoroutine(gameState.Instance.hScript.PlayAnim(hero.ANIMTYPE._Attack));
		StartCoroutine(dungeonManager.use.performFx(new Vector3(pos.x, pos.y - 15, -8), "spell&attack_anims", "melee_attack1_fx", 0.1f));
		StartCoroutine(guiController.use.showDamage(new Vector3(pos.x, pos.y - 40, pos.z), damage));
		m.hp -= damage;

		yield return new WaitForSeconds(0.3f);

		if (!m.isPerished && !firstStrike && Random.Range(0, 100) >= dungeonManager.use.initiativeChance) {
			yield return m.StartCoroutine(m.Attack());
			m.isAttacking = false;
		}
		Messenger.Broadcast("makeMove_en");
		if (!m.isPerished)
			isAttack = false;
	}

	/// <summary>
	/// What the hero takes of a monster's blow: the monster's attack, already less the hero's armor
	/// (monster.calcAtt).
	/// </summary>
	public int calculateDamageToHero(int damage) {
		return damage;
	}
}
