// The Unity player's part: starts the game at scene 0, runs frames and takes the typed commands of the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One game run: the constructor restores script statics, resets the engine and loads scene 0 at
/// once; after quit sets finished, command and frames do nothing.
/// </summary>
class Host
{
	/// <summary>
	/// Every non-constant static field of the two script assemblies as the first Host of the
	/// process found them; collections are held as copies so later play cannot alter them.
	/// </summary>
	static Dictionary<FieldInfo, object> statics;

	readonly string scenes;
	internal bool finished;

	internal Host(string scenesDir, RuntimePlatform platform, Action<string> output)
	{
		scenes = scenesDir;
		// Statics are restored before the scene load, so the scripts it creates start from the
		// first run's values.
		resetStatics();
		Engine.reset();
		Engine.output = output;
		Application.runPlatform = platform;
		Application.gameDataPath = gameSource();
		Application.scenes = Scene.list(scenesDir);
		Engine.sceneLoader = i => Scene.load(scenes, i);
		Engine.pendingLevel = 0;
		// Loads scene 0 now; with no 0_ scene in the folder, Scene.load returns and nothing is
		// loaded.
		Engine.loadLevelNow();
	}

	// src/ of the game: the folder beside Player/ above this program
	static string gameSource()
	{
		// The first ancestor of the program's folder that holds both src and Player wins;
		// otherwise src under the current directory is used.
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (Directory.Exists(Path.Combine(d.FullName, "src")) && Directory.Exists(Path.Combine(d.FullName, "Player")))
				return Path.Combine(d.FullName, "src");
		return Path.GetFullPath("src");
	}

	// a new game starts with the scripts' static fields as the first one found them (one process may run several)
	static void resetStatics()
	{
		bool first = statics == null;
		if (first) statics = new Dictionary<FieldInfo, object>();
		foreach (Assembly a in new[] { typeof(CUIManagerMain).Assembly, typeof(iTween).Assembly })
			foreach (Type t in a.GetTypes())
			{
				// Open generic types are skipped, because their static fields cannot be read
				// without type arguments.
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral) continue;
					object v = first ? f.GetValue(null) : statics[f];
					// a collection keeps its first items; other values are set again
					if (v is IList || v is IDictionary)
					{
						if (first) statics[f] = v = copy(v, null);
						// Example: a static list holds two items when first seen and three after
						// play. For the next game, a plain field gets a new two-item list, while a
						// readonly field is cleared and refilled with the two items.
						if (f.IsInitOnly) copy(v, f.GetValue(null));
						else f.SetValue(null, copy(v, null));
					}
					else if (first) statics[f] = v;
					else if (!f.IsInitOnly) f.SetValue(null, v);
				}
			}
	}

	// the items of a collection, into the given one (emptied first) or a new one
	static object copy(object collection, object into)
	{
		if (collection is Array) return into == null ? ((Array)collection).Clone() : into;
		object c = into ?? Activator.CreateInstance(collection.GetType());
		if (c is IDictionary)
		{
			((IDictionary)c).Clear();
			foreach (DictionaryEntry e in (IDictionary)collection) ((IDictionary)c).Add(e.Key, e.Value);
		}
		else
		{
			((IList)c).Clear();
			foreach (object o in (IList)collection) ((IList)c).Add(o);
		}
		return c;
	}

	internal void frames(int n)
	{
		// Runs at most n frames, none when n is zero or less, and stops once a frame ends in quit.
		for (int i = 0; i < n && !finished; i++)
		{
			Engine.runFrame();
			if (Engine.quitRequested) quit();
		}
	}

	internal void quit()
	{
		// Program calls quit after its loop even when a quit command already ran, so this guard
		// keeps OnApplicationQuit from being sent twice.
		if (finished) return;
		Engine.broadcast("OnApplicationQuit", null);
		finished = true;
	}

	static float num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	internal void command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#") || finished) return;
		// This is the text after the first word with its inner spaces kept, so axis and get can
		// take names that contain spaces.
		string rest = line.Trim().Substring(w[0].Length).Trim();
		try
		{
			switch (w[0])
			{
				case "frames": frames(int.Parse(w[1])); break;
				// Seconds are counted at 60 frames each: wait 0.5 runs 30 frames.
				case "wait": frames((int)Math.Round(num(w[1]) * 60)); break;
				case "key": Input.holdKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]), w.Length > 2 ? int.Parse(w[2]) : 1); break;
				// axis Mouse X 0.5 sets Mouse X to 0.5; with no space in the rest, Substring
				// throws and an error line is printed.
				case "axis": Input.setAxis(rest.Substring(0, rest.LastIndexOf(' ')), num(w[w.Length - 1])); break;
				case "touch":
					Vector2 p = new Vector2(num(w[1]), num(w[2]));
					Input.addFingerPath(p, p, w.Length > 3 ? int.Parse(w[3]) : 1);
					break;
				case "drag": Input.addFingerPath(new Vector2(num(w[1]), num(w[2])), new Vector2(num(w[3]), num(w[4])), int.Parse(w[5])); break;
				case "joystick": Input.setJoysticks(rest == "-" ? new string[0] : new[] { rest }); break;
				case "show": Engine.print("show " + show(find(rest))); break;
				case "get":
					// get Big Door ElevatorTrigger.moveTime reads moveTime on the object named Big
					// Door.
					string path = w[w.Length - 1];
					string name = rest.Substring(0, rest.Length - path.Length).Trim();
					Engine.print("get " + name + " " + path + " = " + format(get(name, path)));
					break;
				case "quit": quit(); break;
				default: Engine.print("error: unknown command " + w[0]); break;
			}
		}
		catch (Exception e)
		{
			// Missing words and bad numbers each become one error line; InnerException unwraps
			// failures thrown inside reflected getters.
			Engine.print("error: " + line.Trim() + ": " + (e.InnerException ?? e).Message);
		}
	}

	internal static GameObject find(string name)
	{
		GameObject go = Engine.objects.FirstOrDefault(o => o.name == name);
		if (go == null) throw new ArgumentException("no object " + name);
		return go;
	}

	// TYPE.MEMBER[.MEMBER...] of the named object's component
	internal static object get(string name, string path)
	{
		string[] parts = path.Split('.');
		GameObject go = find(name);
		// The first path part names a component class or an interface it implements; destroyed
		// components are passed over.
		object v = go.components.FirstOrDefault(c => !c.destroyed && (c.GetType().Name == parts[0] || c.GetType().GetInterface(parts[0]) != null));
		if (v == null) throw new ArgumentException(name + " has no " + parts[0]);
		// JuggernautControl.goal_trans.name reads goal_trans and then its name; a null on the way
		// throws, and command reports the error.
		for (int i = 1; i < parts.Length; i++) v = Scene.read(v, Scene.member(v.GetType(), parts[i]));
		return v;
	}

	internal static string format(object v)
	{
		if (v is UnityEngine.Object) return ((UnityEngine.Object)v) ? ((UnityEngine.Object)v).name : "null";
		if (v == null) return "null";
		// 2.5f prints 2.5, 1f prints 1 and 0.12345f prints 0.123.
		if (v is float) return ((float)v).ToString("0.###", CultureInfo.InvariantCulture);
		// Strings are tested before IEnumerable, since a string would otherwise print as a list of
		// characters.
		if (v is string) return "\"" + v + "\"";
		if (v is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(format)) + "]";
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	static string show(GameObject go)
	{
		Transform t = go.transform;
		return go.name + ": active=" + go.activeInHierarchy.ToString().ToLower() + " pos=" + t.position + " rot=" + t.eulerAngles
			+ " parent=" + (t.parent == null ? "none" : t.parent.name) + " layer=" + go.layer + " components: "
			+ string.Join(", ", go.components.Select(c => c.GetType().Name + (enabled(c) ? "" : "(off)")));
	}

	/// <summary>
	/// Only these three kinds are checked for an enabled flag; every other component counts as on.
	/// </summary>
	static bool enabled(Component c)
	{
		if (c is Behaviour) return ((Behaviour)c).enabled;
		if (c is Collider) return ((Collider)c).enabled;
		if (c is Renderer) return ((Renderer)c).enabled;
		return true;
	}
}
