// Stand-in for Unity's XRNode: the two hand controllers.
namespace UnityEngine.XR
{
	public enum XRNode
	{
		LeftHand,
		RightHand
	}
}
