// Stand-in for Unity's UnityEngine.UI: the scripts import the namespace but use none of its types.
namespace UnityEngine.UI
{
	internal static class Namespace
	{
	}
}
