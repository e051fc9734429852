using UnityEngine;
using System;

/// <summary>
/// The objects that play single sounds (soundManager.playSound with loop); Unspawn stops one and
/// takes it back.
/// </summary>
public class soundPool {

	public void Unspawn(GameObject obj) {
		throw new NotImplementedException();
	}
}
