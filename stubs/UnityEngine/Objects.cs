// Stand-in for the Unity engine (UnityEngine), which does not run here: objects, components,
// behaviours and transforms, only as far as the game's scripts and the other stand-ins use them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(Alive(a), Alive(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		static Object Alive(Object o) { return ReferenceEquals(o, null) || o.destroyed ? null : o; }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		/// <summary>
		/// Only a GameObject can be passed in this stub, and a component fails the cast and throws.
		/// Unity's Instantiate also takes a component and returns the matching component of the
		/// cloned object.
		/// </summary>
		public static Object Instantiate(Object original) { return Host.Clone((GameObject)original); }
		/// <summary>
		/// Destroy also takes only a GameObject here and throws on a component, while Unity removes
		/// just that component from its object.
		/// </summary>
		public static void Destroy(Object obj) { Host.Destroy((GameObject)obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool active = true, prefab, kept;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (activeInHierarchy != was)
				Host.Activate(this, !was);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			if (c is Behaviour b && activeInHierarchy && !Host.building)
				Host.Enable(b);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SendMessage(string methodName, object value = null) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls every method of that name on the object's behaviours, whatever its access.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && Host.Call(b, methodName, value))
					received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>
		/// Only an exact name is matched here, with no parent/child path such as Unity's Find
		/// accepts.
		/// </summary>
		public static GameObject Find(string name) { return Host.objects.Find(go => go.name == name && go.activeInHierarchy); }
		/// <summary>
		/// A tag that is not defined gives null here, and an empty array in the next method, unlike
		/// Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Host.objects.Find(go => go.tag == tag && go.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
	}

	public class Behaviour : Component
	{
		internal bool awoken, started;
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled)
					return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy)
					Host.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return new Coroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Runs until its first yield at once, then resumes each frame after what it waits on: the next frame,
	/// game time, a finished WWW or another coroutine. It stops with its object.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal bool done;
		internal int frame;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		double resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
			Host.coroutines.Add(this);
			Step();
		}

		internal bool Ready()
		{
			if (waitingOn is WaitForSeconds)
				return Time.now >= resumeAt - 1e-6;
			if (waitingOn is WWW www)
				return www.Finish();
			return !(waitingOn is Coroutine c) || c.done;
		}

		internal void Step()
		{
			frame = Host.frame;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator inner)
				{
					stack.Push(inner);
					continue;
				}
				waitingOn = top.Current;
				if (waitingOn is WaitForSeconds wait)
					resumeAt = Time.now + wait.seconds;
				return;
			}
			done = true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		/// <summary>A new parent keeps the world pose.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParent(Transform value)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null)
				value.children.Add(this);
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public int childCount { get { return children.Count; } }

		/// <summary>
		/// Only direct children are matched here, by exact name, while Unity's lookup also follows
		/// a path through nested children.
		/// </summary>
		public Transform FindChild(string name) { return children.Find(c => c.name == name); }
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
