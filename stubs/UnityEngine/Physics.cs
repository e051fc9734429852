// Stand-in for Unity's cameras and physics queries: orthographic Camera (screen 640 x 960, bottom-left at the camera), Ray, RaycastHit, Collider, BoxCollider, Physics.Raycast along +z, LayerMask.
using System;

namespace UnityEngine
{
	/// <summary>An orthographic camera whose view has the screen's bottom-left corner at its position.</summary>
	public class Camera : Behaviour
	{
		/// <summary>The first active, enabled camera whose GameObject is tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Host.cameras)
					if (Host.IsActive(c) && c.ownerObject.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		/// <summary>A ray along +z from (camera x + screen x, camera y + screen y, camera z).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + position.x, c.y + position.y, c.z), new Vector3(0f, 0f, 1f));
		}
	}

	public struct Ray
	{
		Vector3 _origin;

		public Ray(Vector3 origin, Vector3 direction)
		{
			_origin = origin;
		}

		public Vector3 origin { get { return _origin; } }
	}

	public struct RaycastHit
	{
		internal Collider _collider;

		internal RaycastHit(Collider collider)
		{
			_collider = collider;
		}

		public Collider collider { get { return _collider; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
		}

		/// <summary>Tests this collider alone (it must be enabled and on an active scene object).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float d;
			if (!Host.IsActive(this) || !Hit(ray, out d) || d > maxDistance) return false;
			hitInfo = new RaycastHit(this);
			return true;
		}

		/// <summary>Distance along a +z ray to this collider, if the ray meets it.</summary>
		internal virtual bool Hit(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}

	/// <summary>A box at transform.position + center with edges size (not scaled by the transform).</summary>
	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
		}

		public Vector3 size
		{
			set { m_Size = value; }
		}

		internal override bool Hit(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 c = transform.position + m_Center;
			float hx = Math.Abs(m_Size.x) / 2f, hy = Math.Abs(m_Size.y) / 2f, hz = Math.Abs(m_Size.z) / 2f;
			Vector3 o = ray.origin;
			if (Math.Abs(o.x - c.x) > hx || Math.Abs(o.y - c.y) > hy || c.z + hz < o.z) return false;
			distance = Math.Max(0f, c.z - hz - o.z);
			return true;
		}
	}

	public struct LayerMask
	{
		[SerializeField] int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
	}

	public static class Physics
	{
		/// <summary>Every layer but 2 (the layer rays ignore).</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>
		/// The nearest active box collider on a layer in layerMask that a +z ray meets within
		/// maxDistance; on equal distances the collider created last.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			Collider best = null;
			float bestDistance = 0f;
			foreach (Collider c in Host.colliders)
			{
				float d;
				if (!Host.IsActive(c) || (layerMask & (1 << c.ownerObject.layer)) == 0) continue;
				if (!c.Hit(ray, out d) || d > maxDistance) continue;
				if (best == null || d <= bestDistance)
				{
					best = c;
					bestDistance = d;
				}
			}
			if (best == null) return false;
			hitInfo = new RaycastHit(best);
			return true;
		}
	}
}
