// Stand-in for Unity's engine: objects, components, hierarchy and frame loop, as far as the game calls them.
using System.Reflection;

namespace UnityEngine
{
	// The stand-in's own part.
	public static class Engine
	{
		public static readonly Dictionary<string, Action> Scenes = new();
		public static string Scene { get; private set; }
		internal static readonly List<GameObject> objects = new();
		internal static readonly HashSet<Object> destroying = new();
		internal static string nextScene;

		public static void Frame()
		{
			Time.frameCount++;
			var scripts = objects.SelectMany(g => g.components.OfType<MonoBehaviour>())
				.OrderBy(m => m.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToArray();
			foreach (var m in scripts)
				if (m.gameObject.activeInHierarchy && !destroying.Contains(m) && !destroying.Contains(m.gameObject))
				{
					if (!m.started)
					{
						m.started = true;
						Call(m, "Start");
					}
					Call(m, "Update");
				}
			foreach (var o in destroying)
				o.Remove();
			destroying.Clear();
			if (nextScene != null)
			{
				Scene = nextScene;
				nextScene = null;
				foreach (var go in objects.Where(g => !g.keep).ToArray())
					go.Remove();
				Scenes[Scene]();
			}
			Input.held.Clear();
			Input.pressed.Clear();
			Input.mouseX = 0;
		}

		// An exception is written out and the frame goes on, as in Unity.
		internal static void Call(MonoBehaviour m, string method)
		{
			try { m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, null); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}
	}

	public class DefaultExecutionOrder : Attribute
	{
		public int order { get; }
		public DefaultExecutionOrder(int order) => this.order = order;
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual void Remove() => destroyed = true;
		public static implicit operator bool(Object o) => o is { destroyed: false };
		public static void Destroy(Object o) => Engine.destroying.Add(o);
		/// <summary>
		/// Unity also accepts a component and keeps its object; here anything but a GameObject
		/// throws InvalidCastException.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) => ((GameObject)o).keep = true;
		public static T[] FindObjectsOfType<T>() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal override void Remove()
		{
			base.Remove();
			gameObject.components.Remove(this);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform { get; }
		internal readonly List<Component> components = new();
		internal bool keep;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		// This object, then its children; inactive ones are skipped.
		public T GetComponentInChildren<T>() where T : class => !activeInHierarchy ? null : GetComponent<T>()
			?? Engine.objects.Where(g => g.transform.parent == transform).Select(g => g.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			// Awake runs here even on an inactive object; Unity waits until the object is active.
			if (c is MonoBehaviour m) Engine.Call(m, "Awake");
			return c;
		}

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

		/// <summary>
		/// Unlike Unity, destroying a GameObject here leaves its children in place and calls no
		/// OnDestroy on its scripts.
		/// </summary>
		internal override void Remove()
		{
			base.Remove();
			Engine.objects.Remove(this);
			components.ForEach(c => c.destroyed = true);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// A new parent keeps the world position and rotation.
		public Transform parent
		{
			get;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				field = value;
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => parent ? parent.position + parent.rotation * localPosition : localPosition;
			set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
		}

		public Quaternion rotation
		{
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
