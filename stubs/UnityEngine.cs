// Stand-in for the Unity engine (UnityEngine), which is not rebuilt: a plain object tree with
// components, Instantiate and Destroy, Awake/Start/Update, coroutines and Invoke on simulated time,
// and the scenes that the player registers, loaded by index. Engine is the player's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || ((a is null || a.destroyed) && (b is null || b.destroyed));
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Only GameObjects can be cloned here: a component passed in fails the cast. Unity instead
		/// clones the component's object and returns the copied component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		/// <summary>
		/// Destruction takes effect, and OnDestroy runs, at once here. Unity waits until the end of
		/// the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
			{
				go.transform.Detach();
				Engine.roots.Remove(go);
				Engine.Tree(go).ForEach(o => { o.destroyed = true; o.components.ForEach(Engine.Kill); });
			}
			else
			{
				((Component)obj).gameObject.components.Remove((Component)obj);
				Engine.Kill((Component)obj);
			}
		}

		public static T FindObjectOfType<T>() where T : Object => Engine.Active().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		public List<Component> components = new List<Component>();

		internal GameObject(bool root) { }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			// Every object here gets a RectTransform, where Unity gives an object made in code a
			// plain Transform.
			AddComponent<RectTransform>();
			Engine.roots.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// This only sets the flag. Unlike Unity, no OnEnable or OnDisable runs.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (!Engine.building && c is MonoBehaviour m)
				Engine.Awake(m);
			return c;
		}

		/// <summary>
		/// Matches the name alone. Unity also accepts a path with slashes.
		/// </summary>
		public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);

		public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(o => o.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal virtual Component Clone() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override Component Clone()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Clone();
			copy.awoken = copy.started = false;
			return copy;
		}

		public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Routine { owner = this, method = methodName, at = Time.time + time });
	}

	public class Transform : Component
	{
		public Transform parent { get; private set; }
		public List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			// Adds up local positions along the parent chain and ignores the parents' rotation and
			// scale, which Unity applies.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		internal override Component Clone()
		{
			Transform copy = (Transform)base.Clone();
			copy.parent = null;
			copy.children = new List<Transform>();
			return copy;
		}

		/// <summary>
		/// Searches only direct children by exact name. Unity also accepts a path.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

		internal void Detach()
		{
			parent?.children.Remove(this);
			parent = null;
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 world = position;
			Detach();
			Engine.roots.Remove(gameObject);
			parent = p;
			if (p == null)
				Engine.roots.Add(gameObject);
			else
				p.children.Add(this);
			if (worldPositionStays)
				position = world;
		}

		/// <summary>
		/// Throws for a root object, whose parent is null. Unity returns its index among the scene
		/// roots.
		/// </summary>
		public int GetSiblingIndex() => parent.children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			parent.children.Remove(this);
			parent.children.Insert(Math.Min(index, parent.children.Count), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			// This is localPosition itself, with anchors ignored; in Unity it is measured from the
			// anchors.
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	/// <summary>The player's side of the stand-in: the scene, frames, keys and scene loading.</summary>
	public static class Engine
	{
		public class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string method;
			public float at;
			public int frame;
		}

		public static List<GameObject> roots = new List<GameObject>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool quit;
		internal static bool building;
		internal static int frame;
		internal static List<Routine> routines = new List<Routine>(), invokes = new List<Routine>();
		internal static AsyncOperation pending;
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();

		public static void Reset()
		{
			roots.ToList().ForEach(Object.Destroy);
			routines.Clear();
			invokes.Clear();
			scenes.Clear();
			keysDown.Clear();
			pending = null;
			quit = false;
			Time.time = 0;
		}

		public static void RegisterScene(int index, Action build) => scenes[index] = build;

		/// <summary>Keeps a built object out of the scene, as a prefab asset: it never runs.</summary>
		public static GameObject Asset(GameObject go)
		{
			roots.Remove(go);
			return go;
		}

		public static void LoadScene(int index)
		{
			roots.ToList().ForEach(Object.Destroy);
			building = true;
			try { scenes[index](); }
			finally { building = false; }
			// Awake runs for every object in the new scene, including inactive ones. Unity waits
			// until an object is first active.
			roots.ToList().ForEach(r => Tree(r).ForEach(AwakeAll));
		}

		public static void Frame(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
				if (Live(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
				if (Live(b))
					Call(b, "Update");
			foreach (Routine r in routines.ToList())
				if (r.frame < frame && r.at <= Time.time + 0.0001f)
				{
					routines.Remove(r);
					if (!r.owner.destroyed)
						Step(r);
				}
			foreach (Routine r in invokes.Where(i => i.at <= Time.time + 0.0001f).ToList())
			{
				invokes.Remove(r);
				if (!r.owner.destroyed)
					Call(r.owner, r.method);
			}
			keysDown.Clear();
			if (pending != null && pending.allowSceneActivation)
			{
				AsyncOperation op = pending;
				pending = null;
				LoadScene(op.sceneBuildIndex);
			}
		}

		/// <summary>The object and all below it, parents first.</summary>
		public static List<GameObject> Tree(GameObject go)
		{
			List<GameObject> all = new List<GameObject> { go };
			for (int i = 0; i < all.Count; i++)
				all.AddRange(all[i].transform.children.Select(c => c.gameObject));
			return all;
		}

		/// <summary>The scene's active objects in drawing order, parents first.</summary>
		public static IEnumerable<GameObject> Active(GameObject go = null)
		{
			foreach (GameObject o in go == null ? roots.ToList() : go.transform.children.Select(c => c.gameObject).ToList())
				if (o.activeSelf)
				{
					yield return o;
					foreach (GameObject c in Active(o))
						yield return c;
				}
		}

		static List<MonoBehaviour> Behaviours() => Active().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

		static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> tree = Tree(original);
			foreach (GameObject o in tree)
			{
				GameObject copy = new GameObject(false) { name = o.name, tag = o.tag, activeSelf = o.activeSelf };
				map[o] = copy;
				foreach (Component c in o.components)
				{
					Component cc = c.Clone();
					map[c] = cc;
					copy.components.Add(cc);
				}
			}
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object mapped))
							f.SetValue(c, mapped);
			foreach (GameObject o in tree)
				foreach (Transform child in o.transform.children)
					((Transform)map[child]).SetParent(((GameObject)map[o]).transform, false);
			GameObject root = (GameObject)map[original];
			root.name += "(Clone)";
			roots.Add(root);
			if (!building)
				Tree(root).ForEach(AwakeAll);
			return root;
		}

		static void AwakeAll(GameObject o) => o.components.OfType<MonoBehaviour>().ToList().ForEach(Awake);

		internal static void Awake(MonoBehaviour m)
		{
			if (m.awoken)
				return;
			m.awoken = true;
			Call(m, "Awake");
		}

		internal static void Kill(Component c)
		{
			if (c.destroyed)
				return;
			c.destroyed = true;
			if (c is MonoBehaviour m && m.awoken)
				Call(m, "OnDestroy");
		}

		internal static void Step(Routine r)
		{
			if (!r.body.MoveNext())
				return;
			r.frame = frame;
			r.at = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
			routines.Add(r);
		}

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static void Call(MonoBehaviour b, string name)
		{
			(Type, string) key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try { m?.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float unscaledDeltaTime => deltaTime;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Simulated time, not the real clock that Unity uses.
		/// </summary>
		public static float realtimeSinceStartup => time;
	}

	public enum KeyCode { Escape, A, P, L }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
	}

	public static class Application
	{
		/// <summary>
		/// The program's own folder, not the game data folder that Unity gives.
		/// </summary>
		public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string persistentDataPath = dataPath;

		public static void Quit()
		{
			Console.WriteLine("Application quit");
			Engine.quit = true;
		}

		public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);

		/// <summary>A renderer's stand-in: writes a blank placeholder file at that path.</summary>
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, new byte[0]);
			Console.WriteLine($"screenshot {Screen.width}x{Screen.height} written: {filename}");
		}
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;

		/// <summary>
		/// The fullscreen argument is ignored.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("Debug: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void Break() => Console.WriteLine("Debug.Break: paused");
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Mathf
	{
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? this / m : zero;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0, 1);
			return a + (b - a) * t;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double half = angle * Math.PI / 360;
			Vector3 n = axis / axis.magnitude * (float)Math.Sin(half);
			return new Quaternion { x = n.x, y = n.y, z = n.z, w = (float)Math.Cos(half) };
		}
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;

		public void Play() => Console.WriteLine((loop ? "music: " : "sound: ") + clip?.name + (AudioListener.volume == 0 ? " (muted)" : ""));
	}

	public class Animator : Behaviour
	{
		public string state;
		public Dictionary<string, bool> bools = new Dictionary<string, bool>();

		internal override Component Clone()
		{
			Animator copy = (Animator)base.Clone();
			copy.bools = new Dictionary<string, bool>(bools);
			return copy;
		}

		/// <summary>
		/// Only records the state name. No animation plays, unlike in Unity.
		/// </summary>
		public void Play(string stateName) { state = stateName; }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	public class Camera : Behaviour { }

	/// <summary>
	/// Yielding this resumes at the next frame, as every yield but WaitForSeconds does here. Unity
	/// resumes it at the end of the same frame.
	/// </summary>
	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		internal int sceneBuildIndex;
		public bool allowSceneActivation = true;
		/// <summary>Scenes load at once here, so a load held back from activating stands at 0.9.</summary>
		public float progress = 0.9f;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Ignored here. Unlike Unity, adding a component does not add the components it requires.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public static class RectTransformUtility
	{
		/// <summary>The screen point relative to the rectangle's pivot (no camera projection here).</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = new Vector2(screenPoint.x - rect.position.x, screenPoint.y - rect.position.y);
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// The whole scene is swapped at the end of the next Frame that allows activation, rather
		/// than loaded in the background over several frames as in Unity.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.pending = new AsyncOperation { sceneBuildIndex = sceneBuildIndex };
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public float fillAmount = 1;
		public RectTransform rectTransform => (RectTransform)transform;

		/// <summary>Placeholder art has no size of its own, so the rectangle keeps its size.</summary>
		public void SetNativeSize() { }
	}

	public class Text : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
		public Camera pressEventCamera;
	}

	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
