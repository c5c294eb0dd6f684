// Stand-in for Unity's TextMesh: holds its text and colour.
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			text = ((TextMesh)source).text;
			color = ((TextMesh)source).color;
		}
	}
}
