// Stand-in for UnityEngine.Input: keys, axes, touches, mouse and joystick names as the Player feeds them, read once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds only a few of Unity's key codes, with Unity's numbers; any other KeyCode name does not
	/// compile here.
	/// </summary>
	public enum KeyCode
	{
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97,
		D = 100,
		I = 105,
		O = 111,
		P = 112,
		S = 115,
		U = 117,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319,
		Joystick1Button0 = 350,
		Joystick1Button1 = 351,
		Joystick1Button2 = 352,
		Joystick1Button3 = 353,
		Joystick1Button4 = 354,
		Joystick1Button5 = 355,
		Joystick1Button6 = 356,
		Joystick1Button7 = 357,
		Joystick1Button8 = 358,
		Joystick1Button9 = 359,
		Joystick1Button10 = 360,
		Joystick1Button11 = 361,
		Joystick1Button12 = 362,
		Joystick1Button13 = 363,
		Joystick1Button14 = 364,
		Joystick1Button15 = 365,
		Joystick1Button16 = 366,
		Joystick1Button17 = 367,
		Joystick1Button18 = 368,
		Joystick1Button19 = 369
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>
	/// Has only position and phase; Unity's Touch also carries fingerId, deltaPosition, deltaTime
	/// and tapCount.
	/// </summary>
	public struct Touch
	{
		internal Vector2 pos;
		internal TouchPhase touchPhase;

		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return touchPhase; } }
	}

	public static class Input
	{
		private static Dictionary<KeyCode, int> pending = new Dictionary<KeyCode, int>();
		private static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		private static Dictionary<string, float> axes = new Dictionary<string, float>();
		private static Queue<Vector2?> finger = new Queue<Vector2?>();
		private static Touch[] touches = new Touch[0];
		private static bool fingerWasDown;
		private static Vector2 lastFinger;
		private static string[] joysticks = new string[0];

		internal static bool mobile
		{
			get { return Application.platform == RuntimePlatform.Android; }
		}

		internal static void reset()
		{
			pending.Clear(); held.Clear(); down.Clear(); up.Clear(); axes.Clear(); finger.Clear();
			touches = new Touch[0]; fingerWasDown = false; lastFinger = Vector2.zero; joysticks = new string[0];
		}

		// ---- fed by the Player

		internal static void holdKey(KeyCode key, int frames) { pending[key] = frames; }
		internal static void setAxis(string name, float value) { axes[name] = value; }
		internal static void setJoysticks(string[] names) { joysticks = names; }
		internal static void addFingerPath(Vector2 from, Vector2 to, int frames)
		{
			for (int i = 0; i < frames; i++)
				finger.Enqueue(frames == 1 ? from : from - (from - to) * ((float)i / (frames - 1)));
			finger.Enqueue(null);
		}

		internal static void beginFrame()
		{
			HashSet<KeyCode> before = held;
			held = new HashSet<KeyCode>();
			foreach (KeyCode k in new List<KeyCode>(pending.Keys))
			{
				held.Add(k);
				if (--pending[k] <= 0) pending.Remove(k);
			}
			down = new HashSet<KeyCode>(held);
			down.ExceptWith(before);
			up = new HashSet<KeyCode>(before);
			up.ExceptWith(held);

			Vector2? next = finger.Count > 0 ? finger.Dequeue() : null;
			if (next.HasValue)
			{
				Vector2 p = next.Value;
				Touch t = new Touch();
				t.pos = p;
				t.touchPhase = !fingerWasDown ? TouchPhase.Began : ((p - lastFinger).sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary);
				// At most one touch exists at a time; Unity reports each finger on the screen.
				touches = new Touch[] { t };
				fingerWasDown = true;
				lastFinger = p;
			}
			else if (fingerWasDown)
			{
				Touch t = new Touch();
				t.pos = lastFinger;
				t.touchPhase = TouchPhase.Ended;
				touches = new Touch[] { t };
				fingerWasDown = false;
			}
			else touches = new Touch[0];
		}

		// ---- read by the game

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0 || GetMouseButtonDown(0); } }

		// the Input Manager's axes: the joystick axes "Joy<n> Axis <m>" and the ones the Player sets
		public static float GetAxisRaw(string axisName)
		{
			float v;
			if (axes.TryGetValue(axisName ?? string.Empty, out v)) return v;
			if (axisName == null || !System.Text.RegularExpressions.Regex.IsMatch(axisName, @"^Joy[1-4] Axis ([1-9]|1[0-9]|20)$"))
				throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			return 0f;
		}

		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

		// a touchscreen on mobile platforms; elsewhere the finger is the mouse
		public static int touchCount { get { return mobile ? touches.Length : 0; } }
		public static Touch GetTouch(int index)
		{
			if (!mobile) throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}

		public static Vector3 mousePosition { get { Vector2 p = touches.Length > 0 ? touches[0].pos : lastFinger; return new Vector3(p.x, p.y); } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButton(int button) { return button == 0 && touches.Length > 0 && touches[0].phase != TouchPhase.Ended; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Ended; }
	}
}
