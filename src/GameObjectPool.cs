using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A pool of copies of one prefab: Spawn hands out a free copy, Destroy takes it back.
/// onCreate is called on each copy when the pool makes it; the pool makes more when all are out.
/// </summary>
public class GameObjectPool {

	GameObject prefab;
	Action<GameObject> onCreate;
	List<GameObject> free = new List<GameObject>();
	List<GameObject> spawned = new List<GameObject>();

	public GameObjectPool(GameObject prefab, int count, Action<GameObject> onCreate) : this(prefab, count, onCreate, false) {
	}

	/// <summary>
	/// active: the copies stay active while they wait in the pool.
	/// </summary>
	public GameObjectPool(GameObject prefab, int count, Action<GameObject> onCreate, bool active) {
		this.prefab = prefab;
		this.onCreate = onCreate;
		for (int i = 0; i < count; i++)
			free.Add(create(active));
	}

	GameObject create(bool active) {
		GameObject o = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		if (onCreate != null)
			onCreate(o);
		o.SetActive(active);
		return o;
	}

	public GameObject Spawn(Vector3 pos, Quaternion rot) {
		GameObject obj = free.Count > 0 ? free[0] : create(false);
		free.Remove(obj);
		spawned.Add(obj);
		obj.transform.position = pos;
		obj.transform.rotation = rot;
		obj.SetActive(true);
		return obj;
	}

	public void Destroy(GameObject obj) {
		if (!spawned.Remove(obj))
			return;
		obj.SetActive(false);
		free.Add(obj);
	}

	public void DestroyAll() {
		foreach (GameObject obj in spawned.ToArray())
			Destroy(obj);
	}
}
