// Stand-in for Unity's AudioSource: nothing is heard; Play logs which source played.
namespace UnityEngine
{
	public class AudioSource : Component
	{
		public void Play()
		{
			Debug.Log("SOUND " + gameObject.name);
		}
	}
}
