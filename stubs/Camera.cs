// Stand-in for Unity's Camera: main is the first camera in the scene.
namespace UnityEngine
{
	public class Camera : Component
	{
		public static Camera main
		{
			get
			{
				Camera[] cameras = Object.FindObjectsOfType<Camera>();
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}
	}
}
