// Stand-in for the engine's player loop: the messages (Awake, OnEnable, Start, Update, ...), the
// serializer's defaults and copies, coroutines, deferred destruction and scene loading. The host
// drives it one frame at a time with RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string loadingScene;
		static AsyncOperation loadOperation;
		static float loadStart;

		/// <summary>Exceptions thrown by game code inside a message or coroutine, as the console shows them.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>Simulated seconds that an asynchronous scene load takes.</summary>
		public static float sceneLoadTime = 2f;

		internal static int activeScene;
		internal static int frameCount;

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		/// <summary>Builds a registered scene at once, as the player does with the first scene.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject root in roots.ToArray())
				if (!kept.Contains(root)) DestroyNow(root);
			// An unregistered name gives index -1 and so an exception on the next line, where
			// Unity logs an error and loads nothing.
			activeScene = SceneIndex(name);
			scenes[activeScene].Value();
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			loadingScene = name;
			loadStart = Time.time;
			loadOperation = new AsyncOperation();
			return loadOperation;
		}

		internal static bool IsLoading { get { return loadingScene != null; } }

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void RunFrame(float deltaTime)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			AudioSource.Advance(deltaTime);
			StartPending();
			Broadcast("Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.stepFrame < frameCount && Ready(co)) Step(co);
			Broadcast("LateUpdate");
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.wait is WaitForEndOfFrame) Step(co);
			foreach (Object o in toDestroy.ToArray())
			{
				if (o is GameObject go) DestroyNow(go);
				else if (o is Component c) DestroyComponent(c);
			}
			toDestroy.Clear();
			coroutines.RemoveAll(co => co.done);
			if (loadingScene != null)
			{
				// Progress follows simulated time, capped at 0.9 until sceneLoadTime seconds have
				// passed, so every load takes the same time whatever the scene holds; with 2
				// seconds and 0.5 elapsed, progress reads 0.25.
				loadOperation.progress = Math.Min(0.9f, (Time.time - loadStart) / sceneLoadTime);
				if (Time.time - loadStart >= sceneLoadTime)
				{
					string name = loadingScene;
					LoadScene(name);
					loadingScene = null;
					loadOperation.progress = 1f;
					loadOperation.isDone = true;
				}
			}
		}

		/// <summary>Runs Start on each behaviour that has become active and not yet started, as before a frame's input.</summary>
		public static void StartPending()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.live && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		/// <summary>Sends a message with arguments to every live behaviour, as the player does for OnApplicationPause and OnApplicationQuit.</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.destroyed) Call(mb, message, args);
		}

		/// <summary>A new play session: every object gone, static events and instances cleared, time and prefs reset.</summary>
		public static void Reset()
		{
			kept.Clear();
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			scenes.Clear();
			exceptions.Clear();
			loadingScene = null;
			frameCount = 0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			PlayerPrefs.Reset();
			Resources.Clear();
			foreach (Type type in typeof(Engine).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters) continue;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!f.IsLiteral && !f.IsInitOnly && (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType)))
						f.SetValue(null, null);
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && mb.started && !mb.destroyed) Call(mb, message);
		}

		// Messages

		internal static object Call(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		static void Report(Exception e)
		{
			exceptions.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		// Activation

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			ApplyDefaults(c, 0);
			go.components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			return c;
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awake)
			{
				mb.awake = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.live = true;
				Call(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (!mb.live) return;
			mb.live = false;
			Call(mb, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy == wasActive) return;
			if (wasActive) Deactivate(go);
			else Activate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				Wake(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
					StopCoroutines(mb, null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb)) return;
			if (mb.enabled) Wake(mb);
			else Sleep(mb);
		}

		// Destruction

		internal static void Destroy(Object o)
		{
			if (o) toDestroy.Add(o);
		}

		internal static void DontDestroyOnLoad(Object o)
		{
			// A child is not refused here: its root is kept instead, with the whole tree under it,
			// while Unity warns that only root objects can be kept.
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			kept.Add(go);
		}

		/// <summary>
		/// Destruction sends OnDisable to active behaviours but never OnDestroy, which Unity sends
		/// to each destroyed behaviour whose object had been active.
		/// </summary>
		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			if (go.activeInHierarchy) Deactivate(go);
			go.transform.Detach();
			kept.Remove(go);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) Forget(mb);
			}
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				Sleep(mb);
				Forget(mb);
			}
			c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			behaviours.Remove(mb);
			StopCoroutines(mb, null);
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, method = methodName };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && (methodName == null || co.method == methodName)) co.done = true;
		}

		static bool Ready(Coroutine co)
		{
			object wait = co.wait;
			if (wait == null) return true;
			// WaitForSecondsRealtime is timed on simulated Time.time, just like WaitForSeconds,
			// where Unity counts real unscaled time.
			if (wait is WaitForSeconds || wait is WaitForSecondsRealtime) return Time.time >= co.resumeAt - 0.0001f;
			if (wait is Coroutine inner) return inner.done;
			if (wait is AsyncOperation op) return op.isDone;
			return !(wait is WaitForEndOfFrame);
		}

		static void Step(Coroutine co)
		{
			co.stepFrame = frameCount;
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				Report(e);
				return;
			}
			co.wait = co.routine.Current;
			if (co.wait is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
			else if (co.wait is WaitForSecondsRealtime wr) co.resumeAt = Time.time + wr.seconds;
			else if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested, null);
		}

		// Serialization: defaults for new components and copies for Instantiate

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			// Only classes from this assembly are walked, so fields a component inherits from a
			// class in another assembly are neither defaulted nor copied by Instantiate, unlike
			// Unity's serializer.
			for (Type t = type; t != null && t != typeof(object) && t.Assembly == typeof(Engine).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Engine).Assembly
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static void ApplyDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
				else if (IsSerializableClass(t))
				{
					object value = Activator.CreateInstance(t, true);
					ApplyDefaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(source, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (!(pair.Key is Component from) || from is Transform) continue;
				foreach (FieldInfo f in SerializedFields(from.GetType()))
					f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
			}
			copy.name = source.name + "(Clone)";
			copy.transform.parent = parent;
			copy.SetActive(source.active);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = false;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = CreateComponent(copy, c.GetType());
				if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parent = copy.transform;
				childCopy.active = child.gameObject.active;
			}
			return copy;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			object mapped;
			if (value is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
			// Delegate fields are copied, with any target inside the cloned tree swapped for its
			// copy; Unity does not serialize delegates, so its clones keep whatever their
			// initializers set.
			if (value is Delegate d)
			{
				Delegate result = null;
				foreach (Delegate single in d.GetInvocationList())
				{
					Delegate one = single.Target != null && map.TryGetValue(single.Target, out mapped)
						? Delegate.CreateDelegate(single.GetType(), mapped, single.Method) : single;
					result = Delegate.Combine(result, one);
				}
				return result;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (IsSerializableClass(value.GetType()))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				foreach (FieldInfo f in SerializedFields(value.GetType()))
					f.SetValue(copy, CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}
}
