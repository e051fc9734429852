using UnityEngine;
using System.Collections;

/// <summary>
/// Coroutine helpers that move, scale and colour objects over time. Each one changes its value a
/// little every frame and ends exactly on the target. The callers run them with their own
/// StartCoroutine, so a helper stops with the object that started it.
/// </summary>
public class tween : MonoBehaviour {

	//##########################################################################################
	// CLASS MEMBERS
	//##########################################################################################

	public enum SIDE { HOR, VERT }
	public enum OBJSTATE { None, Destroy }
	public enum FADESTATE { None, Destroy }
	public enum TEXTSHOW_MODE { blink, normal }

	private static tween _use;

	/// <summary>
	/// Created on first use and kept across levels.
	/// </summary>
	public static tween use{
		get{
			if (_use == null){
				GameObject o = new GameObject("tween");
				DontDestroyOnLoad(o);
				_use = o.AddComponent<tween>();
			}
			return _use;
		}
	}

	//##########################################################################################
	// CLASS METHODS
	//##########################################################################################

	/// <summary>
	/// Calls step with the part of the time gone (0 to 1) once a frame; the last call is with 1.
	/// </summary>
	IEnumerator over(float time, System.Action<float> step)
	{
		float t = 0f;
		while (t < time){
			step(t / time);
			yield return 0;
			t += Time.deltaTime;
		}
		step(1f);
	}

	static Vector3 withSide(Vector3 v, float value, SIDE side)
	{
		if (side == SIDE.HOR)
			v.x = value;
		else
			v.y = value;
		return v;
	}

	public IEnumerator Slide(Transform t, float from, float to, float time, SIDE side)
	{
		return over(time, k => t.position = withSide(t.position, Mathf.Lerp(from, to, k), side));
	}

	public IEnumerator Slide(Transform t, float to, float time, SIDE side)
	{
		return Slide(t, side == SIDE.HOR ? t.position.x : t.position.y, to, time, side);
	}

	public IEnumerator SlideOffSet(Transform t, float offset, float time, SIDE side)
	{
		Vector3 start = t.localPosition;
		float from = side == SIDE.HOR ? start.x : start.y;
		return over(time, k => t.localPosition = withSide(t.localPosition, from + offset * k, side));
	}

	public IEnumerator SlideOffSet(Transform t, Vector3 startLocalPos, float offset, float time, SIDE side)
	{
		t.localPosition = startLocalPos;
		return SlideOffSet(t, offset, time, side);
	}

	public IEnumerator ScaleSprite(tk2dBaseSprite s, float scale, float time, OBJSTATE st)
	{
		Vector3 from = s.scale;
		IEnumerator e = over(time, k => s.scale = Vector3.Lerp(from, new Vector3(scale, scale, scale), k));
		while (e.MoveNext()) yield return e.Current;
		if (st == OBJSTATE.Destroy)
			Destroy(s.gameObject);
	}

	public IEnumerator ScaleSprite(tk2dTextMesh t, float scale, float time, OBJSTATE st)
	{
		Vector3 from = t.scale;
		IEnumerator e = over(time, k => { t.scale = Vector3.Lerp(from, new Vector3(scale, scale, scale), k); t.Commit(); });
		while (e.MoveNext()) yield return e.Current;
		if (st == OBJSTATE.Destroy)
			Destroy(t.gameObject);
	}

	public IEnumerator ScaleSprite(tk2dSprite s, float scale, float time)
	{
		return ScaleSprite(s, scale, time, OBJSTATE.None);
	}

	public IEnumerator ScaleObject(GameObject o, float scale, float time, OBJSTATE st)
	{
		Vector3 from = o.transform.localScale;
		IEnumerator e = over(time, k => o.transform.localScale = Vector3.Lerp(from, new Vector3(scale, scale, scale), k));
		while (e.MoveNext()) yield return e.Current;
		if (st == OBJSTATE.Destroy)
			Destroy(o);
	}

	public IEnumerator ScaleSpriteSide(tk2dSlicedSprite s, float width, float time)
	{
		Vector2 from = s.dimensions;
		return over(time, k => s.dimensions = new Vector2(Mathf.Lerp(from.x, width, k), from.y));
	}

	public IEnumerator alpha(tk2dBaseSprite s, float to, float time)
	{
		return alpha(s, s.color.a, to, time);
	}

	public IEnumerator alpha(tk2dBaseSprite s, float from, float to, float time)
	{
		return over(time, k => { Color c = s.color; c.a = Mathf.Lerp(from, to, k); s.color = c; });
	}

	/// <summary>
	/// commit: the text mesh shows each new colour (a text mesh only shows what was committed).
	/// </summary>
	public IEnumerator alpha(tk2dTextMesh t, float from, float to, float time, bool commit)
	{
		return over(time, k => { Color c = t.color; c.a = Mathf.Lerp(from, to, k); t.color = c; if (commit) t.Commit(); });
	}

	public IEnumerator colorChange(tk2dBaseSprite s, Color c, float time)
	{
		Color from = s.color;
		return over(time, k => s.color = Color.Lerp(from, c, k));
	}

	public IEnumerator colorChange(tk2dTextMesh t, Color c, float time)
	{
		Color from = t.color;
		return over(time, k => { t.color = Color.Lerp(from, c, k); t.Commit(); });
	}

	public IEnumerator fade(tk2dBaseSprite s, float to, float time, FADESTATE st)
	{
		yield return StartCoroutine(alpha(s, to, time));
		if (st == FADESTATE.Destroy)
			Destroy(s.gameObject);
	}

	public IEnumerator tk2dScaleText(tk2dTextMesh t, float scale, float time)
	{
		return ScaleSprite(t, scale, time, OBJSTATE.None);
	}

	public IEnumerator moveByTime(Transform t, Vector3 to, float time)
	{
		Vector3 from = t.position;
		return over(time, k => t.position = Vector3.Lerp(from, to, k));
	}

	/// <summary>
	/// Moves at speed units a second and turns the object a full circle on the way.
	/// </summary>
	public IEnumerator moveAndrot(Transform t, Vector3 to, float speed)
	{
		Vector3 from = t.position;
		float time = Vector3.Distance(from, to) / speed;
		IEnumerator e = over(time, k => { t.position = Vector3.Lerp(from, to, k); t.eulerAngles = new Vector3(0, 0, 360f * k); });
		while (e.MoveNext()) yield return e.Current;
	}

	/// <summary>
	/// A text at the middle of the screen under the main camera.
	/// </summary>
	tk2dTextMesh makeText(string text, string objName, Vector3 pos, Color c)
	{
		GameObject o = new GameObject(objName);
		o.transform.position = pos;
		tk2dTextMesh t = o.AddComponent<tk2dTextMesh>();
		t.text = text;
		t.color = c;
		t.Commit();
		return t;
	}

	static Vector3 screenMiddle()
	{
		Vector3 cam = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
		return new Vector3(cam.x + 320, cam.y + 480, 0);
	}

	/// <summary>
	/// The big title of a level: shows in c1, turns to c2, then fades out and goes away.
	/// </summary>
	public IEnumerator showLogoText(string text, Color c1, Color c2)
	{
		tk2dTextMesh t = makeText(text, "logoText", screenMiddle(), c1);
		yield return StartCoroutine(colorChange(t, c2, 0.5f));
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(alpha(t, c2.a, 0f, 0.5f, true));
		Destroy(t.gameObject);
	}

	/// <summary>
	/// A text at pos that blinks for time seconds, then goes away.
	/// </summary>
	public IEnumerator ShowTextBlinked(string text, Vector3 pos, float time)
	{
		tk2dTextMesh t = makeText(text, "blinkedText", pos, Color.white);
		yield return StartCoroutine(blink(t, time));
		Destroy(t.gameObject);
	}

	IEnumerator blink(tk2dTextMesh t, float time)
	{
		float end = Time.time + time;
		while (t != null && (time < 0 || Time.time < end)){
			yield return StartCoroutine(alpha(t, 1f, 0.3f, 0.25f, true));
			yield return StartCoroutine(alpha(t, 0.3f, 1f, 0.25f, true));
		}
	}

	/// <summary>
	/// A text named objName at pos that stays (blinking in blink mode) until
	/// "destroy_castInformer" is broadcast with its name.
	/// </summary>
	public void showText(string text, string objName, Vector3 pos, TEXTSHOW_MODE mode)
	{
		tk2dTextMesh t = makeText(text, objName, pos, Color.white);
		if (mode == TEXTSHOW_MODE.blink)
			t.StartCoroutine(blink(t, -1f));
		if (!Messenger.eventTable.ContainsKey("destroy_castInformer"))
			Messenger.AddListener<string>("destroy_castInformer", destroyText);
	}

	void destroyText(string objName)
	{
		GameObject o = GameObject.Find(objName);
		if (o != null)
			Destroy(o);
	}
}
