// Stand-in for the Unity engine's runtime: not Unity, only a plain frame loop that lets the
// game's scripts run. It keeps the scene's objects, calls the scripts' messages the way the engine
// documents them (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), runs coroutines and
// Invoke, loads scenes that the start builds in code, and moves bodies in plain 2D physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Where everything the engine and the scripts print goes.</summary>
		public static Action<string> Output = Console.WriteLine;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static double time;
		internal static int frame;
		internal static int loadedLevel = -1;
		static bool building;
		static int pendingLevel = -1;
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; public double at; public bool done; }
		class Invocation { public MonoBehaviour owner; public string method; public double at; public float repeat; }

		internal static void Print(string text)
		{
			Output(text);
		}

		/// <summary>Registers the scenes in build order; each builder creates its scene's objects.</summary>
		public static void SetScenes(params KeyValuePair<string, Action>[] builders)
		{
			scenes.Clear();
			scenes.AddRange(builders);
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Frame()
		{
			frame++;
			time += Time.deltaTime;
			foreach (var mb in Behaviours())
				if (mb.live && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			Physics2D.Step();
			foreach (var mb in Behaviours())
				if (mb.live && mb.started)
					Call(mb, "Update");
			foreach (var r in routines.ToList())
				if (!r.done && frame >= r.frame && time >= r.at - 1e-6)
					Step(r);
			routines.RemoveAll(r => r.done);
			foreach (var i in invocations.ToList())
			{
				if (!invocations.Contains(i) || time < i.at - 1e-6)
					continue;
				if (i.repeat > 0)
					i.at += i.repeat;
				else
					invocations.Remove(i);
				if (!i.owner.destroyed)
					Call(i.owner, i.method);
			}
			Input.EndFrame();
			foreach (var d in destroyQueue.ToList())
				if (d.Value <= time + 1e-6)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			if (pendingLevel >= 0)
				Load();
		}

		/// <summary>Runs frames for that many seconds.</summary>
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds * 60); n > 0; n--)
				Frame();
		}

		/// <summary>For the tests: destroys every object, kept ones too, and starts the clock again.</summary>
		public static void Reset()
		{
			while (objects.Count > 0)
				DestroyNow(objects[0].transform.root.gameObject);
			routines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			touching.Clear();
			pendingLevel = loadedLevel = -1;
			time = frame = 0;
			Input.EndFrame();
			Social.Reset();
			Heyzap.HZIncentivizedAd.Reset();
			Facebook.Unity.FB.Reset();
		}

		internal static void LoadLevel(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
				Print("error: no scene named " + name);
			else
				pendingLevel = index;
		}

		internal static void LoadLevel(int index)
		{
			pendingLevel = index;
		}

		static void Load()
		{
			foreach (var go in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
				DestroyNow(go);
			loadedLevel = pendingLevel;
			pendingLevel = -1;
			building = true;
			try
			{
				scenes[loadedLevel].Value();
			}
			finally
			{
				building = false;
			}
			foreach (var go in objects.Where(o => o.transform.parent == null).ToList())
				Refresh(go);
		}

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		}

		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToList())
				foreach (var g in Subtree(child.gameObject))
					yield return g;
		}

		/// <summary>Calls Awake and OnEnable, or OnDisable, on the scripts whose state changed.</summary>
		internal static void Refresh(GameObject go)
		{
			if (building)
				return;
			foreach (var g in Subtree(go).ToList())
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
					Refresh(mb);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (building)
				return;
			bool run = !mb.destroyed && mb.gameObject.activeInHierarchy && mb.enabled;
			if (run && !mb.live)
			{
				if (!mb.awoken)
				{
					mb.awoken = true;
					Call(mb, "Awake");
					if (mb.destroyed || !mb.gameObject.activeInHierarchy)
						return;
				}
				mb.live = true;
				Call(mb, "OnEnable");
			}
			else if (!run && mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable");
				foreach (var r in routines)
					if (r.owner == mb)
						r.done = true;
			}
		}

		internal static void DestroyNow(Object target)
		{
			var go = target as GameObject;
			// Only a GameObject is destroyed here; any other object passed in is ignored. Unity's
			// Destroy, given a component, removes just that component.
			if (go == null || go.dead)
				return;
			var all = Subtree(go).ToList();
			foreach (var g in all)
				g.dead = true;
			foreach (var g in all)
			{
				foreach (var mb in g.components.OfType<MonoBehaviour>())
				{
					Refresh(mb);
					if (mb.awoken)
						Call(mb, "OnDestroy");
				}
				objects.Remove(g);
				invocations.RemoveAll(i => i.owner.gameObject == g);
			}
			go.transform.Detach();
		}

		internal static void Destroy(Object target, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, double>(target, time + delay));
		}

		/// <summary>Calls a script's method by name, as the engine sends messages; a thrown exception is printed.</summary>
		internal static bool Call(MonoBehaviour mb, string name, params object[] args)
		{
			var type = mb.GetType();
			string key = type.FullName + "." + name + "/" + args.Length;
			if (!methods.TryGetValue(key, out var method))
			{
				for (var t = type; method == null && t != null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
				methods[key] = method;
			}
			if (method == null)
				return false;
			try
			{
				method.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Print("error: " + e.InnerException);
			}
			return true;
		}

		internal static void Start(MonoBehaviour owner, IEnumerator steps)
		{
			var r = new Routine { owner = owner, steps = steps };
			routines.Add(r);
			Step(r);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator steps)
		{
			foreach (var r in routines)
				if (r.owner == owner && r.steps == steps)
					r.done = true;
		}

		static void Step(Routine r)
		{
			try
			{
				if (!r.steps.MoveNext())
				{
					r.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				r.done = true;
				Print("error: " + e);
				return;
			}
			r.frame = frame + 1;
			r.at = r.steps.Current is WaitForSeconds wait ? time + wait.seconds : 0;
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, at = time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == owner && i.method == method);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Any(i => i.owner == owner && i.method == method);
		}

		/// <summary>Sends a collision or trigger message to the live scripts on a body's object.</summary>
		internal static void Contact(Collider2D body, Collider2D other)
		{
			var key = new KeyValuePair<Collider2D, Collider2D>(body, other);
			if (!Physics2D.Overlap(body, other))
			{
				touching.Remove(key);
				return;
			}
			if (!touching.Add(key))
				return;
			bool trigger = body.isTrigger || other.isTrigger;
			foreach (var mb in body.gameObject.components.OfType<MonoBehaviour>().ToList())
				if (mb.live)
				{
					// Only the Enter messages are sent, once for each new overlap. Unlike Unity,
					// no Stay or Exit message is ever sent, so OnCollisionExit2D and
					// OnTriggerExit2D never run.
					if (trigger)
						Call(mb, "OnTriggerEnter2D", other);
					else
						Call(mb, "OnCollisionEnter2D", new Collision2D(other));
				}
		}

		/// <summary>Clones a hierarchy with its components, pointing references inside it at the clones.</summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(original, map, null);
			copy.name = original.name + "(Clone)";
			// Only public fields are copied to the clones. Unity's Instantiate also copies private
			// fields marked SerializeField, which stay at their defaults here.
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform))
					foreach (var field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
						field.SetValue(pair.Value, Remap(field.GetValue(from), map));
			Refresh(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject from, Dictionary<Object, Object> map, Transform parent)
		{
			var to = from.transform is RectTransform ? new GameObject(from.name, typeof(RectTransform)) : new GameObject(from.name);
			map[from] = to;
			map[from.transform] = to.transform;
			to.tag = from.tag;
			to.active = from.activeSelf;
			to.transform.CopyFrom(from.transform);
			if (parent != null)
				to.transform.Attach(parent);
			foreach (var c in from.components.Where(c => !(c is Transform)))
				map[c] = to.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (var child in from.transform.children)
				CloneTree(child.gameObject, map, to.transform);
			return to;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out var mapped))
				return mapped;
			if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			return value;
		}
	}
}
