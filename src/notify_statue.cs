/*
 * Shows the statue reward popup. Start displays the statue's coins, hearts and attack, adds them
 * to the dungeon totals and slides the panel in. While the popup is open, active monsters are
 * moved to z 6; closeMenu puts them back at z -8, slides the panel out, unpauses the game,
 * broadcasts vanishStatue and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class notify_statue : base_messenger 
{
	[SerializeField]
	tk2dTextMesh goldText;
	[SerializeField]
	tk2dTextMesh heartText;
	[SerializeField]
	tk2dTextMesh swordText;

	public override IEnumerator Start()
	{
		foreach(monster m in dungeonManager.use.activeMobs.Values)
		{
			m.mStats.position = new Vector3(m.mStats.position.x, m.mStats.position.y ,6);
		}

		goldText.text = gameState.Instance.heroStatue.coins.ToString();
		goldText.Commit();
		
		heartText.text = gameState.Instance.heroStatue.hp.ToString();
		heartText.Commit();
		
		swordText.text = gameState.Instance.heroStatue.at.ToString();
		swordText.Commit();

		// The bonuses are added in Start, which runs once per popup instance, so each popup grants
		// them a single time.
		dungeonManager.use.heartAmount += gameState.Instance.heroStatue.hp;
		dungeonManager.use.baseAt += gameState.Instance.heroStatue.at;
		dungeonManager.use.goldAmount += gameState.Instance.heroStatue.coins;

		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y + 600, transform.position.y + 100, 0.05f, tween.SIDE.VERT));
		yield return 0;
	}

	public override IEnumerator closeMenu()
	{
		foreach(monster m in dungeonManager.use.activeMobs.Values)
		{
			m.mStats.position = new Vector3(m.mStats.position.x, m.mStats.position.y ,-8);
		}

		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y + 100, transform.position.y + 600, 0.05f, tween.SIDE.VERT));
		
		Messenger.Broadcast<bool>("gamePaused", false);
		Messenger.CoBroadcast("vanishStatue");
		Destroy(gameObject);
	}
}
