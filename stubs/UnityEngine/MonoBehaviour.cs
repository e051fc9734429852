// Stand-in for Unity's Component, Behaviour and MonoBehaviour (with coroutines, Coroutine and WaitForSeconds): parts of a GameObject; scripts get their messages and coroutines from Host.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject ownerObject;

		public GameObject gameObject { get { return ownerObject; } }
		public Transform transform { get { return ownerObject == null ? null : ownerObject.transform; } }

		internal override string GetName() { return ownerObject == null ? base.GetName() : ownerObject.name; }
		internal override void SetName(string value)
		{
			if (ownerObject == null) base.SetName(value);
			else ownerObject.name = value;
		}

		public bool CompareTag(string tag) { return ownerObject.CompareTag(tag); }

		public T GetComponent<T>() { return ownerObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return ownerObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>Old shortcuts: the GameObject's Animation, Collider or Camera (or null).</summary>
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool sentAwake;
		internal bool sentEnable;   // OnEnable sent and no OnDisable since
		internal bool sentStart;
		internal bool startPending;
		internal bool hasCoroutines; // may have running coroutines

		/// <summary>Runs routine now up to its first yield, then once a frame as its yields allow.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		/// <summary>Stops this behaviour's coroutines whose iterator method has that name.</summary>
		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }

		/// <summary>Logs a message (to standard error).</summary>
		public static void print(object message) { Console.Error.WriteLine(message == null ? "Null" : message.ToString()); }
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour behaviour;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal object wait;        // what it last yielded
		internal int readyFrame;     // first frame it may resume in
		internal double resumeTime;  // for WaitForSeconds

		internal Coroutine()
		{
		}
	}

	/// <summary>Yielded from a coroutine: resume when this much game time has passed.</summary>
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
