// Stand-in for Unity's player loop, plus the host's hooks: frame stepping, taps, level loading through the host, settings and records (class Host is an addition, not the engine's API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the engine stand-in. A frame (Step): time advances by 0.02 s, legacy
	/// animations advance, pending Starts run, then coroutines, then pending Destroys, then a
	/// pending level load.
	/// </summary>
	public static class Host
	{
		/// <summary>Called with n when level n loads (after the old scene is destroyed); it builds the level with BuildLevel.</summary>
		public static Action<int> levelLoader;

		/// <summary>The file PlayerPrefs persist to (PLAYERPREFS_PATH, else the local application data folder).</summary>
		public static string playerPrefsPath = defaultPrefsPath();

		/// <summary>What Application.platform returns.</summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		/// <summary>What Application.internetReachability reports: reachable by local network, or not reachable.</summary>
		public static bool internetReachable = true;

		/// <summary>Pages Application.OpenURL was asked to open.</summary>
		public static List<string> openedURLs = new List<string>();

		/// <summary>Set when Application.Quit was called.</summary>
		public static bool quitCalled;

		/// <summary>Names of the AudioClips played (AudioSource.Play and PlayOneShot when not muted).</summary>
		public static List<string> played = new List<string>();

		/// <summary>Exceptions thrown by messages and coroutines (each also logged to standard error).</summary>
		public static List<Exception> errors = new List<Exception>();

		internal const float DeltaTime = 0.02f;
		internal static int frame;
		internal static double time;
		internal static int pendingLevel = -1;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Animation> animations = new List<Animation>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly HashSet<Object> queuedDestroys = new HashSet<Object>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
		static bool dirty;

		static string defaultPrefsPath()
		{
			string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
			if (!string.IsNullOrEmpty(env)) return env;
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dungeon", "playerprefs.txt");
		}

		// ---------------------------------------------------------------- the host's hooks

		/// <summary>Loads level n now: the same as a pending Application.LoadLevel carried out at the end of a frame.</summary>
		public static void LoadLevel(int n)
		{
			pendingLevel = -1;
			Application.loadedLevel = n;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep)
					destroyGameObject(go);
			compact();
			if (levelLoader != null) levelLoader(n);
		}

		/// <summary>
		/// Builds level text (the prefab text format; top-level lines are scene roots), then sends
		/// Awake and OnEnable to the components of every active object in file order. Starts run
		/// in the next frame. Errors in the text throw with source and line number.
		/// </summary>
		public static void BuildLevel(string text, string source = "level")
		{
			foreach (GameObject root in PrefabText.LoadLevel(text, source))
				SyncTree(root);
		}

		/// <summary>One frame (Time.deltaTime = 0.02).</summary>
		public static void Step()
		{
			frame++;
			time = frame * 0.02;
			foreach (Animation a in animations.ToArray())
				if (IsActive(a)) a.Tick(DeltaTime);
			runStarts();
			runCoroutines();
			runDestroys();
			if (pendingLevel >= 0) LoadLevel(pendingLevel);
			compact();
		}

		/// <summary>Steps frames until that much game time has passed.</summary>
		public static void Wait(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / 0.02 - 1e-6);
			for (int i = 0; i < n; i++)
				Step();
		}

		/// <summary>A tap at screen pixel (x, y): the button goes down during one frame and up during the next (two Steps).</summary>
		public static void Tap(float x, float y)
		{
			Input.mousePositionValue = new Vector3(x, y, 0f);
			Input.down = true;
			Step();
			Input.down = false;
			Input.up = true;
			Step();
			Input.up = false;
		}

		/// <summary>Active components of type T (enabled, on active scene objects), in creation order.</summary>
		public static IEnumerable<T> FindAll<T>() where T : Component
		{
			foreach (Component c in components.ToArray())
				if (c is T t && IsActive(c))
					yield return t;
		}

		/// <summary>
		/// Destroys every object (kept ones too) without messages, and clears pending work, caches
		/// (loaded prefabs and blank assets; PlayerPrefs reload from playerPrefsPath on next use),
		/// time, input, the loaded level, the records and errors; Random is seeded with 0.
		/// levelLoader, playerPrefsPath, platform and internetReachable are left as they are.
		/// </summary>
		public static void Reset()
		{
			foreach (Coroutine co in coroutines)
				co.done = true;
			coroutines.Clear();
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			components.Clear();
			cameras.Clear();
			colliders.Clear();
			animations.Clear();
			pendingStarts.Clear();
			pendingDestroys.Clear();
			queuedDestroys.Clear();
			pendingLevel = -1;
			frame = 0;
			time = 0;
			Input.Clear();
			Resources.Clear();
			PlayerPrefs.Unload();
			Application.loadedLevel = 0;
			Random.seed = 0;
			openedURLs.Clear();
			played.Clear();
			errors.Clear();
			quitCalled = false;
		}

		// ---------------------------------------------------------------- objects

		internal static void Register(Component c)
		{
			components.Add(c);
			if (c is Camera cam) cameras.Add(cam);
			else if (c is Collider col) colliders.Add(col);
			else if (c is Animation a) animations.Add(a);
		}

		/// <summary>Enabled (for behaviours and colliders), on an active scene object, not destroyed.</summary>
		internal static bool IsActive(Component c)
		{
			GameObject go = c.ownerObject;
			if (c.destroyed || go == null || !go.inScene || go.constructing || !go.activeInHierarchy) return false;
			if (c is Behaviour b) return b.enabled;
			if (c is Collider col) return col.enabled;
			return true;
		}

		static void compact()
		{
			if (!dirty) return;
			dirty = false;
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			animations.RemoveAll(c => c.destroyed);
		}

		/// <summary>Brings the messages of go and its descendants up to date with their active state.</summary>
		internal static void SyncTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Refresh(mb);
			foreach (Transform child in go.transform.children.ToArray())
				SyncTree(child.gameObject);
		}

		internal static void Activate(GameObject root) { SyncTree(root); }

		/// <summary>
		/// Sends what is due: Awake when the object is first active, OnEnable when it becomes
		/// active and enabled (and queues Start once), OnDisable when it stops being so. When its
		/// object is inactive, its coroutines stop.
		/// </summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			GameObject go = mb.ownerObject;
			bool objectLive = !mb.destroyed && go.inScene && !go.constructing && go.activeInHierarchy;
			if (objectLive && !mb.sentAwake)
			{
				mb.sentAwake = true;
				Send(mb, "Awake");
				objectLive = !mb.destroyed && go.activeInHierarchy;
			}
			bool should = objectLive && mb.enabled;
			if (should && !mb.sentEnable)
			{
				mb.sentEnable = true;
				Send(mb, "OnEnable");
				if (!mb.sentStart && !mb.startPending)
				{
					mb.startPending = true;
					pendingStarts.Add(mb);
				}
			}
			else if (!should && mb.sentEnable)
			{
				mb.sentEnable = false;
				if (!objectLive) StopCoroutines(mb, null);
				Send(mb, "OnDisable");
			}
			else if (!objectLive)
				StopCoroutines(mb, null);
		}

		/// <summary>Calls the parameterless instance method of that name (public or not, the most derived one), if any.</summary>
		internal static object Send(MonoBehaviour mb, string message)
		{
			Type type = mb.GetType();
			MethodInfo m;
			if (!messageCache.TryGetValue((type, message), out m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messageCache[(type, message)] = m;
			}
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			catch (Exception e)
			{
				ReportError(e);
				return null;
			}
		}

		internal static void ReportError(Exception e)
		{
			Console.Error.WriteLine("Exception: " + e);
			errors.Add(e);
		}

		// ---------------------------------------------------------------- destroying

		internal static void QueueDestroy(Object obj)
		{
			if (queuedDestroys.Add(obj)) pendingDestroys.Add(obj);
		}

		static void runDestroys()
		{
			while (pendingDestroys.Count > 0)
			{
				Object[] batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				queuedDestroys.Clear();
				foreach (Object o in batch)
					destroyNow(o);
			}
		}

		static void destroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go == null && c == null)
			{
				o.destroyed = true;
				return;
			}
			if ((go ?? c.ownerObject).inScene == false)
			{
				Console.Error.WriteLine("Destroying assets is not permitted: " + o.name);
				return;
			}
			if (go != null)
				destroyGameObject(go);
			else if (c is Transform)
				Console.Error.WriteLine("Can't destroy a Transform; destroy its GameObject instead: " + o.name);
			else
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					StopCoroutines(mb, null);
					if (mb.sentEnable)
					{
						mb.sentEnable = false;
						Send(mb, "OnDisable");
					}
				}
				c.destroyed = true;
				c.ownerObject.components.Remove(c);
				dirty = true;
			}
		}

		/// <summary>Destroys go and its descendants now: OnDisable for the live behaviours, coroutines stopped.</summary>
		static void destroyGameObject(GameObject go)
		{
			disableTree(go);
			markTree(go);
			go.transform.Attach(null);
			dirty = true;
		}

		static void disableTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, null);
					if (mb.sentEnable)
					{
						mb.sentEnable = false;
						Send(mb, "OnDisable");
					}
				}
			foreach (Transform child in go.transform.children.ToArray())
				disableTree(child.gameObject);
		}

		static void markTree(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children)
				markTree(child.gameObject);
		}

		// ---------------------------------------------------------------- Start and coroutines

		static void runStarts()
		{
			while (pendingStarts.Count > 0)
			{
				MonoBehaviour[] batch = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.startPending = false;
					if (mb.sentStart || !mb.sentEnable || mb.destroyed) continue;
					mb.sentStart = true;
					IEnumerator routine = Send(mb, "Start") as IEnumerator;
					if (routine != null) StartCoroutine(mb, routine);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			GameObject go = owner.ownerObject;
			if (owner.destroyed || go == null || !go.inScene || go.constructing || !go.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			string method = routine.GetType().Name;
			if (method.StartsWith("<") && method.IndexOf('>') > 1)
				method = method.Substring(1, method.IndexOf('>') - 1);
			Coroutine co = new Coroutine { behaviour = owner, routine = routine, method = method };
			owner.hasCoroutines = true;
			coroutines.Add(co);
			advance(co);
			return co;
		}

		static void advance(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				ReportError(e);
				more = false;
			}
			if (!more || co.done)
			{
				bool finished = !co.done;
				co.done = true;
				// Those waiting on it go on at once (if they may resume in this frame).
				if (finished)
					foreach (Coroutine waiting in coroutines.ToArray())
						if (!waiting.done && waiting.wait == (object)co && frame >= waiting.readyFrame)
							advance(waiting);
				return;
			}
			object y = co.routine.Current;
			co.wait = y;
			co.readyFrame = frame + 1;
			WaitForSeconds w = y as WaitForSeconds;
			if (w != null) co.resumeTime = time + w.seconds;
		}

		static void runCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || frame < co.readyFrame) continue;
				if (co.wait is Coroutine inner && !inner.done) continue;
				if (co.wait is WaitForSeconds && time + 1e-6 < co.resumeTime) continue;
				advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			if (!owner.hasCoroutines) return;
			if (method == null) owner.hasCoroutines = false;
			foreach (Coroutine co in coroutines)
				if (co.behaviour == (object)owner && !co.done && (method == null || co.method == method))
					co.done = true;
		}
	}
}
