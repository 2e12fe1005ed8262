// Stand-in for the engine's built-in components (UnityEngine): camera, physics, renderers, particles, sound,
// animator and PlayerPrefs. Nothing is drawn or heard: sounds print what they play.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor = Color.grey;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				return EngineHost.ActiveObjects().Where(o => o.tag == "MainCamera")
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			var centre = transform.position;
			return new Ray(new Vector3(centre.x + (position.x - 0.5f) * 2 * orthographicSize * aspect,
				centre.y + (position.y - 0.5f) * 2 * orthographicSize, centre.z), new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var centre = transform.position;
			return new Vector3(((position.x - centre.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
				((position.y - centre.y) / (2 * orthographicSize) + 0.5f) * Screen.height, position.z - centre.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;

		public Transform transform { get { return collider.transform; } }
	}

	/// <summary>A box of size 1 x 1 around its object's position.</summary>
	public class Collider : Behaviour
	{
		internal bool Holds(Vector3 point)
		{
			var centre = transform.position;
			// Ignores size and scale: every collider here is a unit square in x and y at any
			// depth, unlike Unity's, which uses its size and the object's scale.
			return Math.Abs(point.x - centre.x) <= 0.5f && Math.Abs(point.y - centre.y) <= 0.5f;
		}
	}

	public sealed class BoxCollider : Collider
	{
	}

	public sealed class BoxCollider2D : Collider
	{
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			var hit = Hit(ray, false);
			hitInfo = new RaycastHit { collider = hit };
			return hit != null;
		}

		/// <summary>The enabled collider nearest the ray's origin whose box holds the ray; 2D ones only when asked.</summary>
		internal static Collider Hit(Ray ray, bool include2D)
		{
			// The ray's direction is ignored here: a collider is hit when its square holds the
			// origin, and the lowest z wins, whereas Unity casts along the direction.
			return EngineHost.ActiveObjects().SelectMany(o => o.Components.OfType<Collider>())
				.Where(c => c.enabled && (include2D || c is BoxCollider) && c.Holds(ray.origin))
				.OrderBy(c => c.transform.position.z).FirstOrDefault();
		}
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshRenderer : Renderer
	{
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	/// <summary>Stops once a second has passed since it was made.</summary>
	public sealed class ParticleSystem : Component
	{
		const float Duration = 1;
		float _startTime;

		/// <summary>
		/// Reports stopped one second after Awake, whether or not it played, unlike Unity, which
		/// follows the system's duration and play state.
		/// </summary>
		public bool isStopped { get { return Time.time - _startTime >= Duration; } }

		void Awake()
		{
			_startTime = Time.time;
		}
	}

	public sealed class AudioClip : Object
	{
	}

	/// <summary>A clip that does not loop plays for one second.</summary>
	public sealed class AudioSource : Behaviour
	{
		float _playedAt;
		bool _playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1;
		/// <summary>
		/// A clip that does not loop counts as playing for one second whatever its length, where
		/// Unity plays it to the clip's end.
		/// </summary>
		public bool isPlaying { get { return _playing && (loop || Time.time - _playedAt < 1); } }

		public void Play()
		{
			_playing = true;
			_playedAt = Time.time;
			EngineHost.Print("sound: play " + clip.name);
		}

		public void Stop()
		{
			_playing = false;
			EngineHost.Print("sound: stop " + clip.name);
		}
	}

	public struct AnimatorStateInfo
	{
	}

	public abstract class StateMachineBehaviour
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	/// <summary>
	/// Bool parameters and states named after them: a state is entered when its parameter is true and it
	/// is not the current one, and left when its length has passed.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		sealed class State
		{
			public string Name;
			public float Length;
			public StateMachineBehaviour[] Behaviours;
		}

		readonly Dictionary<string, bool> _parameters = new Dictionary<string, bool>();
		readonly List<State> _states = new List<State>();
		State _current;
		float _enteredAt;

		public void AddState(string name, float length, params StateMachineBehaviour[] behaviours)
		{
			_states.Add(new State { Name = name, Length = length, Behaviours = behaviours });
		}

		public void SetBool(string name, bool value)
		{
			_parameters[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return _parameters.TryGetValue(name, out value) && value;
		}

		void Update()
		{
			if (_current != null && Time.time - _enteredAt >= _current.Length)
				Leave();
			var next = _states.FirstOrDefault(s => s != _current && GetBool(s.Name));
			if (next == null)
				return;
			if (_current != null)
				Leave();
			_current = next;
			_enteredAt = Time.time;
			foreach (var behaviour in next.Behaviours)
				behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
		}

		void Leave()
		{
			var left = _current;
			_current = null;
			foreach (var behaviour in left.Behaviours)
				behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
		}
	}

	/// <summary>Whole numbers by key, kept in a file in persistentDataPath so that a new start remembers them.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> _values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (_values == null)
					_values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				return _values;
			}
		}

		internal static void Forget()
		{
			_values = null;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			// Written to the file on every SetInt, where Unity writes on Save or on quitting.
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}
}
