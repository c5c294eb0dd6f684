// Stand-in for Unity's Time: deltaTime is the real time between the last two frames.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}
}
