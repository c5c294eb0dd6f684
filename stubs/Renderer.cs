// Stand-in for Unity's Renderer: nothing is drawn; it holds what was set. Each renderer has its own
// material, as Unity's material property gives.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			enabled = ((Renderer)source).enabled;
			material = new Material { color = ((Renderer)source).material.color };
		}
	}
}
