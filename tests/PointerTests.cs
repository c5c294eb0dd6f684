/*
 * Drives the program through StarProcess with typed commands and checks the TEXT, LINE, SOUND and
 * PARTICLES lines it prints. After(n) and Text(n, name) count commands from 0, so the leading wait
 * is command 0 and each assertion reads the output of one command. Some tests build their own
 * element sets as a string, so the run loads only those satellites. Count tells how many orbit
 * lines a block holds.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 4, 5, 6, 8, 9, 10 and 12 of JOBS.md from the start, and the rules they rest on.
/// </summary>
public class PointerTests
{
	/// <summary>
	/// Orbit lines are printed under this path; a test finds an orbit by this prefix, a name and
	/// the words "60 points".
	/// </summary>
	const string Orbits = "LINE Earth/RotationRoot/OrbitRoot/";

	static int Count(string text, string pattern)
	{
		// The pattern is a regex, so a name with brackets must be escaped or matched with a class
		// such as [^/]+.
		return Regex.Matches(text, pattern).Count;
	}

	[Fact]
	public void PickShowsTheNameAndTriggerTogglesTheOrbit()
	{
		// Aimed pointing takes the first satellite in its cone, so only the ISS (the first loaded)
		// is aimed at; the search adds the second orbit.
		StarProcess run = StarProcess.Run(new[] { "wait 3", "aim 25544", "trigger", "trigger", "trigger", "press 2", "press 0", "press 5", "press 8", "press 0", "press GO", "press CLEARORBITS" });

		// Command 1 aims and command 2 triggers, which puts the name on the satellite's own label
		// and draws its orbit; the second trigger removes the orbit and the third adds it back.
		Assert.Equal("ISS (ZARYA) [25544]", run.Text(1, "SatelliteName"));
		Assert.Equal("ISS (ZARYA) [25544]", run.Text(2, "ISS (ZARYA)/SatName"));
		Assert.Contains(Orbits + "ISS (ZARYA) 60 points", run.After(2));
		Assert.Contains("SOUND ConfirmSound", run.After(2));
		Assert.DoesNotContain(Orbits, run.After(3));
		// The digits typed in commands 5 to 9 spell 20580, and GO adds that satellite's orbit
		// beside the ISS orbit from the third trigger.
		Assert.Equal(2, Count(run.After(10), Orbits + "[^/]+ 60 points"));
		Assert.DoesNotContain(Orbits, run.After(11));
	}

	[Fact]
	public void NearestFollowsWhatIsShown()
	{
		// The debris pair keeps 3 km apart; once the other is hidden, the nearest is another satellite.
		StarProcess run = StarProcess.Run(new[] { "wait 3", "press 4", "press 9", "press 8", "press 6", "press 3", "press GO", "press LEO" });

		// Commands 1 to 6 search for 49863, and its nearest neighbour is then the other debris of
		// the pair.
		Assert.Equal("to COSMOS 1408 DEB [49864]", run.Text(6, "NearestSatellite"));
		Assert.Equal("3.0KM", run.Text(6, "NearestDistance"));
		Assert.Contains(Orbits + "COSMOS 1408 DEB/NearestLine", run.After(6));
		Assert.DoesNotContain("COSMOS", run.Text(7, "NearestSatellite"));
	}

	[Fact]
	public void NearMissMarksThePairAndAddsBothOrbits()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 2", "press NEARMISSES", "press FF", "press FF", "press FF", "wait 4", "aim 49863", "trigger", "press VIEWNEARMISSES", "press NEARMISSES" });

		// Command 5 is the wait after the three fast-forwards; a pair about 3 km apart is printed
		// in yellow.
		Assert.Matches("NearMissDistance \"3\\.\\d\\dKM\" yellow", run.After(5));
		Assert.Contains("LINE NearMisses/NearMissMarker", run.After(5));
		// The pair may be listed in either order, so both ids are allowed on each side.
		Assert.Matches(@"^COSMOS 1408 DEB \[4986[34]\] to COSMOS 1408 DEB \[4986[34]\] 3\.\d\dKM$", run.Text(6, "NearMissDistance"));
		// The trigger in command 7 hits the marker and adds both orbits of the pair.
		Assert.Equal(2, Count(run.After(7), Orbits + "COSMOS 1408 DEB 60 points"));
		Assert.EndsWith("VIEWING 2", run.Text(8, "SatelliteCount"));
		// Pressing NEARMISSES a second time leaves no near-miss output.
		Assert.DoesNotContain("NearMiss", run.After(9));

		// Two crossing pairs meet at their ascending nodes, 35 s and 80 s from now. The first pair's
		// marker goes while pointed at, once the pair is 20 km apart; the trigger on the second
		// pair's marker then adds both of its orbits.
		string tle = "";
		// Each satellite has an argument of perigee and mean anomaly of zero, so it sits at its
		// ascending node at epoch; both members of a pair share a node, 225° or 45°, but differ in
		// inclination, so the pair crosses there.
		for (int i = 0; i < 4; i++)
		{
			DateTime node = DateTime.UtcNow.AddSeconds(i < 2 ? 35 : 80);
			// The epoch is a two-digit year followed by the day of the year with the fraction of
			// the day, so day 100 at 06:00 gives 100.25000000.
			string epoch = (node.Year % 100).ToString("00") + (node.DayOfYear + node.TimeOfDay.TotalDays).ToString("000.00000000", CultureInfo.InvariantCulture);
			// The ":000" format pads the node to three digits, so 45 is written as 045 and the
			// columns stay fixed.
			tle += $"CROSS {i}\n1 4992{i}U 98067Z   {epoch}  .00000000  00000+0  00000+0 0  9990\n2 4992{i}  {new[] { 51, 57, 51, 54 }[i]}.0000 {(i < 2 ? 225 : 45):000}.0000 0001000 000.0000 000.0000 15.50000000270000\n";
		}
		// Command 6 aims at the first pair as it meets, and command 7 waits until the pair is 20
		// km apart.
		run = StarProcess.Run(new[] { "wait 2", "press NEARMISSES", "press FF", "press FF", "press FF", "wait 3", "aim 49920", "wait 7", "aim 49922", "trigger" }, tle);

		Assert.Contains("\"CROSS 0 [49920] to CROSS 1 [49921] ", run.After(6));
		Assert.DoesNotContain("[49921]", run.After(7));
		Assert.Contains("\"CROSS 2 [49922] to CROSS 3 [49923] ", run.After(8));
		// "CROSS [23]" matches both CROSS 2 and CROSS 3.
		Assert.Equal(2, Count(run.After(9), Orbits + "CROSS [23] 60 points"));
	}

	[Fact]
	public void NearMissColourBands()
	{
		string tle = "";
		string[] anomalies = { "200.0083", "120.0289", "40.0826" };
		for (int i = 0; i < anomalies.Length; i++)
		{
			// With i at 0, 1 and 2 the planes are 320, 200 and 80, written as 320.0000, 200.0000
			// and 080.0000.
			string raan = (320 - 120 * i).ToString("000.0000");
			// A{i} gets only the whole degrees of the anomaly and B{i} the full value, so 200.0083
			// is set against 200.0000, a gap of 0.0083°. At the orbit radius of about 6,880 km
			// this is about 1 km, and the other two gaps give about 3.5 km and 10 km. The ",8"
			// right-aligns to eight characters, so 40.0826 gains a leading space.
			tle += $"DEB A{i}\n1 4990{i}U 82092B   26344.45000000  .00000000  00000+0  00000+0 0  9990\n2 4990{i}  82.5612 {raan} 0001000 100.1100 {anomalies[i].Split('.')[0] + ".0000",8} 15.20113317270000\n";
			tle += $"DEB B{i}\n1 4991{i}U 82092C   26344.45000000  .00000000  00000+0  00000+0 0  9990\n2 4991{i}  82.5612 {raan} 0001000 100.1100 {anomalies[i],8} 15.20113317270000\n";
		}
		StarProcess run = StarProcess.Run(new[] { "wait 2", "press NEARMISSES", "press FF", "press FF", "press FF", "wait 4" }, tle);

		// The gaps of about 1, 3.5 and 10 km fall in the red, yellow and facing bands, and
		// rounding allows 0.9x or 1.0x and 9.9x or 10.0x.
		Assert.Matches("NearMissDistance \"(1\\.0|0\\.9)\\dKM\" red", run.After(5));
		Assert.Matches("NearMissDistance \"3\\.\\d\\dKM\" yellow", run.After(5));
		Assert.Matches("NearMissDistance \"(10\\.0|9\\.9)\\dKM\" facing", run.After(5));
	}

	[Fact]
	public void EarthTurnsToTheRotationAngleAndTheStickSpinsIt()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 1", "bumper", "wait 1", "stick 1 0 1", "stick 0.1 0 1" });

		// The time shown after command 2 is parsed with the current culture.
		DateTime time = DateTime.Parse(Regex.Match(run.Text(2, "PointerText"), @"\] (.+) UTC").Groups[1].Value, CultureInfo.CurrentCulture);
		// The days since the epoch in the line below feed the Earth rotation angle; at zero days
		// it is 0.7790572732640 × 360 ≈ 280.46°, so the expected turn is 360 − 280.46 = 79.54°.
		double days = (time - new DateTime(2000, 1, 1, 12, 0, 0)).TotalDays;
		double angle = 360 * ((0.7790572732640 + 1.00273781191135448 * days) % 1);
		double turn = double.Parse(Regex.Match(run.After(2), @"turn (\S+)").Groups[1].Value, CultureInfo.InvariantCulture);
		Assert.Equal((360 - angle) % 360, turn, 0.01);
		Assert.Contains("turn " + turn.ToString("F2", CultureInfo.InvariantCulture) + " spin 0.00", run.After(1));
		// One second of full stick spins the Earth by 260 to 279.99 degrees.
		Assert.Matches(@"spin 2[67]\d\.\d\d", run.After(3));
		// The spin text after the 0.1 stick matches that after the full stick, so the small input
		// changed no printed spin.
		Assert.Equal(Regex.Match(run.After(3), "spin .*").Value, Regex.Match(run.After(4), "spin .*").Value);
	}

	[Fact]
	public void SearchTakesFiveDigitsAndShowsWhatItFinds()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 3", "press ISS", "press 2", "press 5", "press 5", "press 4", "press 4", "press 1", "press GO", "press CLEAR", "press 9", "press GO" });

		Assert.EndsWith("VIEWING 10", run.Text(1, "SatelliteCount"));
		// The sixth digit, typed in command 7, is not taken; the text keeps five digits.
		Assert.Equal("25544", run.Text(7, "SearchText"));
		Assert.Contains("\"FOUND NORADID [25544] ISS (ZARYA)\" on green", run.After(8));
		Assert.Equal("ISS (ZARYA) [25544]", run.Text(8, "ISS (ZARYA)/SatName"));
		// A found satellite is added to the view, taking the count from 10 to 11.
		Assert.EndsWith("VIEWING 11", run.Text(8, "SatelliteCount"));
		// After CLEAR no SearchText line is printed at all, so Text gives null.
		Assert.Null(run.Text(9, "SearchText"));
		Assert.Contains("\"NORADID [9] NOT FOUND\" on red", run.After(11));
	}

	[Fact]
	public void MoveAndScaleGrabsOnlyWhileOn()
	{
		// The ray to a satellite may pass through the Earth and grab it, so the second trigger
		// after "aim 25544" leaves the Earth released either way.
		StarProcess run = StarProcess.Run(new[] { "wait 3", "press MOVESCALE", "press LEO", "aim earth", "trigger", "stick 0 1 1", "stick 1 0 1", "stick -1 0 3",
			"press MOVESCALE", "aim 25544", "trigger", "trigger", "press MOVESCALE", "aim earth", "trigger", "stick 0 1 1" });

		Assert.Contains("LEO", run.After(2));
		Assert.EndsWith("VIEWING 11", run.Text(2, "SatelliteCount"));
		Assert.DoesNotContain("SOUND Click", run.After(2));
		// After the trigger on the Earth (command 4), it is held at this position and scale.
		Assert.Contains("EARTH position (0.30, 1.20, 1.50) scale 0.15", run.After(4));
		Assert.DoesNotContain("EARTH position (0.30, 1.20, 1.50)", run.After(5));
		// One second of full stick adds 1, and the first frame's time a little more.
		Assert.Matches(@"scale 1\.(1[5-9]|2\d)", run.After(6));
		// Three seconds of full negative stick from about 1.2 would go below zero, yet 0.10 is
		// printed, so the scale stops there.
		Assert.Contains("scale 0.10", run.After(7));
		// The trigger while the Earth is held drops it and presses no button.
		Assert.Matches("LIT .*MOVESCALE", run.After(8));
		Assert.DoesNotContain("ClickSound", run.After(8));
		// Aiming at a satellite while move and scale is on shows no name.
		Assert.Null(run.Text(9, "SatelliteName"));
		Assert.DoesNotContain(Orbits, run.After(10));
		Assert.DoesNotContain("ConfirmSound", run.After(10));
		// The MOVESCALE press in command 12 turns the mode off.
		Assert.DoesNotMatch("LIT .*MOVESCALE", run.After(12));
		string earth = Regex.Match(run.After(13), "EARTH .* scale").Value;
		// With the mode off, the aim, trigger and stick in commands 13 to 15 leave the Earth where
		// it was.
		Assert.Equal(earth, Regex.Match(run.After(15), "EARTH .* scale").Value);
	}

	[Fact]
	public void SoundsPlayOnlyWhileSoundIsSelected()
	{
		StarProcess run = StarProcess.Run(new[] { "wait 3", "press MEO", "aim 25544", "trigger", "press SOUND", "press MEO", "aim 25544", "trigger" });

		Assert.Contains("SOUND HighlightSound", run.After(1));
		Assert.Contains("SOUND ClickSound", run.After(1));
		Assert.Contains("SOUND ConfirmSound", run.After(3));
		// Range(5, 3) gives commands 5, 6 and 7, all after SOUND was pressed.
		Assert.Equal(0, Count(string.Concat(Enumerable.Range(5, 3).Select(run.After)), "SOUND "));
	}
}
