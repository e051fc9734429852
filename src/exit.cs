using UnityEngine;
using System.Collections;

public class exit : baseObject {
	[SerializeField] Transform doorPiece1;
	[SerializeField] Transform doorPiece2;
	
	bool doorClosed = true;
	// Use this for initialization
	public void Start () {
		Messenger.CoAddListener("openDoor", OpenDoor);
	}
	
	public IEnumerator OpenDoor() {
		doorClosed = false;
		tk2dBaseSprite spr1 = doorPiece1.GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite spr2 = doorPiece2.GetComponent<tk2dBaseSprite>();
		yield return StartCoroutine(dungeonManager.use.key.MoveToExit(gameObject.transform.localPosition));
		Destroy(dungeonManager.use.key.keyObj);
		// make actual splash
		yield return StartCoroutine(_splash());
		
		StartCoroutine(soundManager.Instance.playSound(res.music["Vorota_open"]));
		// make the door fade away
		StartCoroutine(tween.use.alpha(spr1, 0f, 0.45f));
		StartCoroutine(tween.use.alpha(spr2, 0f, 0.45f));
		StartCoroutine(tween.use.SlideOffSet(doorPiece1, -64f, 0.35f, tween.SIDE.HOR));
		StartCoroutine(tween.use.SlideOffSet(doorPiece2, 64f, 0.35f, tween.SIDE.HOR));
		#if !UNITY_WEBPLAYER && !UNITY_EDITOR
		Handheld.Vibrate();
		#endif
		yield return 0;
	}
	public IEnumerator _splash() {
		StartCoroutine(blink(new Color(0.7f,0.7f,0.7f,1f),0.25f));
		yield return new WaitForSeconds(0.26f);
		StartCoroutine( blink(new Color(0.0f,0.0f,0.0f,1f), 0.1f));
	}
	IEnumerator blink(Color col, float t) {
		tk2dBaseSprite spr1 = doorPiece1.GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite spr2 = doorPiece2.GetComponent<tk2dBaseSprite>();
		StartCoroutine(tween.use.colorChange(spr1, col, t));
		StartCoroutine(tween.use.colorChange(spr2, col, t));
		yield return new WaitForSeconds(t);
	}
	
	public IEnumerator CloseDoor() {
		tk2dBaseSprite spr1 = doorPiece1.GetComponent<tk2dBaseSprite>();
		tk2dBaseSprite spr2 = doorPiece2.GetComponent<tk2dBaseSprite>();
		spr1.color = new Color(0f, 0f, 0f, 0f);
		spr2.color = new Color(0f, 0f, 0f, 0f);
		yield return new WaitForSeconds(1f);
		// make the door appear
		StartCoroutine(tween.use.alpha(spr1, 1f, 0.45f));
		StartCoroutine(tween.use.alpha(spr2, 1f, 0.45f));
		StartCoroutine(tween.use.SlideOffSet(doorPiece1, new Vector3(-100f, 0f, -2f), 69f, 0.45f, tween.SIDE.HOR));
		StartCoroutine(tween.use.SlideOffSet(doorPiece2, new Vector3(100f, 0f, -2f), -68f, 0.45f, tween.SIDE.HOR));
		yield return new WaitForSeconds(0.4f);
		StartCoroutine(soundManager.Instance.playSound(res.music["closeDoor"]));
		yield return StartCoroutine(_splash());
		#if !UNITY_WEBPLAYER && !UNITY_EDITOR
		Handheld.Vibrate();
		#endif
		yield return 0;
	}
	
	public override IEnumerator clicked () {
		if (!doorClosed) {
			Messenger.CoBroadcast("menu_dungeonPassed");
		} else if (!GameObject.Find("keyNoteMenu")) {
			GameObject keyInfoMenuPrefab = Resources.Load("noteMenus/menu_keyInfo") as GameObject;
		    Instantiate(keyInfoMenuPrefab, new Vector3(320, 480, -5), Quaternion.identity);     
		}
		yield return 0;
	}
}
