// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
// The host presses keys and moves the mouse through Press/Release/SetMouse/MouseButton; the game reads them
// for one frame through the engine's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	/// <summary>
	/// A mouse or key event the host gave in this frame, for the GUI passes. Position in GUI pixels, origin top left.
	/// </summary>
	public struct HostEvent
	{
		public EventType type;
		public Vector2 position;
		public KeyCode keyCode;
		public char character;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static Vector3 mouse;
		internal static List<HostEvent> frameEvents = new List<HostEvent>();
		static Dictionary<string, KeyCode> names;

		// ---- host ----

		public static void Press(KeyCode key)
		{
			if(held.Add(key))
				down.Add(key);
			if(key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2)
				AddEvent(EventType.MouseDown, KeyCode.None);
			else
				AddEvent(EventType.KeyDown, key);
		}

		public static void Release(KeyCode key)
		{
			held.Remove(key);
			// Only mouse buttons add an event on release. A released key adds no KeyUp event,
			// unlike Unity, whose GUI passes also get KeyUp events for keys.
			if(key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2)
				AddEvent(EventType.MouseUp, KeyCode.None);
		}

		/// Moves the mouse to screen pixels, origin top left.
		public static void SetMouse(float x, float y)
		{
			mouse = new Vector3(x, Screen.height - y, 0);
		}

		static void AddEvent(EventType type, KeyCode key)
		{
			HostEvent e = new HostEvent();
			e.type = type;
			e.position = new Vector2(mouse.x, Screen.height - mouse.y);
			e.keyCode = key;
			// Only the letter keys, as lower-case letters, and Space carry a character here,
			// whatever Shift does. Unity also gives the typed character for digits, punctuation
			// and shifted letters.
			e.character = key >= KeyCode.A && key <= KeyCode.Z ? (char) key : key == KeyCode.Space ? ' ' : '\0';
			frameEvents.Add(e);
		}

		/// The key a name of the engine's stands for ("space", "return", "left", "a", "[1]", "left shift" ...).
		public static KeyCode KeyFromName(string name)
		{
			if(names == null)
			{
				names = new Dictionary<string, KeyCode>();
				for(KeyCode k = KeyCode.A; k <= KeyCode.Z; k++)
					names[((char) k).ToString()] = k;
				for(int i = 0; i <= 9; i++)
				{
					names[i.ToString()] = KeyCode.Alpha0 + i;
					names["[" + i + "]"] = KeyCode.Keypad0 + i;
				}
				for(int i = 1; i <= 12; i++)
					names["f" + i] = KeyCode.F1 + i - 1;
				string[] words = { "space", "return", "enter", "escape", "tab", "backspace", "delete", "up", "down", "left", "right",
					"insert", "home", "end", "page up", "page down", "left shift", "right shift", "left ctrl", "right ctrl",
					"left alt", "right alt", "mouse 0", "mouse 1", "mouse 2", "[.]", "[/]", "[*]", "[-]", "[+]", "pause", "clear" };
				KeyCode[] codes = { KeyCode.Space, KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Escape, KeyCode.Tab, KeyCode.Backspace,
					KeyCode.Delete, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Insert,
					KeyCode.Home, KeyCode.End, KeyCode.PageUp, KeyCode.PageDown, KeyCode.LeftShift, KeyCode.RightShift,
					KeyCode.LeftControl, KeyCode.RightControl, KeyCode.LeftAlt, KeyCode.RightAlt, KeyCode.Mouse0, KeyCode.Mouse1,
					KeyCode.Mouse2, KeyCode.KeypadPeriod, KeyCode.KeypadDivide, KeyCode.KeypadMultiply, KeyCode.KeypadMinus,
					KeyCode.KeypadPlus, KeyCode.Pause, KeyCode.Clear };
				for(int i = 0; i < words.Length; i++)
					names[words[i]] = codes[i];
			}
			KeyCode code;
			if(!names.TryGetValue(name.ToLowerInvariant(), out code))
				throw new ArgumentException("Input Key named: " + name + " is unknown");
			return code;
		}

		internal static void EndFrame()
		{
			down.Clear();
			frameEvents.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
		}

		// ---- the game's calls ----

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }

		public static bool anyKeyDown { get { return down.Count > 0; } }

		/// Screen pixels, origin bottom left.
		public static Vector3 mousePosition { get { return mouse; } }

		static float Pair(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
		{
			return Mathf.Clamp((GetKey(plus) || GetKey(plus2) ? 1 : 0) - (GetKey(minus) || GetKey(minus2) ? 1 : 0), -1, 1);
		}

		/// The engine's default axes.
		public static float GetAxisRaw(string axis)
		{
			// Only Horizontal and Vertical exist, read from the keys alone. Unity's default input
			// settings also define axes such as Fire1, Jump and Mouse X, which throw here, and its
			// Horizontal and Vertical axes also read a joystick.
			switch(axis)
			{
			case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
			case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
			}
			throw new ArgumentException("Input Axis " + axis + " is not setup.");
		}
	}
}
