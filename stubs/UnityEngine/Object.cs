// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// RectTransform, Behaviour, MonoBehaviour and coroutines, written from the game code's calls.
// Nothing is drawn; the frame loop that drives it is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.owner.name : objectName; }
			set { if (this is Component c) c.owner.name = value; else objectName = value; }
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>
		/// Only prefab templates from Resources.Load can be cloned here and anything else throws,
		/// while Unity clones any object.
		/// </summary>
		public static Object Instantiate(Object original) { return Player.Instantiate(original); }
		public static void Destroy(Object o) { Player.Destroy(o); }
		/// <summary>
		/// allowDestroyingAssets is ignored here.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowDestroyingAssets) { Player.DestroyNow(o); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Prefab prefab;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			// Unity gives a new GameObject a plain Transform; here every object gets a
			// RectTransform.
			AddComponent(typeof(RectTransform));
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null ? Player.InScene(this) : transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Player.ActiveChanged(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			// Unlike Unity, adding a component to an active object does not call its Awake here.
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		// Scale is left out of positions: the game code only uses it as a size.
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

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			Quaternion worldRotation = rotation;
			bool wasInScene = Player.InScene(gameObject);
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Player.RemoveRoot(gameObject);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else if (wasInScene) Player.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = world;
				rotation = worldRotation;
			}
			Player.ActiveChanged(gameObject);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// Always centred on the object: a sizeDelta of 100x100 gives (-50, -50, 100, 100), whereas
		/// in Unity the pivot and anchors also shape the rect.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it calls no OnEnable or OnDisable, though Unity calls them.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object waitingFor;
		internal bool done;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return Player.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		// Only the very enumerator that was started is stopped: a new one stops nothing.
		public void StopCoroutine(IEnumerator routine) { coroutines.ForEach(c => { if (c.routine == routine) c.done = true; }); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(string methodName) { coroutines.ForEach(c => { if (c.method == methodName) c.done = true; }); }
		public void StopAllCoroutines() { coroutines.ForEach(c => c.done = true); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	// The remote procedure call mark that Photon looks for.
	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
