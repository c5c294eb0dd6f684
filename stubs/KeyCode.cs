// Stand-in for Unity's KeyCode: the one key that the scripts read.
namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Escape
	}
}
