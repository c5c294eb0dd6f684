// Stand-in for Unity's Material: only its colour.
namespace UnityEngine
{
	public class Material
	{
		public Color color = Color.white;
	}
}
