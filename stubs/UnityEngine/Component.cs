// Stand-in for Unity's Component, Behaviour and MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObject0;

		public GameObject gameObject => gameObject0;
		public Transform transform => gameObject0?.transform;
		public override string name { get => gameObject0?.name; set { if (gameObject0 != null) gameObject0.name = value; } }

		internal virtual void OnAttached() { }
		internal virtual void OnDetached() { }
		internal Component CloneRaw() => (Component)MemberwiseClone();

		public T GetComponent<T>() where T : Component => gameObject0.GetComponent<T>();
		public T[] GetComponents<T>() where T : Component => gameObject0.GetComponents<T>();
		public T GetComponentInChildren<T>() where T : Component => gameObject0.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject0.GetComponentsInChildren<T>();

		public void SendMessage(string methodName) => gameObject0.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject0.SendMessage(methodName, value);

		public Renderer renderer => gameObject0.renderer;
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Unity's Behaviour has an enabled switch, but this one does not; these flags instead
		/// record whether Awake has run, whether Start has run, and whether OnEnable has fired
		/// without a later OnDisable.
		/// </summary>
		internal bool awoken, started, live;

		internal void ResetState() { awoken = started = live = false; destroyed = false; }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Engine.InvokeForRoutine(this, methodName, value);
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}
	}
}
