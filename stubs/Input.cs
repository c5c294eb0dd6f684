// Stand-in for Unity's Input: axes, buttons and keys read a state that the host sets (the headset's
// controller can't be had here). A key is down for the one frame after PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> buttons = new HashSet<string>();
		static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static float GetAxis(string axisName)
		{
			return axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		public static bool GetButton(string buttonName)
		{
			return buttons.Contains(buttonName);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static void SetButton(string buttonName, bool held)
		{
			if (held)
			{
				buttons.Add(buttonName);
			}
			else
			{
				buttons.Remove(buttonName);
			}
		}

		public static void PressKey(KeyCode key)
		{
			keysPressed.Add(key);
		}

		internal static void NextFrame()
		{
			keysDown.Clear();
			keysDown.UnionWith(keysPressed);
			keysPressed.Clear();
		}
	}
}
