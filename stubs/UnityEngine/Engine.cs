// Stand-in for the engine's player loop: the frame (Start, FixedUpdate with trigger checks, Update,
// coroutines, Invoke, animations, LateUpdate, then the end-of-frame destroys and level loads),
// message dispatch by method name, object lifetime (Awake/OnEnable/OnDisable/OnDestroy), scene
// loading through the host's scene builders, and MonoBehaviour, coroutines, Time, Application,
// Screen, Debug and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<MonoBehaviour, string>> invokes = new List<KeyValuePair<MonoBehaviour, string>>();
		internal static readonly List<float> invokeTimes = new List<float>();
		internal static readonly List<KeyValuePair<string, Action<string>>> scenes = new List<KeyValuePair<string, Action<string>>>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static string pendingLevel;
		internal static bool building;
		internal static float fixedAccum;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Message methods by name: any access, instance or static, on the script's own types.
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		// Calls the named method on one script; false when it has none.
		internal static bool Call(MonoBehaviour target, string name, object value, out object result)
		{
			result = null;
			MethodInfo[] found = Methods(target.GetType(), name);
			if (found.Length == 0) return false;
			MethodInfo m = found[0];
			if (found.Length > 1)
				m = found.FirstOrDefault(f => f.GetParameters().Length == 1 && value != null && f.GetParameters()[0].ParameterType.IsInstanceOfType(value))
					?? found.FirstOrDefault(f => f.GetParameters().Length == (value == null ? 0 : 1)) ?? m;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type p = ps[0].ParameterType;
				args = new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
			}
			try
			{
				result = m.Invoke(m.IsStatic ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message);
			}
			return true;
		}

		// A message: a method returning IEnumerator starts as a coroutine.
		internal static bool Message(Component c, string name, object value)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			object result;
			if ((object)mb == null || mb.destroyed || !Call(mb, name, value, out result)) return false;
			if (result is IEnumerator) StartRoutine(mb, (IEnumerator)result, null);
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool got = false;
			foreach (Component c in go.components.ToArray())
				got |= Message(c, name, value);
			return got;
		}

		internal static IEnumerable<Object> Find(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeFlag) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			return objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>();
		}

		// Awake (once) and OnEnable for the components of active objects.
		internal static void Wake(List<GameObject> gos)
		{
			foreach (GameObject go in gos)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c.destroyed || !go.activeFlag || !go.inScene || go.destroyed) continue;
					if (!c.awoken)
					{
						if (building) continue;
						c.awoken = true;
						Message(c, "Awake", null);
					}
					if (c is Behaviour) Refresh((Behaviour)c);
				}
			}
		}

		// Sends OnEnable/OnDisable when a behaviour's enabled-and-active state changes.
		internal static void Refresh(Behaviour b)
		{
			GameObject go = b.gameObject;
			bool on = b.enabled && b.awoken && !b.destroyed && go.activeFlag && go.inScene && !go.destroyed;
			if (on == b.isOn) return;
			b.isOn = on;
			if (!on && b is AudioSource) ((AudioSource)b).Stop();
			Message(b, on ? "OnEnable" : "OnDisable", null);
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour) Refresh((Behaviour)c);
				if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if ((object)go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				go.transform.SetParentLocal(null);
				objects.Remove(go);
				go.transform.destroyed = go.destroyed = true;
				return;
			}
			Component comp = o as Component;
			if ((object)comp != null)
			{
				Behaviour b = comp as Behaviour;
				if ((object)b != null && b.isOn)
				{
					b.isOn = false;
					Message(b, "OnDisable", null);
				}
				if (comp.awoken) Message(comp, "OnDestroy", null);
				if (comp is MonoBehaviour) ((MonoBehaviour)comp).StopAllCoroutines();
				comp.gameObject.components.Remove(comp);
			}
			o.destroyed = true;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeFlag)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (true)
			{
				bool more = false;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
				if (!more || co.done)
				{
					co.done = true;
					return;
				}
				object y = co.routine.Current;
				if (y is IEnumerator) y = StartRoutine(co.owner, (IEnumerator)y, null);
				if (y is Coroutine && ((Coroutine)y).done) continue;
				co.wait = y;
				co.frame = Time.frameCount;
				if (y is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			if (co.wait is AsyncOperation) return ((AsyncOperation)co.wait).isDone;
			if (co.wait is WaitForSeconds) return co.frame < Time.frameCount && Time.time >= co.until;
			return co.frame < Time.frameCount;
		}

		// One frame of `frame` seconds of real time.
		internal static void Frame(float frame)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += frame;
			float dt = Time.deltaTime = frame * Time.timeScale;
			Time.time += dt;
			Starts();
			fixedAccum += dt;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Step();
				Starts();
			}
			Time.deltaTime = dt;
			CallAll("Update");
			foreach (Coroutine co in routines.ToArray())
				if (!co.done && Ready(co)) Advance(co);
			routines.RemoveAll(co => co.done);
			for (int i = 0; i < invokes.Count; i++)
			{
				if (invokeTimes[i] > Time.time) continue;
				var inv = invokes[i];
				invokes.RemoveAt(i);
				invokeTimes.RemoveAt(i--);
				object result;
				if (inv.Key) Call(inv.Key, inv.Value, null, out result);
			}
			Animation.Step();
			CallAll("LateUpdate");
			CallAll("OnGUI");
			Input.EndFrame();
			foreach (var d in destroyQueue.ToArray())
			{
				if (d.Value > Time.time) continue;
				destroyQueue.Remove(d);
				if (d.Key) DestroyNow(d.Key);
			}
			foreach (AsyncOperation op in loads.ToArray())
			{
				if (++op.frames < 4)
				{
					op.progress = 0.3f * op.frames;
					continue;
				}
				loads.Remove(op);
				Load(op.level);
				op.progress = 1f;
				op.isDone = true;
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		static void Starts()
		{
			foreach (MonoBehaviour mb in Scripts())
			{
				if (!mb.isOn || mb.started) continue;
				mb.started = true;
				Message(mb, "Start", null);
			}
		}

		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in Scripts())
				if (mb.isOn && mb.started) Message(mb, name, null);
		}

		// The level takes the place of every object not kept; the builder makes the new scene,
		// whose objects then get Awake and OnEnable.
		internal static void Load(string level)
		{
			var scene = scenes.FirstOrDefault(s => Regex.IsMatch(level, "^(?:" + s.Key + ")$"));
			if (scene.Value == null)
			{
				Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			Application.loadedLevelName = level;
			building = true;
			try
			{
				scene.Value(level);
			}
			finally
			{
				building = false;
			}
			Wake(objects.ToList());
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartRoutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object result;
			if (!gameObject.activeFlag || !Engine.Call(this, methodName, value, out result) || !(result is IEnumerator))
				return Engine.StartRoutine(this, Empty(), null);
			return Engine.StartRoutine(this, (IEnumerator)result, methodName);
		}

		static IEnumerator Empty()
		{
			yield break;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Engine.routines)
				if (co.owner == this && co.name == methodName) co.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.routines)
				if ((object)co.owner == this) co.done = true;
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new KeyValuePair<MonoBehaviour, string>(this, methodName));
			Engine.invokeTimes.Add(Time.time + time);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal object wait;
		internal int frame;
		internal float until;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string level;
		internal int frames;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Only stored here: frames run only when the host steps them. Unity uses this value to cap
		/// its frame rate.
		/// </summary>
		public static int targetFrameRate { get; set; }
		public static NetworkReachability internetReachability { get { return Host.Reachability; } }

		public static void LoadLevel(string name)
		{
			Engine.pendingLevel = name;
		}

		/// <summary>
		/// The level loads on the fourth frame after the call, with progress going 0.3, 0.6 and
		/// 0.9, then 1. Unity loads in the background for however long it takes.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation { level = levelName };
			Engine.loads.Add(op);
			return op;
		}

		/// <summary>
		/// Only writes the URL to standard output, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL " + url);
		}
	}

	/// <summary>
	/// Has no ReachableViaCarrierDataNetwork (1), which Unity's enum has.
	/// </summary>
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640 unless the host sets them. Unity reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
	}

	public static class Debug
	{
		/// <summary>
		/// Each one writes a single line to standard output, with a prefix for warnings and errors.
		/// Unity writes to its own console and log file instead.
		/// </summary>
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object obj;
			return Engine.resources.TryGetValue(path, out obj) ? obj : null;
		}
	}
}
