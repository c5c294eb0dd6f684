// Stand-in for the Advanced FPS Counter asset (not available here): its Instance and fpsCounter.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
	public class AFPSCounter : MonoBehaviour
	{
		public static AFPSCounter Instance;

		public FPSCounterData fpsCounter = new FPSCounterData();

		void Awake()
		{
			Instance = this;
		}

		void Update()
		{
			fpsCounter.Count(Time.deltaTime);
		}
	}
}
