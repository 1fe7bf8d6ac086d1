// Stand-in for Unity's GameObject: components, tags, finds, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, isPrefab;
		Transform tr;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			tr = new Transform();
			tr.gameObject0 = this;
			components.Add(tr);
			if (!prefab) Engine.objects.Add(this);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform => tr;
		public GameObject gameObject => this;
		internal bool InScene => !destroyed && !tr.root.gameObject.isPrefab;


		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject0 = this;
			components.Add(c);
			c.OnAttached();
			if (c is Behaviour b) Engine.Refresh(b);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component[] GetComponents(Type type) => components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T[] GetComponents<T>() where T : Component => Array.ConvertAll(GetComponents(typeof(T)), c => (T)c);

		public Component GetComponentInChildren(Type type)
		{
			var all = GetComponentsInChildren(type);
			return all.Length > 0 ? all[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type)
		{
			var res = new List<Component>();
			Collect(this, type, res);
			return res.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component => Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)c);
		static void Collect(GameObject go, Type type, List<Component> res)
		{
			foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) res.Add(c);
			foreach (Transform ch in go.tr) Collect(ch.gameObject, type, res);
		}

		public Renderer renderer => GetComponent<Renderer>();

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string[] p = name.TrimStart('/').Split('/', 2);
				foreach (var go in Engine.SceneObjects())
					if (go.tr.parent == null && go.name == p[0])
					{
						var t = go.tr.Find(p[1]);
						if (t != null) return t.gameObject;
					}
				return null;
			}
			foreach (var go in Engine.SceneObjects()) if (go.name == name) return go;
			return null;
		}
		/// <summary>
		/// A tag that no object carries gives null here, and an empty array in the method below;
		/// Unity instead throws when the tag is not defined in its tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in Engine.SceneObjects()) if (go.tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var res = new List<GameObject>();
			foreach (var go in Engine.SceneObjects()) if (go.tag == tag) res.Add(go);
			return res.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool answered = false;
			if (!destroyed)
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour mb && !c.destroyed && Engine.CallMessage(mb, methodName, value)) answered = true;
			if (!answered && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
