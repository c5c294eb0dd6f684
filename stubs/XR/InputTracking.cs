// Stand-in for Unity's InputTracking: each controller's pose is what the host last set.
using System.Collections.Generic;

namespace UnityEngine.XR
{
	public static class InputTracking
	{
		static readonly Dictionary<XRNode, Vector3> positions = new Dictionary<XRNode, Vector3>();
		static readonly Dictionary<XRNode, Quaternion> rotations = new Dictionary<XRNode, Quaternion>();

		public static Vector3 GetLocalPosition(XRNode node)
		{
			return positions.TryGetValue(node, out Vector3 position) ? position : Vector3.zero;
		}

		public static Quaternion GetLocalRotation(XRNode node)
		{
			return rotations.TryGetValue(node, out Quaternion rotation) ? rotation : Quaternion.identity;
		}

		public static void SetPose(XRNode node, Vector3 position, Quaternion rotation)
		{
			positions[node] = position;
			rotations[node] = rotation;
		}
	}
}
