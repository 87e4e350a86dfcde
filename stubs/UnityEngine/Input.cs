// Stand-in for the engine's Input: the mouse (left button), keys and named buttons as the host
// sets them; the Down/Up queries are true only in the first frame after the host changed a state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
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
