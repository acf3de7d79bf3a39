// Stand-in for the engine's value types and services: Time, Random, Mathf, Debug, Color, vectors,
// Screen, the inspector attributes, yield instructions, Sprite and TextAsset, Resources and
// Application. Only the members the game's scripts call, and the few the host needs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		/// <summary>
		/// The result stays below max here, since NextDouble never reaches 1, while Unity's float
		/// Range can also return max itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static int Min(params int[] values) { int m = values[0]; foreach (int v in values) m = Math.Min(m, v); return m; }
		public static int Abs(int v) { return Math.Abs(v); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Math.Sign(target - current) * maxDelta;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }

		public static bool operator ==(Color x, Color y)
		{
			float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
			return dr * dr + dg * dg + db * db + da * da < 1e-10f;
		}

		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2; }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		/// <summary>
		/// Only the three angles are stored, as given, while Unity builds a real rotation and
		/// reports eulerAngles normalised to the 0 to 360 range, so Euler(-90, 0, 0) reads back as
		/// 270 there but as -90 here.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public enum SleepTimeout
	{
		NeverSleep = -1
	}

	public static class Screen
	{
		public static SleepTimeout sleepTimeout { get; set; }
	}

	[AttributeUsage(AttributeTargets.All)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.All)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8f) { } }
	[AttributeUsage(AttributeTargets.All)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		internal string method;
		internal object wait;
		internal float resumeAt;
		internal int stepFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;

		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		bool done;

		public float progress { get; internal set; }
		public virtual bool isDone { get { return done; } internal set { done = value; } }
	}

	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Puts an object where a build's Resources folder would hold it.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }

		internal static void Clear() { assets.Clear(); }

		public static Object Load(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset) && asset) return asset;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) return null;
			// Any file of that name in the Resources folder beside the program comes back as a
			// TextAsset holding its text, whatever its kind, where Unity returns the asset in its
			// own type.
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		/// <summary>
		/// Nothing is unloaded here; the operation is already done when it is returned.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Application
	{
		public static string identifier { get; set; } = "";
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return Engine.IsLoading; } }

		/// <summary>
		/// Only logs the address; no browser is opened, as Unity would do.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadSceneAsync(name); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }

		/// <summary>
		/// Every root object comes back, whatever scene this struct names, including those kept
		/// with DontDestroyOnLoad, which Unity lists under a separate scene instead.
		/// </summary>
		public GameObject[] GetRootGameObjects() { return Engine.roots.ToArray(); }

		public static bool operator ==(Scene a, Scene b) { return a.buildIndex == b.buildIndex; }
		public static bool operator !=(Scene a, Scene b) { return a.buildIndex != b.buildIndex; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return buildIndex; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }
		public static Scene GetSceneByBuildIndex(int index) { return new Scene { buildIndex = index }; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		public List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.UI
{
}
