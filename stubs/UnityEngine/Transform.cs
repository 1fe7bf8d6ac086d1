// Stand-in for Unity's Transform: local/world position, rotation, scale, hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public sealed class Transform : Component, IEnumerable
	{
		Transform parent0;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get => parent0;
			set
			{
				if (value == parent0) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p; rotation = r;
				Vector3 ps = parent0 == null ? Vector3.one : parent0.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				Engine.RefreshTree(gameObject);
			}
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		internal void SetParentRaw(Transform p)
		{
			parent0?.children.Remove(this);
			parent0 = p;
			p?.children.Add(this);
		}

		public Transform root => parent0 == null ? this : parent0.root;
		/// <summary>
		/// Loops over a copy of the child list taken when the loop starts, so a child reparented or
		/// added inside a foreach does not change which children are visited; Unity's enumerator
		/// reads the live child list by index, so reparenting a child during the loop can skip
		/// others.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 position
		{
			get => parent0 == null ? localPosition : parent0.TransformPoint(localPosition);
			set => localPosition = parent0 == null ? value : parent0.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parent0 == null ? localRotation : parent0.rotation * localRotation;
			set => localRotation = parent0 == null ? value : Quaternion.Inverse(parent0.rotation) * value;
		}
		public Vector3 lossyScale => parent0 == null ? localScale : Vector3.Scale(parent0.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent0 == null ? v : parent0.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parent0 == null ? p : parent0.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Translate(Vector3 v, Space space) => position += space == Space.Self ? TransformDirection(v) : v;
		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
	}
}
