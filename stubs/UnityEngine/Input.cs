// Stand-in for UnityEngine.Input: keys, axes, touches, mouse and joystick names as the Player feeds them, read once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Delete = 127,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349,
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
		Joystick1Button19 = 369,
		Joystick2Button0 = 370,
		Joystick2Button1 = 371,
		Joystick2Button2 = 372,
		Joystick2Button3 = 373,
		Joystick2Button4 = 374,
		Joystick2Button5 = 375,
		Joystick2Button6 = 376,
		Joystick2Button7 = 377,
		Joystick2Button8 = 378,
		Joystick2Button9 = 379,
		Joystick2Button10 = 380,
		Joystick2Button11 = 381,
		Joystick2Button12 = 382,
		Joystick2Button13 = 383,
		Joystick2Button14 = 384,
		Joystick2Button15 = 385,
		Joystick2Button16 = 386,
		Joystick2Button17 = 387,
		Joystick2Button18 = 388,
		Joystick2Button19 = 389,
		Joystick3Button0 = 390,
		Joystick3Button1 = 391,
		Joystick3Button2 = 392,
		Joystick3Button3 = 393,
		Joystick3Button4 = 394,
		Joystick3Button5 = 395,
		Joystick3Button6 = 396,
		Joystick3Button7 = 397,
		Joystick3Button8 = 398,
		Joystick3Button9 = 399,
		Joystick3Button10 = 400,
		Joystick3Button11 = 401,
		Joystick3Button12 = 402,
		Joystick3Button13 = 403,
		Joystick3Button14 = 404,
		Joystick3Button15 = 405,
		Joystick3Button16 = 406,
		Joystick3Button17 = 407,
		Joystick3Button18 = 408,
		Joystick3Button19 = 409,
		Joystick4Button0 = 410,
		Joystick4Button1 = 411,
		Joystick4Button2 = 412,
		Joystick4Button3 = 413,
		Joystick4Button4 = 414,
		Joystick4Button5 = 415,
		Joystick4Button6 = 416,
		Joystick4Button7 = 417,
		Joystick4Button8 = 418,
		Joystick4Button9 = 419,
		Joystick4Button10 = 420,
		Joystick4Button11 = 421,
		Joystick4Button12 = 422,
		Joystick4Button13 = 423,
		Joystick4Button14 = 424,
		Joystick4Button15 = 425,
		Joystick4Button16 = 426,
		Joystick4Button17 = 427,
		Joystick4Button18 = 428,
		Joystick4Button19 = 429
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		internal Vector2 pos, delta;
		internal TouchPhase touchPhase;

		public Vector2 position { get { return pos; } }
		public Vector2 deltaPosition { get { return delta; } }
		public TouchPhase phase { get { return touchPhase; } }
		public int fingerId { get { return 0; } }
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
			get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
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
				finger.Enqueue(frames == 1 ? from : from + (to - from) * ((float)i / (frames - 1)));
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
				t.delta = fingerWasDown ? p - lastFinger : Vector2.zero;
				t.touchPhase = !fingerWasDown ? TouchPhase.Began : (t.delta.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary);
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
		public static bool anyKey { get { return held.Count > 0 || GetMouseButton(0); } }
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
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

		// a touchscreen on mobile platforms; elsewhere the finger is the mouse
		public static int touchCount { get { return mobile ? touches.Length : 0; } }
		public static Touch GetTouch(int index)
		{
			if (!mobile) throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}

		public static Vector3 mousePosition { get { return touches.Length > 0 ? (Vector3)touches[0].pos : (Vector3)lastFinger; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButton(int button) { return button == 0 && touches.Length > 0 && touches[0].phase != TouchPhase.Ended; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Ended; }
	}
}
