// Stand-in for Unity's Object: the base of engine objects and assets, with the engine's null test for destroyed objects, Destroy, Instantiate (copying serialized fields) and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// The engine's serialization rules follow the [Serializable] and [NonSerialized] markers, which .NET now flags as obsolete.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	/// <summary>Marks a non-public field as serialized: Instantiate copies it and prefab text may set it.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		static int lastId;

		readonly int id = ++lastId;
		string _name = "";
		internal bool destroyed;  // see IsDead

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return _name; }
		internal virtual void SetName(string value) { _name = value; }

		internal static bool IsDead(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		/// <summary>A destroyed object equals null (and every other destroyed object).</summary>
		public static bool operator ==(Object a, Object b)
		{
			// A destroyed object equals every other destroyed object here. Unity's == only looks
			// at destruction when one side is a real null reference. Two distinct non-null
			// references are compared by instance id, so two different destroyed objects are
			// unequal in Unity.
			bool aDead = IsDead(a), bDead = IsDead(b);
			if (aDead || bDead)
				return aDead && bDead;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsDead(o); }

		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys a GameObject (with its children) or a component at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsDead(obj)) Host.QueueDestroy(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		/// <summary>Keeps the root of a GameObject's (or a component's GameObject's) hierarchy through level loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (go == null && c != null) go = c.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
	}

	/// <summary>Instantiate's copying: new objects and components, serialized fields copied, inner references remapped.</summary>
	internal static class Cloner
	{
		const int MaxDepth = 10;

		public static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsDead(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject srcRoot = comp != null ? comp.gameObject : original as GameObject;
			if (srcRoot == null)
			{
				// An asset: a new one of its type with its serialized fields.
				Object asset = (Object)Create(original.GetType());
				CopyFields(original, asset, original.GetType(), null, 0);
				asset.name = original.name + "(Clone)";
				return asset;
			}

			var map = new Dictionary<Object, Object>();
			var made = new List<GameObject>();
			GameObject root = CloneTree(srcRoot, null, map, made);
			root.name = srcRoot.name + "(Clone)";
			if (placed)
			{
				root.transform.localPosition = position;
				root.transform.rotation = rotation;
			}
			else if (srcRoot.transform.parent != null)
			{
				root.transform.localPosition = srcRoot.transform.position;
				root.transform.localScale = srcRoot.transform.lossyScale;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			foreach (GameObject go in made)
				go.constructing = false;
			Host.Activate(root);
			return comp != null ? map[comp] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name, true, true);
			made.Add(go);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfValue = src.activeSelf;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localScale = st.localScale;
			t.rotation = st.rotation;
			if (parent != null) t.Attach(parent);
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Create(c.GetType());
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children.ToArray())
				if (!child.gameObject.destroyed)
					CloneTree(child.gameObject, t, map, made);
			return go;
		}

		internal static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>Copies the serialized fields of src (declared on type and its bases) into dst.</summary>
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f))
						f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType, true);
		}

		internal static bool IsEngineStruct(Type t)
		{
			return t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color)
				|| t == typeof(Quaternion) || t == typeof(LayerMask);
		}

		static bool IsSerializableType(Type t, bool collections)
		{
			if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (t.IsEnum || t == typeof(string) || IsEngineStruct(t)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return collections && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return collections && IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.IsAbstract || t.IsInterface || t.IsPointer || t.ContainsGenericParameters) return false;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CloneValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the copy. Unity's serializer has no null for strings,
			// arrays, lists or serializable custom classes, so its copy gets an empty string,
			// array, list or new instance instead.
			if (value == null) return null;
			Object o = value as Object;
			if ((object)o != null)
				return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || IsEngineStruct(t)) return value;
			Array array = value as Array;
			if (array != null)
			{
				Type e = declared.IsArray ? declared.GetElementType() : t.GetElementType();
				Array copy = Array.CreateInstance(e, array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CloneValue(array.GetValue(i), e, map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = t.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					copy.Add(CloneValue(item, e, map, depth));
				return copy;
			}
			if (depth >= MaxDepth) return declared.IsValueType ? Activator.CreateInstance(declared) : null;
			Type make = declared.IsAssignableFrom(t) && !declared.IsAbstract ? declared : t;
			object result = Create(make);
			CopyFields(value, result, make, map, depth + 1);
			return result;
		}
	}
}
