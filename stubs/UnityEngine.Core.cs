// Stand-in for the engine's core (UnityEngine): objects, components, messages, coroutines, frames and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, this stub does not overload == for Object, so a destroyed object still
	/// compares unequal to null, and a check such as obj != null treats it as alive.
	/// </summary>
	public class Object
	{
		string _name;
		internal bool Destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be cloned here: any other Object, a component included, throws
			// this null message, whereas Unity clones a component's whole GameObject and returns
			// the copied component.
			var prefab = original as GameObject;
			if (prefab == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			return EngineHost.Build(() => prefab.Clone(null));
		}

		public static void Destroy(Object obj)
		{
			if (obj != null)
				EngineHost.DestroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			EngineHost.Kept.Add(target as GameObject ?? ((Component)target).gameObject);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		internal bool IsAsset;
		bool _active = true;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineHost.Roots.Add(this);
		}

		internal bool activeInHierarchy
		{
			get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool InScene
		{
			get { return !Destroyed && (transform.parent == null ? !IsAsset : transform.parent.gameObject.InScene); }
		}

		public void SetActive(bool value)
		{
			var was = activeInHierarchy;
			_active = value;
			if (!was && activeInHierarchy)
				EngineHost.AwakeTree(this);
			else if (was && !activeInHierarchy)
				EngineHost.StopCoroutinesIn(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			if (component is RectTransform rect)
			{
				rect.TakeOver(transform);
				Components[Components.IndexOf(transform)] = rect;
				rect.gameObject = this;
				transform = rect;
				return component;
			}
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			Components.Add(component);
			if (component is Transform)
				return;
			if (EngineHost.Building)
				EngineHost.ToAwake.Add(component);
			else if (activeInHierarchy && InScene)
				EngineHost.Awake(component);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (var component in Components)
				if (component is T found)
					return found;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that no active object carries gives null in this stub, unlike Unity, which
			// throws for a tag missing from its tag list.
			return EngineHost.ActiveObjects().FirstOrDefault(o => o.tag == tag);
		}

		internal GameObject Clone(Transform parent)
		{
			var copy = new GameObject(name) { tag = tag, _active = _active };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			foreach (var component in Components.Where(c => !(c is Transform)))
				copy.Attach(component.Copy());
			foreach (var child in transform.Children.ToList())
				child.gameObject.Clone(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool Awoken;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy()
		{
			// MemberwiseClone copies shallowly, so a copied component shares lists and other
			// reference fields with the original and still points at the original's objects;
			// Unity's Instantiate copies serialized fields and points references inside the cloned
			// hierarchy at the clones.
			var copy = (Component)MemberwiseClone();
			copy.Awoken = false;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		internal bool Started;

		public bool enabled { get; set; } = true;

		internal override Component Copy()
		{
			var copy = (Behaviour)base.Copy();
			copy.Started = false;
			return copy;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { Owner = this, Routine = routine };
			EngineHost.Coroutines.Add(coroutine);
			EngineHost.Step(coroutine);
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stopped = true;
		}
	}

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			// Only the parent's position is added; unlike Unity, the parent's rotation and scale
			// never change a child's world position, and rotation is never combined with the
			// parent's.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				var world = position;
				if (_parent != null)
					_parent.Children.Remove(this);
				else
					EngineHost.Roots.Remove(gameObject);
				_parent = value;
				if (value != null)
					value.Children.Add(this);
				else
					EngineHost.Roots.Add(gameObject);
				position = world;
			}
		}

		public int childCount { get { return Children.Count; } }

		public Transform GetChild(int index)
		{
			return Children[index];
		}

		internal void TakeOver(Transform old)
		{
			_parent = old._parent;
			if (_parent != null)
				_parent.Children[_parent.Children.IndexOf(old)] = this;
			Children = old.Children;
			foreach (var child in Children)
				child._parent = this;
			localPosition = old.localPosition;
			rotation = old.rotation;
			localScale = old.localScale;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal bool Done;
		internal bool Stopped;
		internal int ResumeFrame;
		internal float ResumeAt;
		internal Coroutine WaitingFor;

		internal bool Finished { get { return Done || Stopped; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// A fixed 1/30 s in this stub, unlike Unity, where it is the measured length of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size here; Unity reports the real screen or window.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Print(message == null ? "Null" : message.ToString());
		}
	}

	public static class Application
	{
		public static int loadedLevel { get { return EngineHost.LoadedLevel; } }
		public static string persistentDataPath { get; internal set; }

		public static void LoadLevel(int index)
		{
			EngineHost.PendingLevel = index;
		}

		public static void OpenURL(string url)
		{
			// Only prints the address; Unity hands it to the system to open.
			EngineHost.Print("open: " + url);
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			return Assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		/// <summary>
		/// In this stub a tap lasts one frame with phase Began only; in Unity a touch goes on
		/// through Moved or Stationary and then Ended.
		/// </summary>
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static Touch? CurrentTouch;
		internal static KeyCode CurrentKey;

		public static int touchCount { get { return CurrentTouch == null ? 0 : 1; } }

		public static Touch GetTouch(int index)
		{
			if (CurrentTouch == null || index != 0)
				throw new ArgumentException("Index out of bounds.");
			return CurrentTouch.Value;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key != KeyCode.None && key == CurrentKey;
		}
	}

	/// <summary>
	/// The engine's own loop, which the example and the tests drive: scenes by index, assets, frames,
	/// taps and keys. Every line the stand-ins print goes through Print and is kept in Output.
	/// </summary>
	public static class EngineHost
	{
		static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		internal static readonly List<GameObject> Roots = new List<GameObject>();
		internal static readonly HashSet<GameObject> Kept = new HashSet<GameObject>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Object> DestroyQueue = new List<Object>();
		internal static readonly List<Component> ToAwake = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
		internal static bool Building;
		internal static int? PendingLevel;
		internal static int LoadedLevel;
		static int _frame;
		static Vector2? _tap;
		static KeyCode _key;

		public static readonly List<string> Output = new List<string>();

		public static void Reset(string dataPath, int seed)
		{
			Scenes.Clear();
			Roots.Clear();
			Kept.Clear();
			Coroutines.Clear();
			DestroyQueue.Clear();
			ToAwake.Clear();
			Resources.Assets.Clear();
			Output.Clear();
			PendingLevel = null;
			LoadedLevel = 0;
			_frame = 0;
			_tap = null;
			_key = KeyCode.None;
			Time.time = 0;
			Input.CurrentTouch = null;
			Input.CurrentKey = KeyCode.None;
			Random.Generator = new System.Random(seed);
			Application.persistentDataPath = dataPath;
			PlayerPrefs.Forget();
			Social.Active = null;
		}

		public static void AddScene(int index, Action build)
		{
			Scenes[index] = build;
		}

		/// <summary>A GameObject kept as an asset under path, outside the scene: its components do not wake.</summary>
		public static GameObject AddPrefab(string path)
		{
			var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { IsAsset = true };
			Roots.Remove(prefab);
			Resources.Assets[path] = prefab;
			return prefab;
		}

		public static void AddAsset(string path, Object asset)
		{
			Resources.Assets[path] = asset;
		}

		public static void LoadScene(int index)
		{
			foreach (var root in Roots.Where(r => !Kept.Contains(r)).ToList())
				DestroyNow(root);
			LoadedLevel = index;
			Build(() => { Scenes[index](); return null; });
		}

		public static void Tap(Vector2 screenPoint)
		{
			_tap = screenPoint;
		}

		public static void PressKey(KeyCode key)
		{
			_key = key;
		}

		public static void RunSeconds(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
				RunFrame();
		}

		public static IEnumerable<GameObject> ActiveObjects()
		{
			return Roots.ToList().SelectMany(Tree).Where(o => o.activeInHierarchy);
		}

		public static void Print(string line)
		{
			Output.Add(line);
			Console.WriteLine(line);
		}

		static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (var child in root.transform.Children.ToList())
				foreach (var o in Tree(child.gameObject))
					yield return o;
		}

		static void RunFrame()
		{
			_frame++;
			Time.time += Time.deltaTime;
			Input.CurrentTouch = _tap == null ? (Touch?)null : new Touch { position = _tap.Value, phase = TouchPhase.Began };
			Input.CurrentKey = _key;
			_tap = null;
			_key = KeyCode.None;
			if (Input.CurrentTouch != null && Camera.main != null)
			{
				var ray = Camera.main.ViewportPointToRay(Camera.main.ScreenToViewportPoint(Input.CurrentTouch.Value.position));
				var hit = Physics.Hit(ray, true);
				if (hit != null)
				{
					// Both messages reach the hit object in the tap's own frame, before Update; in
					// Unity OnMouseUp waits for the release, normally in a later frame.
					SendAll(hit.gameObject, "OnMouseDown");
					SendAll(hit.gameObject, "OnMouseUp");
				}
			}
			foreach (var behaviour in Behaviours())
				StartOnce(behaviour);
			foreach (var behaviour in Behaviours())
			{
				if (!behaviour.gameObject.activeInHierarchy)
					continue;
				StartOnce(behaviour);
				if (behaviour.enabled && !behaviour.Destroyed)
					Send(behaviour, "Update");
			}
			foreach (var coroutine in Coroutines.ToList())
			{
				if (!coroutine.Finished && _frame >= coroutine.ResumeFrame && Time.time >= coroutine.ResumeAt
					&& (coroutine.WaitingFor == null || coroutine.WaitingFor.Finished))
					Step(coroutine);
			}
			Coroutines.RemoveAll(c => c.Finished);
			foreach (var obj in DestroyQueue.ToList())
				DestroyNow(obj);
			DestroyQueue.Clear();
			if (PendingLevel != null)
			{
				var level = PendingLevel.Value;
				PendingLevel = null;
				LoadScene(level);
			}
		}

		static List<Behaviour> Behaviours()
		{
			return ActiveObjects().SelectMany(o => o.Components.OfType<Behaviour>()).Where(b => b.Awoken).ToList();
		}

		static void StartOnce(Behaviour behaviour)
		{
			if (behaviour.enabled && !behaviour.Started && !behaviour.Destroyed)
			{
				behaviour.Started = true;
				Send(behaviour, "Start");
			}
		}

		internal static void Step(Coroutine coroutine)
		{
			coroutine.WaitingFor = null;
			try
			{
				if (!coroutine.Routine.MoveNext())
				{
					coroutine.Done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Report(e);
				coroutine.Done = true;
				return;
			}
			coroutine.ResumeFrame = _frame + 1;
			coroutine.ResumeAt = 0;
			if (coroutine.Routine.Current is WaitForSeconds wait)
				coroutine.ResumeAt = Time.time + wait.Seconds;
			else if (coroutine.Routine.Current is Coroutine nested)
				coroutine.WaitingFor = nested;
		}

		/// <summary>Runs build with waking put off, then wakes what it made, in the order it was made.</summary>
		internal static Object Build(Func<Object> build)
		{
			var outer = Building;
			Building = true;
			Object made = null;
			try
			{
				made = build();
			}
			finally
			{
				Building = outer;
			}
			if (!outer)
			{
				var toAwake = ToAwake.ToList();
				ToAwake.Clear();
				foreach (var component in toAwake)
					if (!component.Awoken && component.gameObject.activeInHierarchy && component.gameObject.InScene)
						Awake(component);
			}
			return made;
		}

		internal static void Awake(Component component)
		{
			component.Awoken = true;
			Send(component, "Awake");
		}

		internal static void AwakeTree(GameObject root)
		{
			if (Building || !root.InScene)
				return;
			foreach (var o in Tree(root).Where(o => o.activeInHierarchy).ToList())
				foreach (var component in o.Components.Where(c => !c.Awoken && !(c is Transform)).ToList())
					Awake(component);
		}

		internal static void StopCoroutinesIn(GameObject root)
		{
			var tree = new HashSet<GameObject>(Tree(root));
			foreach (var coroutine in Coroutines)
				if (tree.Contains(coroutine.Owner.gameObject))
					coroutine.Stopped = true;
		}

		static void DestroyNow(Object obj)
		{
			if (obj.Destroyed)
				return;
			if (obj is Component component)
			{
				component.Destroyed = true;
				component.gameObject.Components.Remove(component);
				foreach (var coroutine in Coroutines.Where(c => c.Owner == component))
					coroutine.Stopped = true;
				return;
			}
			var gameObject = (GameObject)obj;
			StopCoroutinesIn(gameObject);
			foreach (var o in Tree(gameObject).ToList())
			{
				o.Destroyed = true;
				foreach (var c in o.Components)
					c.Destroyed = true;
			}
			if (gameObject.transform.parent != null)
				gameObject.transform.parent.Children.Remove(gameObject.transform);
			else
				Roots.Remove(gameObject);
		}

		static void SendAll(GameObject target, string message)
		{
			foreach (var behaviour in target.Components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, message);
		}

		static void Send(Component component, string message)
		{
			var type = component.GetType();
			MethodInfo method;
			if (!Messages.TryGetValue((type, message), out method))
			{
				for (var t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				Messages[(type, message)] = method;
			}
			if (method == null)
				return;
			try
			{
				method.Invoke(component, null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		static void Report(Exception e)
		{
			var at = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
			Print("exception: " + e.GetType().Name + ": " + e.Message + " " + at);
		}
	}
}
