// Stand-in for the Advanced FPS Counter asset's FPS counter: counted from the frames really run.
namespace CodeStage.AdvancedFPSCounter
{
	public class FPSCounterData
	{
		int frames;
		float elapsed;
		long totalSamples;
		long sampleSum;

		public int LastValue { get; private set; }
		public int LastAverageValue { get; private set; }

		// Every half second the frames counted give the current rate, and the mean of all such
		// rates the average.
		internal void Count(float deltaTime)
		{
			frames++;
			elapsed += deltaTime;
			if (elapsed >= 0.5f)
			{
				LastValue = (int)(frames / elapsed + 0.5f);
				sampleSum += LastValue;
				totalSamples++;
				LastAverageValue = (int)(sampleSum / totalSamples);
				frames = 0;
				elapsed = 0;
			}
		}
	}
}
