// Stand-in for Unity's Transform: parent and children, local and world position (parent position + parent scale * local position; rotations are kept but turn nothing), scale, Find by path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition;
		Vector3 _localScale = Vector3.one;
		Quaternion _rotation = Quaternion.identity;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.position + Vector3.Mul(_parent.lossyScale, _localPosition); }
			set { _localPosition = _parent == null ? value : Vector3.Div(value - _parent.position, _parent.lossyScale); }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Mul(_parent.lossyScale, _localScale); }
		}

		/// <summary>Stored only: positions do not turn with it.</summary>
		public Quaternion rotation
		{
			get { return _rotation; }
			set { _rotation = value; }
		}

		public Vector3 eulerAngles
		{
			set { _rotation = Quaternion.Euler(value); }
		}

		/// <summary>Setting it keeps the world position and scale; activation follows the new parent.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (value == _parent) return;
				for (Transform t = value; t != null; t = t._parent)
					if (t == this)
					{
						System.Console.Error.WriteLine("Cannot make " + name + " a child of its own descendant " + value.name);
						return;
					}
				Vector3 p = position, s = lossyScale;
				bool wasActive = gameObject.activeInHierarchy;
				Attach(value);
				position = p;
				localScale = _parent == null ? s : Vector3.Div(s, _parent.lossyScale);
				if (wasActive != gameObject.activeInHierarchy) Host.SyncTree(gameObject);
			}
		}

		/// <summary>Moves under p (or to the top when null) without changing local values.</summary>
		internal void Attach(Transform p)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null) t = t._parent;
				return t;
			}
		}

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>The descendant at path "a/b" (each step: the first child with that name, active or not), or null.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform child in t.children)
					if (child.name == part)
					{
						next = child;
						break;
					}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		/// <summary>The children (as they were when the loop began).</summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
