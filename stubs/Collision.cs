// Stand-in for Unity's Collision; nothing here reports collisions.
namespace UnityEngine
{
	public class Collision
	{
		public GameObject gameObject;
	}
}
