using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs the engine stand-in's frame loop, and runs each command typed
/// on standard input. End of input quits as ESC does.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Commands commands = new Commands(new StarScene(args));
		BlockingCollection<string> input = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = System.Console.ReadLine()) != null)
			{
				input.Add(line);
			}
			input.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Engine.LoadScene();
		while (Engine.isRunning)
		{
			if (input.TryTake(out string line))
			{
				commands.Run(line);
			}
			else if (input.IsCompleted)
			{
				commands.Run("escape");
			}
			else
			{
				Engine.Frame();
			}
		}
	}
}
