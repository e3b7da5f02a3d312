// Stand-in for the Unity 4 player loop: object registry, script lifecycle in Unity's order, coroutines,
// Destroy at the end of the frame, Instantiate, scene loads; the Player (Player/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		/// <summary>
		/// Every frame advances time by exactly 1/60 s, so time is frame / 60 (frame 90 gives 1.5
		/// s); Unity measures real elapsed time, and its frame steps vary.
		/// </summary>
		internal const float frameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static List<GameObject> loaded;
		private static HashSet<string> guiShown = new HashSet<string>();

		internal static bool loading;
		internal static int frame;
		internal static float time;
		internal static float levelLoadTime;
		internal static int pendingLevel = -1;
		internal static bool quitRequested;

		// set by the Player: builds the objects of scene i; prints one line of output
		internal static Action<int> sceneLoader;
		internal static Action<string> output = Console.WriteLine;

		internal static void print(string line) { output("[" + frame + "] " + line); }

		internal static void reset()
		{
			objects.Clear(); coroutines.Clear(); toDestroy.Clear(); guiShown.Clear();
			loading = false; frame = 0; time = 0; levelLoadTime = 0; pendingLevel = -1; quitRequested = false;
			Application.reset(); Input.reset(); Physics.reset(); PlayerPrefs.reset(); Screen.reset();
			AudioListener.pause = false;
			// Reseeding with 1 on every reset makes each run draw the same numbers; Unity does not
			// start its generator from a fixed seed each run.
			Random.rng = new System.Random(1);
		}

		internal static void register(GameObject go)
		{
			go.scene = Application.loadedLevel;
			objects.Add(go);
			if (loading && loaded != null) loaded.Add(go);
		}

		internal static GameObject[] objectsSnapshot() { return objects.ToArray(); }

		internal static Type findType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			throw new ArgumentException("no component type " + name);
		}

		internal static Component create(Type type)
		{
			return (Component)Activator.CreateInstance(type, true);
		}

		// ---- scripts

		internal static MethodInfo method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				if (m != null) break;
			}
			methods[key] = m;
			return m;
		}

		internal static object call(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = method(mb.GetType(), name);
			if (m == null) return null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] a = ps.Length == 0 ? null : (args ?? new object[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null });
				object r = m.Invoke(mb, a);
				if (r is IEnumerator) startCoroutine(mb, (IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e)
			{
				report(e.InnerException);
			}
			return null;
		}

		internal static void report(Exception e)
		{
			string where = string.Empty;
			foreach (string line in (e.StackTrace ?? string.Empty).Split('\n'))
				if (line.Contains(" in ") && !line.Contains("UnityEngine")) { where = " " + line.Trim(); break; }
			print(e.GetType().Name + ": " + e.Message + where);
		}

		internal static bool running(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.go.activeInHierarchy;
		}

		internal static void awaken(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null && c.go.activeInHierarchy) c.awake();
			if (mb == null || mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
			mb.awoken = true;
			call(mb, "Awake", null);
			if (mb.enabled && !mb.destroyed) call(mb, "OnEnable", null);
		}

		private static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		internal static void broadcast(string name, object[] args)
		{
			foreach (MonoBehaviour mb in behaviours())
				if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy) call(mb, name, args);
		}

		// ---- the frame, in Unity 4's order

		internal static void runFrame()
		{
			frame++;
			time = frame * frameTime;
			Input.beginFrame();
			List<MonoBehaviour> all = behaviours();
			foreach (MonoBehaviour mb in all)
				if (!mb.started && running(mb)) { mb.started = true; call(mb, "Start", null); }
			// Physics runs once here, between Start and Update, and no FixedUpdate message is ever
			// called; Unity steps physics and calls FixedUpdate on a fixed timestep that may run
			// several times in a frame or not at all.
			Physics.step();
			foreach (MonoBehaviour mb in all)
				if (mb.started && running(mb)) call(mb, "Update", null);
			resumeCoroutines();
			foreach (GameObject go in objectsSnapshot())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed) c.step(frameTime);
			foreach (MonoBehaviour mb in all)
				if (mb.started && running(mb)) call(mb, "LateUpdate", null);
			GUI.items.Clear();
			// OnGUI is called once a frame here, and its labels are gathered in GUI.items; Unity
			// calls OnGUI at least twice a frame (layout and repaint) and again for each input
			// event.
			foreach (MonoBehaviour mb in all)
				if (mb.started && running(mb)) call(mb, "OnGUI", null);
			HashSet<string> shown = new HashSet<string>(GUI.items);
			foreach (string item in GUI.items)
				if (!guiShown.Contains(item)) print("GUI " + item);
			guiShown = shown;
			flushDestroy();
			if (pendingLevel >= 0) loadLevelNow();
		}

		// ---- scene loads

		internal static void beginLoad()
		{
			loading = true;
			loaded = new List<GameObject>();
		}

		internal static void endLoad()
		{
			List<GameObject> list = loaded;
			loading = false;
			loaded = null;
			foreach (GameObject go in list)
				foreach (Component c in go.components.ToArray())
					awaken(c);
		}

		internal static void loadLevelNow()
		{
			int index = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in objectsSnapshot())
				if (go.transform.parent == null && !go.kept) destroyNow(go);
			print("LoadLevel " + index + " (" + Application.sceneName(index) + ")");
			Application.loadedLevel = index;
			levelLoadTime = time;
			beginLoad();
			if (sceneLoader != null) sceneLoader(index);
			endLoad();
			broadcast("OnLevelWasLoaded", new object[] { index });
		}

		internal static void keep(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.kept = true;
		}

		// ---- Destroy

		internal static void destroyLater(Object obj)
		{
			if ((object)obj != null && !obj.destroyed && !toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		private static void flushDestroy()
		{
			while (toDestroy.Count > 0)
			{
				Object obj = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (obj.destroyed) continue;
				if (obj is GameObject) destroyNow((GameObject)obj);
				else if (obj is Component) destroyComponent((Component)obj);
				else obj.destroyed = true;
			}
		}

		private static void destroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken && mb.go.activeInHierarchy)
			{
				if (mb.enabled) call(mb, "OnDisable", null);
				call(mb, "OnDestroy", null);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static void destroyNow(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) destroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform)) destroyComponent(c);
			go.destroyed = true;
			go.transform.destroyed = true;
			Transform p = go.transform.parentTransform;
			if (p != null) p.children.Remove(go.transform);
			objects.Remove(go);
		}

		// ---- Instantiate: a copy of the object, its children and its components' serialised fields

		internal static Object instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			List<GameObject> wasLoaded = loaded;
			beginLoad();
			GameObject clone = cloneTree(src, null, map);
			List<GameObject> created = loaded;
			loading = wasLoading;
			loaded = wasLoaded;
			if (loaded != null) loaded.AddRange(created);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) copyFields(pair.Key, pair.Value, map);
			clone.name = src.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (!loading)
				foreach (GameObject go in created)
					foreach (Component c in go.components.ToArray()) awaken(c);
			return map[original];
		}

		private static GameObject cloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelf = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null)
			{
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = create(c.GetType());
				go.attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) cloneTree(child.gameObject, go.transform, map);
			return go;
		}

		private static void copyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			// The walk stops at Behaviour, so a script's enabled flag is never copied and the
			// clone of a disabled script starts enabled; Unity's Instantiate keeps that flag.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool script = typeof(MonoBehaviour).IsAssignableFrom(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (script && !f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) continue;
					object v;
					if (copyValue(f.GetValue(from), f.FieldType, map, out v)) f.SetValue(to, v);
				}
			}
			if (to is Animation) ((Animation)to).cloned();
		}

		private static bool copyValue(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (value == null || type.IsValueType || value is string) return true;
			if (value is Object)
			{
				Object mapped;
				if (map.TryGetValue((Object)value, out mapped)) result = mapped;
				return true;
			}
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++)
				{
					object item;
					copyValue(a.GetValue(i), type.GetElementType(), map, out item);
					a.SetValue(item, i);
				}
				result = a;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object o in (IList)value)
				{
					object item;
					copyValue(o, type.GetGenericArguments()[0], map, out item);
					list.Add(item);
				}
				result = list;
				return true;
			}
			// A field of a [Serializable] class type is left as the clone's constructor set it,
			// where Unity deep-copies it.
			return false;
		}

		// ---- coroutines

		internal static Coroutine startCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = mb;
			co.stack.Push(routine);
			coroutines.Add(co);
			advance(co);
			return co;
		}

		internal static void stopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)mb) co.done = true;
			coroutines.RemoveAll(c => c.done);
		}

		private static void advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					report(e);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.yieldFrame = frame;
				co.waitFor = y is WaitForSeconds ? (object)(time + ((WaitForSeconds)y).seconds) : y;
				return;
			}
		}

		private static bool ready(Coroutine co)
		{
			if (co.waitFor is float) return time + 1e-4f >= (float)co.waitFor;
			if (co.waitFor is Coroutine) return ((Coroutine)co.waitFor).done;
			return frame > co.yieldFrame;
		}

		private static void resumeCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (ready(co)) advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
