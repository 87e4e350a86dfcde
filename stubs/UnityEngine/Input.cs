// Stand-in for the engine's Input: the mouse (left button), keys and named buttons as the host
// sets them; the Down/Up queries are true only in the first frame after the host changed a state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		A = 97, C = 99, M = 109, O = 111, P, Q, R, S, T, W = 119, Y = 121, Z
	}

	public static class Input
	{
		internal static readonly HashSet<object> held = new HashSet<object>(), down = new HashSet<object>(), up = new HashSet<object>();
		internal const string Mouse = "mouse 0";

		public static Vector3 mousePosition { get; internal set; }

		internal static void Set(object key, bool pressed)
		{
			if (pressed == held.Contains(key)) return;
			if (pressed)
			{
				held.Add(key);
				down.Add(key);
			}
			else
			{
				held.Remove(key);
				up.Add(key);
			}
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		public static bool GetMouseButton(int button) { return button == 0 && held.Contains(Mouse); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down.Contains(Mouse); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up.Contains(Mouse); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetButton(string buttonName) { return held.Contains("button " + buttonName); }
	}
}
