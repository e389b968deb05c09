// Stand-in for the Unity engine: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models engine objects that compare equal to null once destroyed, game objects that own a
	/// Transform and a component list, and a transform hierarchy that derives world position, angle
	/// and scale by walking up the parents. Activation, enabling, component adds and reparenting
	/// all report to EngineHost, which also handles cloning, queued destruction and coroutines.
	/// </summary>
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		/// <summary>A destroyed object counts as null, as in Unity.</summary>
		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) { return EngineHost.Clone(original, null); }
		/// <summary>
		/// The rotation argument is ignored, so the clone keeps the original's angles, whereas
		/// Unity gives it the passed rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, position); }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { EngineHost.QueueDestroy((GameObject)obj); }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, template, inHierarchy;

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineHost.Created(this);
		}

		public bool activeInHierarchy { get { return inHierarchy; } }
		/// <summary>Unity 4: reads activeInHierarchy, sets like SetActive.</summary>
		public bool active { get { return inHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			EngineHost.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in EngineHost.Tree(this)) g.activeFlag = state;
			EngineHost.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			EngineHost.Attached(c);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			EngineHost.Refresh(this);
			return c;
		}

		/// <summary>The first component of type T or of a subclass, or null.</summary>
		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) {
				T t = c as T;
				if (Alive(t)) return t;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (gameObject != null) EngineHost.Refresh(gameObject);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, startQueued, live, listed, bound, hadRoutines;
		[NonSerialized] internal Action update, fixedUpdate, lateUpdate;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }

		/// <summary>Finds the coroutine method by name, private or public.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = EngineHost.FindMessage(GetType(), methodName);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopAllCoroutines() { EngineHost.StopRoutines(this); }
	}

	public class Transform : Component
	{
		private Vector3 localPos, localEuler, scale = Vector3.one;
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		internal Vector3 localEulerAngles { get { return localEuler; } set { localEuler = value; } }

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		/// <summary>World angles in 0..360; the parents' angles are added on.</summary>
		public Vector3 eulerAngles {
			get {
				// Adding angles axis by axis matches Unity only when all rotation is about z.
				Vector3 e = parentTransform == null ? localEuler : localEuler + parentTransform.eulerAngles;
				return new Vector3(Mathf.Repeat(e.x, 360), Mathf.Repeat(e.y, 360), Mathf.Repeat(e.z, 360));
			}
			set { localEuler = parentTransform == null ? value : value - parentTransform.eulerAngles; }
		}

		internal Vector3 lossyScale {
			get {
				if (parentTransform == null) return scale;
				Vector3 p = parentTransform.lossyScale;
				return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
			}
		}

		/// <summary>Setting the parent keeps the world position, angles and scale, as in Unity.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 pos = position, euler = eulerAngles, world = lossyScale;
				SetParentRaw(value);
				position = pos;
				eulerAngles = euler;
				Vector3 p = value == null ? Vector3.one : value.lossyScale;
				scale = new Vector3(p.x != 0 ? world.x / p.x : scale.x, p.y != 0 ? world.y / p.y : scale.y, p.z != 0 ? world.z / p.z : scale.z);
				EngineHost.Refresh(gameObject);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		/// <summary>Finds a direct child by name.</summary>
		public Transform Find(string name)
		{
			// Only direct children with an exact name match, and unlike Unity a name with slashes
			// is not followed as a path.
			foreach (Transform t in children)
				if (Alive(t) && t.name == name) return t;
			return null;
		}

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation)
		{
			// Only the z angle turns the move here, whereas Unity turns it by the object's full
			// rotation.
			position += Rotate(translation, eulerAngles.z);
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = Rotate(new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z), localEuler.z) + localPos;
			return parentTransform == null ? v : parentTransform.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			if (parentTransform != null) w = parentTransform.InverseTransformPoint(w);
			Vector3 v = Rotate(w - localPos, -localEuler.z);
			return new Vector3(scale.x != 0 ? v.x / scale.x : 0, scale.y != 0 ? v.y / scale.y : 0, scale.z != 0 ? v.z / scale.z : 0);
		}

		private static Vector3 Rotate(Vector3 v, float degrees)
		{
			if (degrees == 0) return v;
			double a = degrees * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored, so adding a component here adds nothing else, whereas Unity also
		/// adds the required component.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}
}
