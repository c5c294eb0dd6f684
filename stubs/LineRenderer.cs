// Stand-in for Unity's LineRenderer: holds its points.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];

		public int positionCount
		{
			get { return points.Length; }
			set { Array.Resize(ref points, value); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			points[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return points[index];
		}

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			base.CopyFrom(source, map);
			points = (Vector3[])((LineRenderer)source).points.Clone();
		}
	}
}
