// Loads a scene file (see the README): builds its objects and components, sets their members, then lets the engine
// awaken them in file order, as a Unity scene load does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Scenes load in two passes: every object and component is created line by line first, then
/// options and members are applied, so a reference may name an object defined further down.
/// </summary>
static class Scene
{
	const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	/// <summary>
	/// Values of these types are loaded through Resources by name rather than looked up as scene
	/// objects.
	/// </summary>
	static readonly Type[] assets = { typeof(Material), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Font), typeof(Mesh), typeof(TextAsset) };

	/// <summary>
	/// Holds one object line and its component lines; each component keeps its member=value pairs
	/// until the second pass.
	/// </summary>
	class Entry
	{
		internal GameObject go;
		internal Dictionary<string, string> options;
		internal List<KeyValuePair<Component, Dictionary<string, string>>> components = new List<KeyValuePair<Component, Dictionary<string, string>>>();
	}

	// scene files of a folder, by build index: "<index>_<name>.scene"
	internal static string[] list(string dir)
	{
		Dictionary<int, string> found = new Dictionary<int, string>();
		foreach (string file in Directory.GetFiles(dir, "*.scene"))
		{
			Match m = Regex.Match(Path.GetFileNameWithoutExtension(file), @"^(\d+)_(.+)$");
			// 12_boss.scene gives index 12 and name boss; other files are ignored, and when an
			// index repeats, the last file read is kept.
			if (m.Success) found[int.Parse(m.Groups[1].Value)] = m.Groups[2].Value;
		}
		// Gaps stay null: files 0 and 2 give a length-3 array with null at 1, and no files give an
		// empty array.
		string[] names = new string[found.Count == 0 ? 0 : found.Keys.Max() + 1];
		foreach (KeyValuePair<int, string> p in found) names[p.Key] = p.Value;
		return names;
	}

	internal static void load(string dir, int index)
	{
		if (index >= Application.scenes.Length || Application.scenes[index] == null) return;
		string file = Path.Combine(dir, index + "_" + Application.scenes[index] + ".scene");
		List<Entry> entries = new List<Entry>();
		Dictionary<string, GameObject> byName = new Dictionary<string, GameObject>();
		int lineNo = 0;
		foreach (string raw in File.ReadAllLines(file))
		{
			lineNo++;
			string line = raw.TrimEnd();
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			try
			{
				List<string> words = split(line.Trim());
				// Only an unindented line starting with object begins an object; every other line
				// is a component of the last object.
				if (!char.IsWhiteSpace(line[0]) && words[0] == "object")
				{
					Entry e = new Entry();
					e.go = new GameObject(words[1]);
					e.options = pairs(words, 2);
					byName[words[1]] = e.go;
					entries.Add(e);
				}
				else
				{
					Entry e = entries[entries.Count - 1];
					// Transform is reused from the object; other names become new components
					// through Engine.findType.
					Component c = words[0] == "Transform" ? e.go.transform : e.go.AddComponent(Engine.findType(words[0]));
					e.components.Add(new KeyValuePair<Component, Dictionary<string, string>>(c, pairs(words, 1)));
				}
			}
			catch (Exception ex)
			{
				// A bad line is reported with its file and line number, and loading goes on with
				// the next line.
				Engine.print("error: " + Path.GetFileName(file) + ":" + lineNo + ": " + ex.Message);
			}
		}
		// Names resolve to this file's objects first, then to objects the engine already holds;
		// the result is null when neither has a match.
		Func<string, GameObject> find = n =>
		{
			GameObject go;
			if (byName.TryGetValue(n, out go)) return go;
			return Engine.objects.FirstOrDefault(o => o.name == n);
		};
		foreach (Entry e in entries)
		{
			string v;
			if (e.options.TryGetValue("parent", out v))
			{
				GameObject p = find(v);
				// Both links are set: the child's parent and the parent's child list.
				e.go.transform.parentTransform = p.transform;
				p.transform.children.Add(e.go.transform);
			}
			if (e.options.TryGetValue("tag", out v)) e.go.tag = v;
			if (e.options.TryGetValue("layer", out v)) e.go.layer = int.Parse(v);
			if (e.options.TryGetValue("pos", out v)) e.go.transform.localPosition = (Vector3)convert(v, typeof(Vector3), find);
			if (e.options.TryGetValue("rot", out v)) e.go.transform.localEulerAngles = (Vector3)convert(v, typeof(Vector3), find);
			if (e.options.TryGetValue("scale", out v)) e.go.transform.localScale = (Vector3)convert(v, typeof(Vector3), find);
			if (e.options.TryGetValue("active", out v)) e.go.activeSelf = bool.Parse(v);
		}
		// Members are applied only after all options, so components see their parents and
		// transforms in place; each failing member is reported on its own.
		foreach (Entry e in entries)
			foreach (KeyValuePair<Component, Dictionary<string, string>> c in e.components)
			{
				foreach (KeyValuePair<string, string> m in c.Value)
				{
					try
					{
						set(c.Key, m.Key, m.Value, find);
					}
					catch (Exception ex)
					{
						Engine.print("error: " + e.go.name + " " + c.Key.GetType().Name + "." + m.Key + ": " + (ex.InnerException ?? ex).Message);
					}
				}
				// Defaults come last, so they fill only the fields the scene left null.
				serialisedDefaults(c.Key);
			}
	}

	// words of a line; "text in quotes" is one word
	static List<string> split(string line)
	{
		List<string> words = new List<string>();
		// A run of non-spaces that holds one quoted part stays one word, as in text="two words";
		// the quotes stay until convert strips them.
		foreach (Match m in Regex.Matches(line, @"(\S*?""[^""]*""\S*|\S+)")) words.Add(m.Value);
		return words;
	}

	static Dictionary<string, string> pairs(List<string> words, int from)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		for (int i = from; i < words.Count; i++)
		{
			int eq = words[i].IndexOf('=');
			if (eq < 0) throw new FormatException("expected member=value: " + words[i]);
			// The word splits at the first =, so a value may contain more; a repeated key keeps
			// its last value.
			d[words[i].Substring(0, eq)] = words[i].Substring(eq + 1);
		}
		return d;
	}

	internal static MemberInfo member(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			MemberInfo m = (MemberInfo)t.GetField(name, members) ?? t.GetProperty(name, members);
			if (m != null) return m;
		}
		throw new MissingMemberException(type.Name + " has no member " + name);
	}

	internal static Type typeOf(MemberInfo m) { return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType; }

	internal static object read(object target, MemberInfo m)
	{
		return m is FieldInfo ? ((FieldInfo)m).GetValue(target) : ((PropertyInfo)m).GetValue(target);
	}

	static void set(object target, string name, string value, Func<string, GameObject> find)
	{
		MemberInfo m = member(target.GetType(), name);
		// The value is converted by the member's declared type; a property without a setter
		// throws, and load catches that per member.
		object v = convert(value, typeOf(m), find);
		if (m is FieldInfo) ((FieldInfo)m).SetValue(target, v);
		else ((PropertyInfo)m).SetValue(target, v);
	}

	// Unity gives a scene's serialised fields "" for strings, empty arrays and lists, and here blank placeholders for art
	static void serialisedDefaults(Component c)
	{
		// Only MonoBehaviours are handled, walking from the runtime class up to, but not
		// including, MonoBehaviour.
		if (!(c is MonoBehaviour)) return;
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(members))
			{
				// Skips readonly fields, NonSerialized fields, private fields without
				// SerializeField, and any field already set; value-type fields are never null, so
				// they are skipped too.
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) || f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(c, string.Empty);
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				else if (assets.Contains(ft)) f.SetValue(c, Resources.Load(f.Name, ft) ?? Activator.CreateInstance(ft, true));
			}
	}

	static float num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	internal static object convert(string value, Type type, Func<string, GameObject> find)
	{
		// Surrounding quotes are removed first; string targets take the text as it is, so null
		// stays the text null for them.
		if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"') value = value.Substring(1, value.Length - 2);
		if (type == typeof(string)) return value;
		if (value == "null") return null;
		// Enum names are matched case-sensitively.
		if (type.IsEnum) return Enum.Parse(type, value);
		if (type == typeof(bool)) return bool.Parse(value);
		if (type == typeof(LayerMask)) return (LayerMask)int.Parse(value);
		// Numbers parse as float and are then converted: 2.7 for an int field becomes 3.
		if (type.IsPrimitive) return Convert.ChangeType(num(value), type, CultureInfo.InvariantCulture);
		if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color) || type == typeof(Rect) || type == typeof(Quaternion))
		{
			float[] f = value.Split(',').Select(num).ToArray();
			// Missing parts take defaults: 1,2 as a Vector3 is (1,2,0), and three parts as a Color
			// get alpha 1; a Quaternion takes Euler angles.
			if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
			if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
			if (type == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
			if (type == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], f[2]);
			return new Rect(f[0], f[1], f[2], f[3]);
		}
		if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
		{
			Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			bool vectors = item == typeof(Vector3) || item == typeof(Vector2) || item == typeof(Color) || item == typeof(Rect);
			// Items split on commas, or on semicolons when they are vectors, colours or rects with
			// commas inside: 1,2,3;4,5,6 is two Vector3 items, and an empty value gives an empty
			// collection.
			string[] parts = value.Length == 0 ? new string[0] : value.Split(vectors ? ';' : ',');
			Array a = Array.CreateInstance(item, parts.Length);
			for (int i = 0; i < parts.Length; i++) a.SetValue(convert(parts[i], item, find), i);
			if (type.IsArray) return a;
			IList list = (IList)Activator.CreateInstance(type);
			foreach (object o in a) list.Add(o);
			return list;
		}
		if (assets.Contains(type)) return Resources.Load(value, type);
		// Anything else is an object name, returning the GameObject, its Transform, or its
		// component of the wanted type.
		GameObject go = find(value);
		if (go == null) throw new ArgumentException("no object " + value);
		if (type == typeof(GameObject)) return go;
		if (type == typeof(Transform)) return go.transform;
		object c = go.GetComponent(type);
		if (c == null) throw new ArgumentException(value + " has no " + type.Name);
		return c;
	}
}
