// Stand-in for the game engine's UnityEngine namespace, which these machines don't have: the members
// the game's scripts use, with the plainest behaviour that lets them run. Nothing is drawn and no
// contact is simulated; the host (example/) builds the scenes, steps the frames and hands in the
// input and the contacts through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Copy(original, null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Awake is sent to every script of the copy, including inactive ones, whereas Unity
			// wakes only those active in the hierarchy.
			foreach (MonoBehaviour m in copy.Tree().SelectMany(g => g.components).OfType<MonoBehaviour>())
				m.Send("Awake");
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent) {
			GameObject g = new GameObject(original.name) { tag = original.tag };
			g.transform.parent = parent;
			g.transform.localPosition = original.transform.localPosition;
			g.transform.localRotation = original.transform.localRotation;
			foreach (Component c in original.components.Where(c => !(c is Transform))) {
				// The copy is shallow: fields that point at objects inside the original keep
				// pointing there, whereas Unity redirects them to the matching objects of the
				// copy.
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = g;
				if (k is MonoBehaviour m)
					m.routines = new List<MonoBehaviour.Routine>();
				g.components.Add(k);
			}
			foreach (Transform child in original.transform.children)
				Copy(child.gameObject, g.transform);
			g.SetActive(original.activeSelf);
			return g;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null ? Host.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes here. No OnEnable, OnDisable or first Awake is sent, whereas Unity
		/// sends them when an object's activity changes.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour m)
				m.Send("Awake");
			return c;
		}

		// What a UI button or field does: calls the method on each of this object's scripts.
		public void SendMessage(string method, object value) {
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
				m.Send(method, value);
		}

		internal IEnumerable<GameObject> Tree() {
			return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
		}

		public static GameObject Find(string name) { return Host.Active().FirstOrDefault(g => g.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return Host.Active().FirstOrDefault(g => g.tag == tag); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal class Routine {
			public string name;
			public IEnumerator steps;
			public float wake;
			public int frame;
		}

		internal bool started;
		internal List<Routine> routines = new List<Routine>();

		public void StartCoroutine(IEnumerator routine) { Begin(routine, null); }
		public void StartCoroutine(string method) { Begin((IEnumerator)Method(method, 0).Invoke(this, null), method); }
		public void StopCoroutine(string method) { routines.RemoveAll(r => r.name == method); }
		public void Invoke(string method, float time) { Begin(Later(method, time), null); }

		IEnumerator Later(string method, float time) {
			yield return new WaitForSeconds(time);
			Send(method);
		}

		void Begin(IEnumerator steps, string name) {
			Routine r = new Routine { name = name, steps = steps };
			routines.Add(r);
			Resume(r);
		}

		/// <summary>
		/// The coroutines of a deactivated object pause and resume when it is active again, whereas
		/// Unity stops them on deactivation.
		/// </summary>
		internal void RunRoutines() {
			foreach (Routine r in routines.Where(r => r.wake <= Time.time && r.frame < Host.frame).ToList())
				if (routines.Contains(r))
					Resume(r);
		}

		void Resume(Routine r) {
			// Anything yielded other than WaitForSeconds, including a nested coroutine, waits only
			// one frame here, whereas Unity waits for a yielded coroutine to finish.
			if (!r.steps.MoveNext()) {
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.wake = Time.time + (wait == null ? 0 : wait.seconds);
			r.frame = Host.frame;
		}

		MethodInfo Method(string method, int arguments) {
			return GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == arguments);
		}

		internal void Send(string method, object value = null) {
			MethodInfo m = Method(method, value == null ? 0 : 1) ?? Method(method, 0);
			if (m != null)
				m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform up;
		Vector3 local;
		Quaternion localRot = Quaternion.identity;

		public Transform parent {
			get { return up; }
			// The local position is kept, so the object moves with its new parent, whereas Unity's
			// parent setter keeps the world position.
			set {
				if (up == null) Host.roots.Remove(gameObject); else up.children.Remove(this);
				up = value;
				if (up == null) Host.roots.Add(gameObject); else up.children.Add(this);
			}
		}
		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 position {
			get { return up == null ? local : up.position + up.rotation * local; }
			set { local = up == null ? value : up.rotation.Inverse() * (value - up.position); }
		}
		public Quaternion rotation {
			get { return up == null ? localRot : up.rotation * localRot; }
			set { localRot = up == null ? value : up.rotation.Inverse() * value; }
		}
		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
		public Vector3 InverseTransformPoint(Vector3 point) { return rotation.Inverse() * (point - position); }

		public void LookAt(Vector3 target) {
			N.Vector3 f = N.Vector3.Normalize((target - position).N);
			N.Vector3 right = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, f));
			N.Vector3 upward = N.Vector3.Cross(f, right);
			rotation = new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(
				right.X, right.Y, right.Z, 0, upward.X, upward.Y, upward.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal N.Vector3 N { get { return new N.Vector3(x, y, z); } }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float magnitude { get { return N.Length(); } }
		public Vector3 normalized { get { return magnitude == 0 ? zero : this / magnitude; } }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).N.LengthSquared() < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return N.GetHashCode(); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (Vector3)a == (Vector3)b; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 v && this == v; }
		public override int GetHashCode() { return ((Vector3)this).GetHashCode(); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		internal Quaternion(N.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
		N.Quaternion N { get { return new N.Quaternion(x, y, z, w); } }
		internal Quaternion Inverse() { return new Quaternion(System.Numerics.Quaternion.Inverse(N)); }

		public static Quaternion identity { get { return new Quaternion(System.Numerics.Quaternion.Identity); } }
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			return new Quaternion(System.Numerics.Quaternion.CreateFromAxisAngle(axis.normalized.N, angle * Mathf.Deg2Rad));
		}
		// Turns about z, then x, then y, as the engine does.
		public static Quaternion Euler(Vector3 e) {
			return new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(e.y * Mathf.Deg2Rad, e.x * Mathf.Deg2Rad, e.z * Mathf.Deg2Rad));
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.N * b.N); }
		public static Vector3 operator *(Quaternion q, Vector3 v) { return new Vector3(System.Numerics.Vector3.Transform(v.N, q.N)); }
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = MathF.PI / 180;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp01(float f) { return Math.Clamp(f, 0, 1); }

		// Gradient noise on a unit grid, 0 to 1, smooth in both directions.
		public static float PerlinNoise(float x, float y) {
			int ix = (int)MathF.Floor(x), iy = (int)MathF.Floor(y);
			float fx = x - ix, fy = y - iy, u = Fade(fx), v = Fade(fy);
			float a = Lerp(Gradient(ix, iy, fx, fy), Gradient(ix + 1, iy, fx - 1, fy), u);
			float b = Lerp(Gradient(ix, iy + 1, fx, fy - 1), Gradient(ix + 1, iy + 1, fx - 1, fy - 1), u);
			return Clamp01(Lerp(a, b, v) * 0.7f + 0.5f);
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
		static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
		static float Gradient(int x, int y, float dx, float dy) {
			uint h = (uint)(x * 374761393 + y * 668265263);
			h = (h ^ (h >> 13)) * 1274126177;
			float angle = (h & 0xffff) / 65536f * 2 * MathF.PI;
			return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen {
		/// <summary>
		/// The screen is always 1280 by 720 here, whatever the window's size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public enum KeyCode { None, Escape }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		internal static Touch[] touches = new Touch[0];
		internal static KeyCode key;
		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode code) { return key == code; }
	}

	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		/// <summary>
		/// A disabled camera is found too, whereas Unity's Camera.main takes only enabled cameras.
		/// </summary>
		public static Camera main { get { return Host.Active().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }

		// Half the view's height at a depth along the view.
		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2); }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Quaternion q = transform.rotation;
			float h = HalfHeight(p.z);
			return transform.position + q * new Vector3((p.x / Screen.width * 2 - 1) * h * aspect, (p.y / Screen.height * 2 - 1) * h, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = transform.rotation.Inverse() * (p - transform.position);
			float h = HalfHeight(v.z);
			return new Vector3((v.x / (h * aspect) + 1) / 2 * Screen.width, (v.y / h + 1) / 2 * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			return new Ray { origin = origin, direction = (ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - origin).normalized };
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class PhysicMaterial : Object { }

	// A box of the given size around its object's position.
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		public Vector3 size = Vector3.one;
	}

	/// <summary>
	/// A sphere here is the same axis-aligned box as any Collider, not a sphere with a radius.
	/// </summary>
	public class SphereCollider : Collider { }

	public class Collider2D : Component {
		public bool enabled = true;
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision {
		public GameObject gameObject;
	}

	public static class Physics {
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) {
			hit = new RaycastHit();
			float nearest = float.PositiveInfinity;
			N.Vector3 o = origin.N, d = N.Vector3.Normalize(direction.N);
			foreach (Collider c in Host.Active().Select(g => g.GetComponent<Collider>()).Where(c => c != null && c.enabled)) {
				N.Vector3 t1 = (c.transform.position.N - c.size.N / 2 - o) / d, t2 = (c.transform.position.N + c.size.N / 2 - o) / d;
				N.Vector3 near = N.Vector3.Min(t1, t2), far = N.Vector3.Max(t1, t2);
				float enter = Math.Max(near.X, Math.Max(near.Y, near.Z)), exit = Math.Min(far.X, Math.Min(far.Y, far.Z));
				if (enter <= exit && exit >= 0 && enter < nearest) {
					nearest = enter;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	public static class Physics2D {
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			// Returns the first active box that holds the origin, in scene order, and ignores the
			// direction, whereas Unity returns the first collider along the ray.
			return new RaycastHit2D { collider = Host.Active().Select(g => g.GetComponent<Collider2D>()).FirstOrDefault(c => c != null && c.enabled
				&& Math.Abs(origin.x - c.transform.position.x) <= c.size.x / 2 && Math.Abs(origin.y - c.transform.position.y) <= c.size.y / 2) };
		}
	}

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public float drag;

		/// <summary>
		/// Mass plays no part here: every body reacts as if its mass were 1.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			velocity = velocity + force * (mode == ForceMode.Force ? Time.deltaTime : 1);
		}

		// Pushes away from the position, weaker with distance; straight up from the body's own centre.
		public void AddExplosionForce(float force, Vector3 position, float radius) {
			Vector3 away = transform.position - position;
			AddForce((away == Vector3.zero ? Vector3.up : away.normalized) * force * Mathf.Clamp01(1 - away.magnitude / radius));
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true once set, whereas Unity clears it when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class Texture2D : Object {
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { name = texture.name }; }
	}

	public class Material : Object {
		public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// There is no network here: the download ends at once with a blank placeholder.
	public class WWW {
		public readonly Texture2D texture = new Texture2D(64, 64) { name = "blank" };
		public WWW(string url) { }
	}

	public class HideInInspector : Attribute { }

	public class TooltipAttribute : Attribute {
		public TooltipAttribute(string tooltip) { }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values are held in memory only and are lost when the run ends, whereas Unity keeps them
		/// on disk between runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void Save() { }
	}

	public static class Application {
		public static int targetFrameRate;
		public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
		public static void Quit() {
			Console.WriteLine("Application.Quit");
			Host.quit = true;
		}
	}

	public static class QualitySettings {
		public static int vSyncCount;
	}

	// For the host only: no script calls these.
	public static class Host {
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static int sceneToLoad = -1;
		internal static int frame;
		public static bool quit { get; internal set; }

		// Every object of the scene, active or not.
		public static IEnumerable<GameObject> Objects() { return roots.ToList().SelectMany(g => g.Tree()); }

		internal static IEnumerable<GameObject> Active() {
			return roots.Where(g => g.activeSelf).ToList().SelectMany(Active);
		}

		static IEnumerable<GameObject> Active(GameObject g) {
			return new[] { g }.Concat(g.transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => Active(c.gameObject)));
		}

		// Takes an object out of the scene, as a prefab: nothing runs on it and Find doesn't see it.
		public static GameObject Prefab(GameObject g) {
			roots.Remove(g);
			return g;
		}

		public static void Touch(TouchPhase phase, float x, float y) {
			Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
			Input.mousePosition = new Vector3(x, y, 0);
		}

		public static void Key(KeyCode key) { Input.key = key; }

		// A contact: OnTriggerEnter when the other's collider is a trigger, else OnCollisionEnter, or
		// OnCollisionExit when it ends.
		public static void Contact(GameObject body, GameObject other, bool ends) {
			Collider c = other.GetComponent<Collider>(), own = body.GetComponent<Collider>();
			if (c == null || !c.enabled || (own != null && !own.enabled))
				return;
			string message = ends ? "OnCollisionExit" : c.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
			// Only body receives the message, whereas Unity tells both sides. Leave sends
			// OnCollisionExit even for a trigger, whereas Unity sends OnTriggerExit.
			body.SendMessage(message, message == "OnTriggerEnter" ? (object)c : new Collision { gameObject = other });
		}

		// One frame of 1/60 s: FixedUpdate, the bodies' motion, Update, coroutines and Invokes that
		// are due, LateUpdate, each after the Start of scripts that haven't started; then this
		// frame's input is gone and a scene load is done.
		public static void Step() {
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			frame++;
			Run("FixedUpdate");
			// No gravity is applied here, whereas Unity pulls bodies that use gravity downward.
			foreach (Rigidbody body in Active().Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic)) {
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
				body.velocity = body.velocity * Math.Max(0, 1 - body.drag * Time.deltaTime);
			}
			Run("Update");
			Run(null);
			Run("LateUpdate");
			// Touches and keys last one frame only, so a held finger is not reported as Stationary
			// on later frames as it is in Unity.
			Input.touches = new Touch[0];
			Input.key = KeyCode.None;
			if (sceneToLoad >= 0) {
				// The old objects are dropped without OnDestroy, which Unity sends on a scene
				// change.
				roots.Clear();
				SceneManager.Loaded(sceneToLoad);
				sceneToLoad = -1;
			}
		}

		static void Run(string message) {
			if (message != "Start")
				Run("Start");
			foreach (MonoBehaviour m in Active().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) {
				if (!m.enabled || !m.gameObject.activeInHierarchy || m.started != (message != "Start"))
					continue;
				m.started = true;
				if (message == null)
					m.RunRoutines();
				else
					m.Send(message);
			}
		}
	}
}
