using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A pool of copies of one prefab: Spawn hands out a free copy, Destroy takes it back.
/// onCreate is called on each copy when the pool makes it.
/// </summary>
public class GameObjectPool {

	public GameObjectPool(GameObject prefab, int count, Action<GameObject> onCreate, bool createActive = false) {
		throw new NotImplementedException();
	}

	public GameObject Spawn(Vector3 pos, Quaternion rot) {
		throw new NotImplementedException();
	}

	public void Destroy(GameObject obj) {
		throw new NotImplementedException();
	}

	public void DestroyAll() {
		throw new NotImplementedException();
	}
}
