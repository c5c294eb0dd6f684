// Stand-in for Unity's LayerMask, with the layers that the scene uses.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Unity's TransparentFX, Ignore Raycast and Water layer names give -1 here.
		/// </summary>
		static readonly string[] layerNames = { "Default", "", "", "", "", "UI", "", "", "PointerSystem" };

		int mask;

		public static implicit operator int(LayerMask layerMask) => layerMask.mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(layerNames, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int result = 0;
			foreach (string layerName in layerNames)
			{
				result |= 1 << NameToLayer(layerName);
			}
			return result;
		}
	}
}
