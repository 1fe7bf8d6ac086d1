// Stand-in for Unity's physics: axis-aligned colliders, CharacterController.Move, raycasts, overlap tests, trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal override void OnAttached() => Physics.colliders.Add(this);
		internal override void OnDetached() => Physics.colliders.Remove(this);

		internal bool Live => !destroyed && enabled && gameObject != null && gameObject.InScene;
		internal virtual Vector3 LocalCenter => Vector3.zero;
		internal virtual Vector3 Extents => Vector3.zero;

		// world axis-aligned box: min and max corners
		internal void Box(out Vector3 min, out Vector3 max)
		{
			// Every collider, however it is rotated, becomes the world axis-aligned box that
			// encloses it, whereas Unity tests a BoxCollider as the actual rotated box.
			Transform t = transform;
			Vector3 c = t.TransformPoint(LocalCenter), e = Vector3.Scale(Extents, t.lossyScale), w = Vector3.zero;
			// A CharacterController is a box with half-sizes radius, max(height/2, radius), radius
			// that ignores rotation, where Unity uses a capsule.
			if (!(this is CharacterController))
			{
				Quaternion r = t.rotation;
				w = Abs(r * new Vector3(e.x, 0, 0)) + Abs(r * new Vector3(0, e.y, 0)) + Abs(r * new Vector3(0, 0, e.z));
			}
			else w = Abs(e);
			min = c - w; max = c + w;
		}
		static Vector3 Abs(Vector3 v) => new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 Extents => size / 2;
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedBelow = 4 }

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
		public Vector3 velocity { get; private set; }
		internal override Vector3 LocalCenter => center;
		internal override Vector3 Extents => new Vector3(radius, Mathf.Max(height / 2, radius), radius);

		public CollisionFlags Move(Vector3 motion)
		{
			if (!Live) return CollisionFlags.None;
			Vector3 start = transform.position;
			var flags = CollisionFlags.None;
			// Motion is applied one axis at a time (x, then y, then z), each clipped at the
			// nearest box face ahead, with none of the slope sliding, step offset or skin width of
			// Unity's controller.
			for (int axis = 0; axis < 3; axis++)
			{
				float d = Get(motion, axis);
				if (d == 0) continue;
				Box(out Vector3 min, out Vector3 max);
				float allowed = d;
				foreach (var o in Physics.colliders)
				{
					if (o == this || o.isTrigger || !o.Live || o.transform.root == transform.root) continue;
					o.Box(out Vector3 omin, out Vector3 omax);
					if (!Physics.Overlap(min, max, omin, omax, axis)) continue;
					if (d > 0 && Get(omin, axis) >= Get(max, axis) - Physics.Eps) allowed = MathF.Min(allowed, Get(omin, axis) - Get(max, axis));
					if (d < 0 && Get(omax, axis) <= Get(min, axis) + Physics.Eps) allowed = MathF.Max(allowed, Get(omax, axis) - Get(min, axis));
				}
				if (allowed != d)
					flags |= axis != 1 ? CollisionFlags.Sides : d < 0 ? CollisionFlags.Below : CollisionFlags.Above;
				var step = Vector3.zero;
				Set(ref step, axis, allowed);
				transform.position += step;
			}
			float dt = Time.deltaTime;
			velocity = dt > 0 ? (transform.position - start) / dt : Vector3.zero;
			return flags;
		}

		internal static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		static void Set(ref Vector3 v, int axis, float f) { if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f; }
	}

	public enum ForceMode { Force = 0, Impulse = 1 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
		/// <summary>
		/// Empty body: torque never changes anything here, while Unity's Rigidbody gains angular
		/// velocity.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }

		/// <summary>
		/// Mass plays no part: Force adds f times Engine.Step and Impulse adds f itself, while
		/// Unity divides both by the body's mass.
		/// </summary>
		Vector3 Change(Vector3 f, ForceMode mode) => mode switch
		{
			ForceMode.Impulse => f,
			_ => f * Engine.Step,
		};
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
	}

	public static class Physics
	{
		internal const float Eps = 1e-4f;
		internal static readonly HashSet<Collider> colliders = new HashSet<Collider>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// boxes overlap on every axis except skipAxis (-1: all axes)
		internal static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, int skipAxis = -1) =>
			(skipAxis == 0 || (amin.x < bmax.x - Eps && amax.x > bmin.x + Eps)) &&
			(skipAxis == 1 || (amin.y < bmax.y - Eps && amax.y > bmin.y + Eps)) &&
			(skipAxis == 2 || (amin.z < bmax.z - Eps && amax.z > bmin.z + Eps));

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default;
			float best = distance;
			bool found = false;
			Vector3 o = ray.origin, d = ray.direction;
			foreach (var c in colliders)
			{
				if (c.isTrigger || !c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.Box(out Vector3 min, out Vector3 max);
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int hitAxis = -1;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float oa = CharacterController.Get(o, a), da = CharacterController.Get(d, a);
					float lo = CharacterController.Get(min, a), hi = CharacterController.Get(max, a);
					if (MathF.Abs(da) < 1e-8f) { miss = oa < lo || oa > hi; continue; }
					float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > tmin) { tmin = t1; hitAxis = a; }
					tmax = MathF.Min(tmax, t2);
					miss = tmin > tmax;
				}
				// a ray starting inside a collider does not hit it, as in Unity
				if (miss || hitAxis < 0 || tmin < 0 || tmin > best) continue;
				var n = Vector3.zero;
				if (hitAxis == 0) n.x = d.x > 0 ? -1 : 1; else if (hitAxis == 1) n.y = d.y > 0 ? -1 : 1; else n.z = d.z > 0 ? -1 : 1;
				best = tmin; found = true;
				hitInfo = new RaycastHit { point = ray.GetPoint(tmin), normal = n, collider = c };
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var res = new List<Collider>();
			foreach (var c in colliders)
			{
				if (!c.Live) continue;
				c.Box(out Vector3 min, out Vector3 max);
				// The sphere is tested against each collider's enclosing world box, not its real
				// shape as in Unity.
				Vector3 p = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if ((p - position).sqrMagnitude <= radius * radius) res.Add(c);
			}
			return res.ToArray();
		}

		internal static void Step()
		{
			colliders.RemoveWhere(c => c.destroyed || c.gameObject == null || c.gameObject.destroyed);
			var now = new HashSet<(Collider, Collider)>();
			var live = new List<Collider>();
			foreach (var c in colliders) if (c.Live) live.Add(c);
			var triggers = live.FindAll(c => c.isTrigger);
			foreach (var mover in live)
			{
				if (!(mover is CharacterController) && mover.attachedRigidbody == null) continue;
				mover.Box(out Vector3 amin, out Vector3 amax);
				foreach (var trig in triggers)
				{
					if (trig.gameObject == mover.gameObject || now.Contains((trig, mover))) continue;
					trig.Box(out Vector3 bmin, out Vector3 bmax);
					if (Overlap(amin, amax, bmin, bmax)) now.Add((mover, trig));
				}
			}
			foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in touching)
				if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Send(p, "OnTriggerExit");
			touching = now;
		}

		static void Send((Collider mover, Collider trig) p, string message)
		{
			Tell(p.mover, p.trig, message);
			Tell(p.trig, p.mover, message);
		}

		// the collider's object hears it, and a rigidbody's object up the hierarchy too
		static void Tell(Collider self, Collider other, string message)
		{
			if (self.gameObject == null || self.gameObject.destroyed) return;
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject && !rb.gameObject.destroyed)
				rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
