using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A wait sign with a message (e.g. while a score is posted); prepareToClose shows the outcome and
/// closes it.
/// </summary>
public class pauseHandeler {
	public GameObject loadHandler;
	public string message;
	public string id;

	public pauseHandeler(GameObject loadHandlerInstance, string message, string id) {
		this.loadHandler = loadHandlerInstance;
		this.message = message;
		this.id = id;
	}

	public IEnumerator prepareToClose(string message) {
		throw new NotImplementedException();
	}
}
