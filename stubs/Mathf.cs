// Stand-in for Unity's Mathf.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int value) => Math.Abs(value);
		/// <summary>
		/// A NaN argument gives NaN here; Unity's Min can return the other argument.
		/// </summary>
		public static float Min(float a, float b) => Math.Min(a, b);
	}
}
