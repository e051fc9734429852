using UnityEngine;
using System.Collections;

/// <summary>
/// The small sign that rises from picked-up loot: its sprite and "+ amount" (or "- amount"), for
/// a moment.
/// </summary>
public class lootInformerController : MonoBehaviour {
	[SerializeField]
	tk2dSprite lootSprite;
	[SerializeField]
	tk2dTextMesh amountText;

	/// <summary>
	/// Shows spriteID (from collection, or from the sign's own one when it is null) and the amount
	/// with its sign, then rises, fades and goes away.
	/// </summary>
	public void INI(string spriteID, int amount, tk2dSpriteCollectionData collection, string prefix) {
		if (collection != null)
			lootSprite.SwitchCollectionAndSprite(collection, 0);
		lootSprite.spriteId = lootSprite.GetSpriteIdByName(spriteID);
		amountText.text = prefix + amount;
		amountText.Commit();
		StartCoroutine(show());
	}

	IEnumerator show() {
		StartCoroutine(tween.use.moveByTime(transform, transform.position + new Vector3(0, 50, 0), 1f));
		yield return new WaitForSeconds(0.6f);
		StartCoroutine(tween.use.alpha(lootSprite, 0f, 0.4f));
		yield return StartCoroutine(tween.use.alpha(amountText, 1f, 0f, 0.4f, true));
		Destroy(gameObject);
	}
}
