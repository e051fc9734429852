using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Named events. Plain listeners (Callback) are called by Broadcast; coroutine listeners
/// (CoCallback) are called by CoBroadcast, and the IEnumerator each one returns is started on the
/// listener's own MonoBehaviour, or on gameState when the listener belongs to no MonoBehaviour.
/// Both kinds share eventTable, one entry per event name. Listeners run in the order they were
/// added; a listener whose object has been destroyed is dropped from the table and not called.
/// </summary>
public static class Messenger {
	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	//###################################################################
	// PLAIN LISTENERS
	//###################################################################

	public static void AddListener(string eventType, Callback handler) {
		add(eventType, handler);
	}

	public static void AddListener<T>(string eventType, Callback<T> handler) {
		add(eventType, handler);
	}

	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) {
		add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler) {
		remove(eventType, handler);
	}

	public static void Broadcast(string eventType) {
		foreach (Delegate d in listeners(eventType)) {
			if (isDestroyed(d)) continue;
			((Callback)d)();
		}
	}

	public static void Broadcast<T>(string eventType, T arg1) {
		foreach (Delegate d in listeners(eventType)) {
			if (isDestroyed(d)) continue;
			((Callback<T>)d)(arg1);
		}
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2) {
		foreach (Delegate d in listeners(eventType)) {
			if (isDestroyed(d)) continue;
			((Callback<T, U>)d)(arg1, arg2);
		}
	}

	//###################################################################
	// COROUTINE LISTENERS
	//###################################################################

	public static void CoAddListener(string eventType, CoCallback handler) {
		add(eventType, handler);
	}

	public static void CoAddListener<T>(string eventType, CoCallback<T> handler) {
		add(eventType, handler);
	}

	public static void CoAddListener<T, U>(string eventType, CoCallback<T, U> handler) {
		add(eventType, handler);
	}

	public static void CoRemoveListener(string eventType, CoCallback handler) {
		remove(eventType, handler);
	}

	public static void CoBroadcast(string eventType) {
		foreach (Delegate d in listeners(eventType)) {
			if (isDestroyed(d)) continue;
			start(d, ((CoCallback)d)());
		}
	}

	public static void CoBroadcast<T>(string eventType, T arg1) {
		foreach (Delegate d in listeners(eventType)) {
			if (isDestroyed(d)) continue;
			start(d, ((CoCallback<T>)d)(arg1));
		}
	}

	public static void CoBroadcast<T, U>(string eventType, T arg1, U arg2) {
		foreach (Delegate d in listeners(eventType)) {
			if (isDestroyed(d)) continue;
			start(d, ((CoCallback<T, U>)d)(arg1, arg2));
		}
	}

	//###################################################################
	// TABLE
	//###################################################################

	static void add(string eventType, Delegate handler) {
		if (handler == null) return;
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d) && d != null) {
			eventTable[eventType] = Delegate.Combine(d, handler);
		} else {
			eventTable[eventType] = handler;
		}
	}

	// Removes one registration of handler; the event's entry goes when nothing is left. Removing
	// from an event nobody listens to does nothing.
	static void remove(string eventType, Delegate handler) {
		Delegate d;
		if (handler == null || !eventTable.TryGetValue(eventType, out d)) return;
		d = Delegate.Remove(d, handler);
		if (d == null) eventTable.Remove(eventType);
		else eventTable[eventType] = d;
	}

	// The event's listeners in the order they were added, as they are when the broadcast starts.
	// Listeners of destroyed objects are dropped from the table here.
	static Delegate[] listeners(string eventType) {
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d) || d == null) return new Delegate[0];
		Delegate[] all = d.GetInvocationList();
		List<Delegate> live = new List<Delegate>(all.Length);
		foreach (Delegate l in all) {
			if (!isDestroyed(l)) live.Add(l);
		}
		if (live.Count != all.Length) {
			if (live.Count == 0) eventTable.Remove(eventType);
			else eventTable[eventType] = Delegate.Combine(live.ToArray());
		}
		return live.ToArray();
	}

	// True for a method of an engine object that has been destroyed (Unity's == null).
	static bool isDestroyed(Delegate d) {
		UnityEngine.Object target = d.Target as UnityEngine.Object;
		return (object)target != null && target == null;
	}

	static void start(Delegate d, IEnumerator routine) {
		if (routine == null) return;
		MonoBehaviour owner = d.Target as MonoBehaviour;
		if (owner == null) owner = gameState.Instance;
		owner.StartCoroutine(routine);
	}

}
