// Stand-in for Unity's MonoBehaviour: Engine calls Awake, Start, Update, LateUpdate and OnDestroy.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}
	}
}
