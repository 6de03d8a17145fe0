// Stand-in for the Unity engine's scripting API (UnityEngine): not Unity, only the members that the
// game's scripts and the start call, behaving as the engine documents them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool dead;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool destroyed { get { return dead; } }

		public static T Instantiate<T>(T original) where T : Object
		{
			var go = original as GameObject ?? (original as Component).gameObject;
			var copy = Engine.Clone(go);
			return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			Engine.Destroy(obj, t);
		}

		/// <summary>The components of that type on active objects, in the order the objects were made.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component).gameObject;
			go.transform.root.gameObject.kept = true;
		}

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
			foreach (var type in components.Where(t => t != typeof(RectTransform)))
				AddComponent(type);
		}

		/// <summary>An object outside the scene, as a prefab loaded from Resources is.</summary>
		internal static GameObject Asset(string name)
		{
			var go = new GameObject(name);
			Engine.objects.Remove(go);
			return go;
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Refresh(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		internal Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.type) == null)
					AddComponent(req.type);
			var c = Attach((Component)Activator.CreateInstance(type));
			if (c is MonoBehaviour mb)
				Engine.Refresh(mb);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public void SendMessage(string methodName)
		{
			foreach (var mb in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(mb, methodName);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		internal override bool destroyed { get { return owner == null || owner.dead; } }

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Start(this, routine);
			return new Coroutine();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.Stop(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}
	}

	/// <summary>Positions add up along the parents; rotation and scale of parents are not applied.</summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Vector3 lossyScale
		{
			get
			{
				var s = parent == null ? Vector3.one : parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		public Transform parent { get { return parentTransform; } }

		public Transform root { get { return parent == null ? this : parent.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Only direct children are matched, by exact name; Unity's Find/FindChild also takes a
		/// slash-separated path such as "a/b" down the hierarchy.
		/// </summary>
		public Transform FindChild(string n)
		{
			return children.FirstOrDefault(c => c.name == n);
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			var world = position;
			Detach();
			Attach(p);
			if (worldPositionStays)
				position = world;
			Engine.Refresh(gameObject);
		}

		internal void Detach()
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = null;
		}

		internal void Attach(Transform p)
		{
			parentTransform = p;
			if (p != null)
				p.children.Add(this);
		}

		internal virtual void CopyFrom(Transform t)
		{
			localPosition = t.localPosition;
			localScale = t.localScale;
			eulerAngles = t.eulerAngles;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			anchoredPosition = ((RectTransform)t).anchoredPosition;
			sizeDelta = ((RectTransform)t).sizeDelta;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override string ToString()
		{
			return string.Format("({0:F2}, {1:F2})", x, y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static float Distance(Vector3 a, Vector3 b)
		{
			var d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = Distance(current, target);
			if (distance <= maxDistanceDelta || distance == 0f)
				return target;
			return current + (target - current) * (maxDistanceDelta / distance);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString()
		{
			return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1); } }

		public override string ToString()
		{
			return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public static float Clamp01(float value)
		{
			return value < 0f ? 0f : value > 1f ? 1f : value;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>
		/// The same seed gives another sequence here than in Unity, because System.Random draws the
		/// numbers instead of Unity's own generator.
		/// </summary>
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>The int max is excluded.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts exactly 1/60 s here, so 60 frames are one second; in Unity deltaTime
		/// is the measured length of the last frame.
		/// </summary>
		public const float deltaTime = 1f / 60f;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed, writable screen size; in Unity these are read-only values taken from the device
		/// or window.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			// A null message throws here, because ToString is called on it; Unity logs the text
			// "Null" instead.
			Engine.Print(message.ToString());
		}
	}

	public static class Application
	{
		/// <summary>
		/// A writable folder under the system temp path; in Unity it is read-only and chosen per
		/// platform.
		/// </summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-data");

		public static int loadedLevel { get { return Engine.loadedLevel; } }

		/// <summary>The scene loads at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static void LoadLevel(int index)
		{
			Engine.LoadLevel(index);
		}

		public static void OpenURL(string url)
		{
			// Only prints the URL; Unity hands it to the system to open.
			Engine.Print("[open] " + url);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Loads from the Resources folder beside the build: the path has no extension.</summary>
	public static class Resources
	{
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			string dir = Path.Combine(folder, Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			string name = Path.GetFileNameWithoutExtension(file);
			// A .prefab gives an empty object that carries only the file's name, not the saved
			// contents Unity would load; any other file found first becomes a TextAsset.
			if (file.EndsWith(".prefab"))
				return GameObject.Asset(name);
			return new TextAsset { name = name, text = File.ReadAllText(file) };
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			var asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	/// <summary>The stand-in's speaker prints the name of each clip played.</summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Engine.Print("[sound] " + clip.name);
		}
	}

	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			// Unlike Unity, which returns the first enabled camera tagged MainCamera, this ignores
			// enabled and only needs the object to be active.
			get { return Engine.objects.Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var at = transform.position;
			// Treats the camera as orthographic and unrotated: screen x 540 of 720 with size 5 and
			// aspect 720/1280 = 0.5625 gives (0.75 - 0.5) * 2 * 5 * 0.5625 ≈ 1.41 world units
			// right of the camera.
			return new Vector3((p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect + at.x, (p.y / Screen.height - 0.5f) * 2f * orthographicSize + at.y, p.z);
		}
	}

	/// <summary>Touches come from the start: one touch is down and held for one frame.</summary>
	public static class Input
	{
		static bool down;

		public static Vector3 mousePosition { get; private set; }

		public static void Touch(float x, float y)
		{
			mousePosition = new Vector3(x, y);
			down = true;
		}

		internal static void EndFrame()
		{
			down = false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down && button == 0;
		}

		public static bool GetMouseButton(int button)
		{
			return down && button == 0;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Application.LoadLevel(sceneName);
		}
	}
}
