// Stand-in for Unity's Application.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate;

		// The StreamingAssets folder beside the built program.
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		// Ends Engine's frame loop at the end of this frame, after every OnDestroy.
		public static void Quit()
		{
			Engine.quitRequested = true;
		}
	}
}
