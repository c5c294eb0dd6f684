using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Each run is a process of its own with busy worker threads; one at a time keeps the timing sound.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start as a user does: the typed commands on standard input, and what it prints. Each run
/// is its own process, so the scripts' static lists and flags start fresh.
/// </summary>
public class StarProcess
{
	public string Output;
	public bool Exited;
	string[] blocks;

	/// <summary>
	/// tle and satcat, when given, replace the shipped element sets and catalogue in a copy of the
	/// program.
	/// </summary>
	public static StarProcess Run(string[] commands, string tle = null, string satcat = null, params string[] args)
	{
		string program = AppContext.BaseDirectory;
		if (tle != null || satcat != null)
		{
			string shipped = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			program = Directory.CreateTempSubdirectory("star").FullName;
			foreach (string file in Directory.GetFiles(AppContext.BaseDirectory).Where(f => Regex.IsMatch(Path.GetFileName(f), @"^(Example\.|STAR\.dll|Stubs\.dll|Vallero)")))
			{
				File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
			}
			Directory.CreateDirectory(Path.Combine(program, "StreamingAssets", "TLE"));
			Directory.CreateDirectory(Path.Combine(program, "StreamingAssets", "SatCat"));
			File.WriteAllText(Path.Combine(program, "StreamingAssets", "TLE", "3le.txt"), tle ?? File.ReadAllText(Path.Combine(shipped, "TLE", "3le.txt")));
			File.WriteAllText(Path.Combine(program, "StreamingAssets", "SatCat", "satcat.txt"), satcat ?? File.ReadAllText(Path.Combine(shipped, "SatCat", "satcat.txt")));
		}
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		info.ArgumentList.Add(Path.Combine(program, "Example.dll"));
		foreach (string arg in args)
		{
			info.ArgumentList.Add(arg);
		}
		using Process process = Process.Start(info);
		var output = process.StandardOutput.ReadToEndAsync();
		process.StandardInput.Write(string.Join("\n", commands) + "\n");
		process.StandardInput.Close();
		bool exited = process.WaitForExit(120000);
		if (!exited)
		{
			process.Kill(true);
		}
		StarProcess run = new StarProcess { Output = output.Result, Exited = exited };
		run.blocks = ("\n" + run.Output).Split("\n> ");
		return run;
	}

	/// <summary>
	/// What was printed while the nth command (from 0) ran, and after it.
	/// </summary>
	public string After(int n)
	{
		return blocks[n + 1];
	}

	/// <summary>
	/// The shown text of the object named name after the nth command, or null.
	/// </summary>
	public string Text(int n, string name)
	{
		Match match = Regex.Match(After(n), "TEXT (?:.*/)?" + Regex.Escape(name) + " \"(.*)\"");
		return match.Success ? match.Groups[1].Value : null;
	}
}
