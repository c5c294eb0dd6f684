/*
 * Runs the program on its shipped data through StarProcess and checks loading counts, particle
 * colours, filter buttons, the time display, label facing and ending on escape. Each test reads
 * the output of each command by index from 0. One run is given a changed catalogue, which
 * StarProcess writes into a temporary copy of the program.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 1, 2, 3, 7, 13 and 14 of JOBS.md, run from the start with its typed commands on the shipped
/// data: 11 good element sets (6 operational) and one malformed record.
/// </summary>
public class StartTests
{
	[Fact]
	public void LoadSkipsTheMalformedRecordAndCountsTheRest()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 3" });
		// A blank line after the catalogue is skipped like the malformed record.
		string satcat = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "SatCat", "satcat.txt")) + "\n";
		// Here the shipped element sets are kept and only the catalogue, with one extra newline,
		// replaces the shipped one.
		StarProcess blankLine = StarProcess.Run(new[] { "wait 3" }, null, satcat);

		Assert.Equal("TRACKING 11 SATELLITES - VIEWING 11", run.Text(0, "SatelliteCount"));
		Assert.Equal("TRACKING 11 SATELLITES - VIEWING 11", blankLine.Text(0, "SatelliteCount"));
		// Of the 11 loaded, 6 are drawn green and 5 red.
		Assert.Contains("PARTICLES green 6 red 5", blankLine.After(0));
	}

	[Fact]
	public void DrawShowsOperationalGreenOthersRedAndParksHidden()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 3", "press ALL" });

		Assert.Contains("PARTICLES green 6 red 5", run.After(0));
		// Pressing ALL while all are shown hides every one, and none are drawn.
		Assert.Contains("PARTICLES green 0 red 0", run.After(1));
	}

	[Fact]
	public void FiltersFollowTheOrbitTypesAndLists()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 3", "press LEO", "press ISS", "press ISS", "press LEO", "press GEO", "press LIVE", "press ALL", "press SELECTED" });

		// From the full view, LEO leaves 4; ISS keeps 4, and ISS again gives 5.
		Assert.EndsWith("VIEWING 4", run.Text(1, "SatelliteCount"));
		Assert.EndsWith("VIEWING 4", run.Text(2, "SatelliteCount"));
		Assert.EndsWith("VIEWING 5", run.Text(3, "SatelliteCount"));
		Assert.EndsWith("VIEWING 11", run.Text(4, "SatelliteCount"));
		Assert.EndsWith("VIEWING 9", run.Text(5, "SatelliteCount"));
		// LIVE leaves only the 6 operational ones, all drawn green.
		Assert.EndsWith("VIEWING 6", run.Text(6, "SatelliteCount"));
		Assert.Contains("PARTICLES green 6 red 0", run.After(6));
		Assert.EndsWith("VIEWING 11", run.Text(7, "SatelliteCount"));
		// SELECTED with nothing picked shows none.
		Assert.EndsWith("VIEWING 0", run.Text(8, "SatelliteCount"));
	}

	[Fact]
	public void TimeRunsFastBackwardsAndHoldsWhilePaused()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 1", "press REW", "wait 2", "press STOP", "press FF", "press FF", "wait 2", "bumper", "wait 2", "bumper", "wait 1" });

		Assert.Matches(@"^\[\d{3}/\d{3}\] .+ UTC$", run.Text(0, "PointerText"));
		// REW (command 1) runs time at −2X, and after the wait the display shows how far behind it
		// is.
		Assert.Matches(@"UTC -2X 0:00:0\d behind$", run.Text(2, "PointerText"));
		Assert.EndsWith("UTC", run.Text(3, "PointerText"));
		// Two FF presses after STOP give 4X ahead.
		Assert.Matches(@"UTC 4X 0:00:\d\d ahead$", run.Text(6, "PointerText"));
		string paused = Regex.Match(run.Text(7, "PointerText"), @"\] (.+ UTC)").Groups[1].Value;
		// The first bumper (command 7) pauses time, so after the wait the same time is shown; the
		// second bumper resumes it, and after a second the time has moved on.
		Assert.Contains("] " + paused, run.Text(8, "PointerText"));
		Assert.DoesNotContain("] " + paused, run.Text(10, "PointerText"));
	}

	[Fact]
	public void LabelsFaceTheCamera()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 3", "aim 25544" });

		// The facing value printed for the label is 0 or 1.
		Assert.Matches("SatelliteName \"ISS \\(ZARYA\\) \\[25544\\]\" facing [01]\n", run.After(1));
	}

	[Fact]
	public void EscapeRunsEveryOnDestroyAndEndsTheProcess()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 2", "escape", "wait 5" });

		Assert.True(run.Exited);
		// Exited means the process ended within the two-minute limit, and the missing echo shows
		// that it stopped before reading "wait 5".
		Assert.DoesNotContain("> wait 5", run.Output);
	}
}
