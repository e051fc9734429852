/*
 * Base for pop-up menus whose members subclasses can override. On enable it names the panel from
 * _name, pauses the game and listens for "closeMenu". Start moves every active monster to z 6,
 * plays the scroll sound and slides the panel from 600 to 100 units above. Closing puts the
 * monsters back at z -8, slides the panel out, unpauses the game and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class base_messenger : MonoBehaviour {
	[SerializeField]
	protected GameObject menu;
	[SerializeField]
	protected string _name = "anotherMenu";

	// Use this for initialization
	public virtual IEnumerator Start () {
		if(dungeonManager.use != null){
			foreach(monster m in dungeonManager.use.activeMobs.Values)
			{
				m.mStats.position = new Vector3(m.mStats.position.x, m.mStats.position.y, 6);
			}
		}

		gameState.Instance.StartCoroutine(soundManager.Instance.playSound(res.music["scroll"]));

		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+600f, transform.position.y+100f, 0.05f, tween.SIDE.VERT));
		yield return 0;
	}

	public virtual void OnEnable(){
		// The panel takes the inspector-set name each time the object is enabled.
		menu.name = _name;
		Messenger.Broadcast<bool>("gamePaused", true);
		Messenger.CoAddListener("closeMenu", closeMenu);
	}

	void OnDisable(){
		Messenger.CoRemoveListener("closeMenu", closeMenu);
	}

	public virtual IEnumerator closeMenu()
	{
		if(dungeonManager.use != null){

			foreach(monster m in dungeonManager.use.activeMobs.Values)
			{
				m.mStats.position = new Vector3(m.mStats.position.x, m.mStats.position.y, -8);
			}
		}

		// The slide finishes before the unpause and Destroy, so the game stays paused while the
		// panel leaves.
		yield return StartCoroutine(tween.use.Slide(menu.transform, transform.position.y+100f, transform.position.y+600f, 0.05f, tween.SIDE.VERT));
		Messenger.Broadcast<bool>("gamePaused", false);
		Destroy(gameObject);
	}
}
