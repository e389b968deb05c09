// Stand-in for the Unity engine: the player loop. It wakes objects, sends their messages, runs coroutines,
// copies prefabs and destroys objects, frame by frame; the host (example, tests) drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public struct PlayedSound
	{
		public string clip;
		public float pitch, volume;
	}

	public static class EngineHost
	{
		/// <summary>Length of one frame, unscaled.</summary>
		public const float FrameStep = 1f / 60f;

		private enum Wait { NextFrame, Seconds, FixedUpdate, EndOfFrame }

		private sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public Wait wait;
			public double until;
			public int mark;
			public bool stopped;
		}

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly List<GameObject> destroyQueue = new List<GameObject>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<AudioSource> streams = new List<AudioSource>();
		private static readonly List<PlayedSound> sounds = new List<PlayedSound>();
		private static readonly List<AudioSource> played = new List<AudioSource>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();

		private static int frame, fixedStep;
		private static bool endOfFrame;
		private static double gameTime, fixedTime, unscaledTime;

		/// <summary>Exceptions thrown by scripts; the frame goes on, as in Unity.</summary>
		public static int Errors { get; private set; }
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }
		public static RuntimePlatform Platform { get; set; }
		/// <summary>Where Debug.Log and the engine's warnings go.</summary>
		public static TextWriter Log = Console.Error;

		internal static double Now { get { return unscaledTime; } }

		/// <summary>Every live object in the scene, templates left out.</summary>
		public static IEnumerable<GameObject> SceneObjects {
			get {
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.inHierarchy) yield return g;
			}
		}

		/// <summary>A prefab template: outside the scene, it gets no messages; Instantiate makes scene copies.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			g.template = true;
			Refresh(g);
			return g;
		}

		#region Host input and output
		public static void SetMouse(Vector2 screenPosition) { Input.mouse = new Vector3(screenPosition.x, screenPosition.y, 0); }

		public static void SetMouseButton(bool held)
		{
			if (held && !Input.held) Input.pressed = true;
			Input.held = held;
		}

		/// <summary>The key counts as pressed in the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.keys.Add(key); }

		/// <summary>Sends OnApplicationPause to every live behaviour.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live) Send(mb, "OnApplicationPause", paused);
		}

		/// <summary>The sounds played since the last call.</summary>
		public static List<PlayedSound> TakeSounds()
		{
			List<PlayedSound> list = new List<PlayedSound>(sounds);
			sounds.Clear();
			return list;
		}

		/// <summary>The looped sounds playing now at a pitch above zero.</summary>
		public static List<PlayedSound> Loops()
		{
			List<PlayedSound> list = new List<PlayedSound>();
			foreach (AudioSource s in played)
				if (Object.Alive(s) && s.gameObject.inHierarchy && s.loop && s.isPlaying && s.pitch > 0)
					list.Add(new PlayedSound { clip = s.clip.name, pitch = s.pitch, volume = s.volume });
			return list;
		}

		/// <summary>Keeps PlayerPrefs in this file: loaded now, written on each change.</summary>
		public static void PrefsFile(string path) { PlayerPrefs.Load(path); }

		/// <summary>Empties the scene and resets time, input, prefs and the random seed (between two scenes).</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); pendingStart.Clear(); routines.Clear(); destroyQueue.Clear();
			colliders.Clear(); cameras.Clear(); streams.Clear(); sounds.Clear(); played.Clear();
			Physics.Reset();
			frame = fixedStep = 0;
			gameTime = fixedTime = unscaledTime = 0;
			Time.time = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Input.Reset();
			PlayerPrefs.Load(null);
			Random.seed = 0;
			AudioListener.volume = 1;
			QuitRequested = false;
			Errors = 0;
		}
		#endregion

		#region The frame
		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step()
		{
			frame++;
			unscaledTime += FrameStep;
			gameTime += FrameStep * Time.timeScale;
			RunStarts();
			while (fixedTime + Time.fixedDeltaTime <= gameTime + 1e-9) {
				fixedTime += Time.fixedDeltaTime;
				fixedStep++;
				SetTime(fixedTime, Time.fixedDeltaTime);
				ForLive(mb => mb.fixedUpdate);
				Physics.Step();
				Resume(Wait.FixedUpdate);
			}
			SetTime(gameTime, FrameStep * Time.timeScale);
			MouseEvents();
			RunStarts();
			ForLive(mb => mb.update);
			Resume(Wait.NextFrame);
			Resume(Wait.Seconds);
			ForLive(mb => mb.lateUpdate);
			endOfFrame = true;
			Resume(Wait.EndOfFrame);
			endOfFrame = false;
			FeedStreams();
			DestroyQueued();
			Input.EndFrame();
		}

		/// <summary>Runs frames until the given game seconds have passed.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Ceiling(seconds / FrameStep - 1e-4); i < n; i++) Step();
		}

		private static void SetTime(double time, float delta)
		{
			Time.time = (float)time;
			Time.deltaTime = delta;
			// The stub advances realtimeSinceStartup by 1/60 s per Step regardless of the time
			// scale. In Unity it follows wall-clock time.
			Time.realtimeSinceStartup = (float)unscaledTime;
		}

		private static void RunStarts()
		{
			foreach (MonoBehaviour mb in pendingStart.ToArray()) {
				if (!mb.live || mb.started) continue;
				pendingStart.Remove(mb);
				mb.started = true;
				mb.startQueued = false;
				IEnumerator routine = Send(mb, "Start") as IEnumerator;
				if (routine != null) StartRoutine(mb, routine);
			}
		}

		private static void ForLive(Func<MonoBehaviour, Action> message)
		{
			for (int i = 0, n = behaviours.Count; i < n; i++) {
				MonoBehaviour mb = behaviours[i];
				if (!mb.live || !mb.started) continue;
				if (!mb.bound) Bind(mb);
				Action a = message(mb);
				if (a == null) continue;
				try { a(); }
				catch (Exception e) { Report(e); }
			}
		}

		private static void Bind(MonoBehaviour mb)
		{
			mb.bound = true;
			mb.update = Bind(mb, "Update");
			mb.fixedUpdate = Bind(mb, "FixedUpdate");
			mb.lateUpdate = Bind(mb, "LateUpdate");
		}

		private static Action Bind(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null || m.GetParameters().Length != 0) return null;
			return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
		}

		/// <summary>Picks, through the cameras from the highest depth down, the collider under the mouse.</summary>
		private static void MouseEvents()
		{
			List<Camera> order = cameras.FindAll(c => Object.Alive(c) && c.enabled && c.gameObject.inHierarchy);
			order.Sort((a, b) => b.depth.CompareTo(a.depth));
			List<Collider> live = Physics.LiveColliders();
			foreach (Camera cam in order) {
				Vector3 view = cam.ScreenToViewportPoint(Input.mouse);
				if (view.x < 0 || view.x > 1 || view.y < 0 || view.y > 1) continue;
				// The stub sends only OnMouseDown and OnMouseOver, and only to the first hit
				// through the highest-depth camera that sees the mouse. Unity also sends
				// OnMouseEnter, OnMouseExit, OnMouseDrag, OnMouseUp and OnMouseUpAsButton.
				RaycastHit[] hits = Physics.Cast(cam.ScreenToWorldPoint(Input.mouse), new Vector3(0, 0, 1), float.PositiveInfinity, cam.cullingMask & ~(1 << 2), live);
				if (hits.Length == 0) continue;
				GameObject target = hits[0].collider.gameObject;
				if (Input.pressed) SendAll(target, "OnMouseDown", null);
				SendAll(target, "OnMouseOver", null);
				return;
			}
		}
		#endregion

		#region Messages
		internal static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> found;
			if (!messages.TryGetValue(type, out found)) messages[type] = found = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (found.TryGetValue(name, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
			return found[name] = m;
		}

		/// <summary>Calls the message on the behaviour, with its one argument if it takes one.</summary>
		internal static object Send(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		/// <summary>Sends the message to every live behaviour on the object.</summary>
		internal static void SendAll(GameObject g, string name, object arg)
		{
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.live) Send(mb, name, arg);
			}
		}

		private static void Report(Exception e)
		{
			Errors++;
			Log.WriteLine("Exception: " + e);
		}
		#endregion

		#region Objects and lifecycle
		internal static void Created(GameObject g)
		{
			objects.Add(g);
			Refresh(g);
		}

		internal static void Attached(Component c)
		{
			if (c is Collider) colliders.Add((Collider)c);
			if (c is Camera) cameras.Add((Camera)c);
		}

		/// <summary>The object and all below it, parents first.</summary>
		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform t in list[i].transform.children) list.Add(t.gameObject);
			return list;
		}

		/// <summary>
		/// Brings the object and all below it up to date after a change of activity, parent or enabled
		/// state: Awake on first activity, OnEnable and OnDisable on each change, children before parents.
		/// Deactivating an object stops its coroutines.
		/// </summary>
		internal static void Refresh(GameObject root)
		{
			List<GameObject> tree = Tree(root);
			foreach (GameObject g in tree) {
				Transform p = g.transform.parent;
				g.inHierarchy = !g.destroyed && g.activeFlag && (p == null ? !g.template : p.gameObject.inHierarchy);
			}
			for (int i = tree.Count - 1; i >= 0; i--)
				foreach (Component c in tree[i].components.ToArray())
					if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
		}

		private static void Refresh(MonoBehaviour mb)
		{
			GameObject g = mb.gameObject;
			if (mb.destroyed) return;
			if (g.inHierarchy && !mb.awoken) {
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (!g.inHierarchy) StopRoutines(mb);
			bool live = g.inHierarchy && mb.enabled && !mb.destroyed;
			if (live == mb.live) return;
			mb.live = live;
			if (live) {
				if (!mb.listed) { mb.listed = true; behaviours.Add(mb); }
				if (!mb.started && !mb.startQueued) { mb.startQueued = true; pendingStart.Add(mb); }
				Send(mb, "OnEnable");
			} else {
				Send(mb, "OnDisable");
			}
		}

		/// <summary>
		/// Copies the whole hierarchy: each component's fields (public ones of the game's scripts, all of the
		/// engine's), pointing the fields that refer inside the copy at the copies. Then Awake and OnEnable.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localEulerAngles = source.transform.eulerAngles;
			Refresh(copy);
			return map[original];
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name);
			g.tag = source.tag;
			g.layer = source.layer;
			g.activeFlag = source.activeFlag;
			g.transform.SetParentRaw(parent);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localEulerAngles = source.transform.localEulerAngles;
			g.transform.localScale = source.transform.localScale;
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToArray())
				if (!child.destroyed) CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			FieldInfo[] fields;
			if (!copiedFields.TryGetValue(from.GetType(), out fields)) {
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || t.Assembly == typeof(EngineHost).Assembly)) list.Add(f);
				copiedFields[from.GetType()] = fields = list.ToArray();
			}
			foreach (FieldInfo f in fields) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) {
				Object mapped;
				if (map.TryGetValue(o, out mapped)) return mapped;
				// Here a Material referenced from outside the copy is duplicated for each field
				// that refers to it. Unity's Instantiate keeps referring to the same material.
				return o is Material ? new Material((Material)o) : o;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			// A generic list is copied shallowly here, so object references inside it still point
			// at the original hierarchy. Unity's Instantiate points references inside a serialized
			// List at the copies, as it does for arrays.
			if (value is IList && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
			return value;
		}

		internal static void QueueDestroy(GameObject g)
		{
			if (Object.Alive(g) && !destroyQueue.Contains(g)) destroyQueue.Add(g);
		}

		/// <summary>End of frame: OnDisable, OnDestroy, and the objects leave the scene.</summary>
		private static void DestroyQueued()
		{
			if (destroyQueue.Count == 0) return;
			GameObject[] queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (GameObject root in queue) {
				if (root.destroyed) continue;
				root.transform.SetParentRaw(null);
				List<GameObject> tree = Tree(root);
				foreach (GameObject g in tree) g.destroyed = true;
				Refresh(root);
				foreach (GameObject g in tree)
					foreach (Component c in g.components) {
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken) Send(mb, "OnDestroy");
						c.destroyed = true;
					}
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
			pendingStart.RemoveAll(mb => mb.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			played.RemoveAll(s => s.destroyed);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			if (!owner.gameObject.inHierarchy) {
				Log.WriteLine("Warning: coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = owner, body = body };
			owner.hadRoutines = true;
			routines.Add(r);
			Advance(r);
			return new Coroutine();
		}

		internal static void StopRoutines(MonoBehaviour owner)
		{
			if (!owner.hadRoutines) return;
			foreach (Routine r in routines)
				if (r.owner == (object)owner) r.stopped = true;
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
		private static void Advance(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || r.stopped) { r.stopped = true; return; }
			object y = r.body.Current;
			if (y is WaitForSeconds) {
				r.wait = Wait.Seconds;
				r.until = Time.time + ((WaitForSeconds)y).seconds;
				r.mark = frame;
			} else if (y is WaitForFixedUpdate) {
				r.wait = Wait.FixedUpdate;
				r.mark = fixedStep;
			} else if (y is WaitForEndOfFrame) {
				r.wait = Wait.EndOfFrame;
				r.mark = endOfFrame ? frame : frame - 1;
			} else {
				r.wait = Wait.NextFrame;
				r.mark = frame;
			}
		}

		private static void Resume(Wait wait)
		{
			for (int i = 0, n = routines.Count; i < n; i++) {
				Routine r = routines[i];
				if (r.stopped || r.wait != wait) continue;
				bool due;
				switch (wait) {
				case Wait.FixedUpdate: due = fixedStep > r.mark; break;
				case Wait.Seconds: due = frame > r.mark && Time.time >= r.until - 1e-6; break;
				default: due = frame > r.mark; break;
				}
				if (due) Advance(r);
			}
			routines.RemoveAll(r => r.stopped);
		}
		#endregion

		#region Audio
		internal static void Played(AudioSource source)
		{
			sounds.Add(new PlayedSound { clip = source.clip.name, pitch = source.pitch, volume = source.volume });
			if (!played.Contains(source)) played.Add(source);
			if (source.clip.reader != null && !streams.Contains(source)) streams.Add(source);
		}

		/// <summary>A streamed clip on a playing source is read through its callback as time passes.</summary>
		private static void FeedStreams()
		{
			foreach (AudioSource s in streams.ToArray()) {
				if (!Object.Alive(s) || !s.isPlaying || s.clip.reader == null) { streams.Remove(s); continue; }
				if (!s.enabled || !s.gameObject.inHierarchy) continue;
				s.streamed += s.clip.frequency * FrameStep;
				for (; s.streamed >= s.clip.samples; s.streamed -= s.clip.samples) s.clip.Read();
			}
		}
		#endregion
	}
}
