/*
 * Checks the orbit library against fixed reference positions and element values. AssertPosition
 * builds a Tle and a Satellite on the WGS-72 model from two record lines, propagates to epoch plus
 * a number of minutes, and requires the result within a set distance of an expected position. The
 * other facts check a velocity, a throw for a decayed orbit and for broken records, the elements
 * Orbit reports, AzEl text, and conversions between Eci, Ecf and Geo. Each test builds its own
 * objects, so none shares state with another.
 */
using System;
using Vallero.OrbitTools;
using Xunit;

public class OrbitToolsTests
{
	// Element sets and positions (km, TEME) from the SGP4 verification run of the 2006 revision of
	// Spacetrack Report #3.
	const string Near1 = "1 00005U 58002B   00179.78495062  .00000023  00000-0  28098-4 0  4753";
	const string Near2 = "2 00005  34.2682 348.7242 1859667 331.7664  19.3264 10.82419157413667";
	const string HalfDay1 = "1 08195U 75081A   06176.33215444  .00000099  00000-0  11873-3 0   813";
	const string HalfDay2 = "2 08195  64.1586 279.0717 6877146 264.7651  20.2257  2.00491383225656";
	const string OneDay1 = "1 09998U 74033F   05148.79417928 -.00000112  00000-0  00000+0 0  4480";
	const string OneDay2 = "2 09998   9.4958 313.1750 0270971 327.5225  30.8097  1.16186785 45878";

	static void AssertPosition(string line1, string line2, double minutes, double x, double y, double z)
	{
		Tle tle = new Tle("TEST", line1, line2);
		Satellite sat = new Satellite(tle, new Wgs72());
		// Minutes are turned into ticks and rounded, not truncated, so a value such as 360 gives
		// exactly 216,000,000,000 ticks; negative minutes, as in the one-day case, give a time
		// before epoch.
		EciTime eci = sat.PositionEci(tle.Epoch.AddTicks((long)Math.Round(minutes * TimeSpan.TicksPerMinute)));

		// 0.01 km allows 10 m of error, and the message names the NORAD id and minutes so a
		// failure shows which case broke.
		Assert.True(eci.Distance(new Eci(new Vector(x, y, z))) < 0.01, $"{tle.NoradId} at {minutes} min");
	}

	[Fact]
	public void Sgp4NearEarthMatchesVerificationValues()
	{
		AssertPosition(Near1, Near2, 0, 7022.46529266, -1400.08296755, 0.03995155);
		AssertPosition(Near1, Near2, 360, -7154.03120202, -3783.17682504, -3536.19412294);
		AssertPosition(Near1, Near2, 4320, -9060.47373569, 4658.70952502, 813.68673153);

		// Velocity is checked through Orbit rather than Satellite, with each velocity wrapped in
		// an Eci so that Distance measures the difference in km/s; the tolerance is 1e-5.
		Tle tle = new Tle("TEST", Near1, Near2);
		EciTime eci = new Orbit(tle, new Wgs72()).PositionEci(tle.Epoch.AddMinutes(360));
		Assert.True(new Eci(eci.Velocity).Distance(new Eci(new Vector(4.741887409, -4.151817765, -2.093935425))) < 1e-5);
	}

	[Fact]
	public void Sdp4ResonantOrbitsMatchVerificationValues()
	{
		AssertPosition(HalfDay1, HalfDay2, 1200, 13729.19205837, 14097.70014810, 32547.52799890);
		AssertPosition(HalfDay1, HalfDay2, 2880, 3417.20931586, -16038.79510665, 1894.74934058);
		// One-day resonance, integrated backwards from epoch.
		AssertPosition(OneDay1, OneDay2, -720, -8535.81598158, 38171.79073851, 3331.00311285);
	}

	[Fact]
	public void DecayedOrbitThrows()
	{
		Tle tle = new Tle("TEST", "1 29141U 85108AA  06170.26783845  .99999999  00000-0  13519-0 0   718",
			"2 29141  82.4288 273.4882 0015848 277.2124  83.9133 15.93343074  6828");
		Orbit orbit = new Orbit(tle, new Wgs72());

		// A day after epoch the test expects a PropagationException rather than any position.
		Assert.Throws<PropagationException>(() => orbit.PositionEci(tle.Epoch.AddMinutes(1440)));
	}

	[Fact]
	public void OrbitReportsElements()
	{
		Orbit orbit = new Orbit(new Tle("TEST", Near1, Near2), new Wgs72());

		Assert.Equal("00005", orbit.SatNoradId);
		// With an int as the third argument, xUnit compares after rounding to that many decimal
		// places; the double form used for period and perigee below is a plain tolerance instead.
		Assert.Equal(0.1859667, orbit.Eccentricity, 7);
		Assert.Equal(34.2682, orbit.Inclination, 4);
		Assert.Equal(133.1, orbit.Period.TotalMinutes, 0.05);
		Assert.Equal(651.3, orbit.Perigee, 0.5);
	}

	[Fact]
	public void MalformedRecordThrows()
	{
		// Three broken records: the lines in the wrong order, the second line cut to 40
		// characters, and a letter put in place of a digit. ThrowsAny accepts any exception type.
		Assert.ThrowsAny<Exception>(() => new Tle("TEST", Near2, Near1));
		Assert.ThrowsAny<Exception>(() => new Tle("TEST", Near1, Near2.Substring(0, 40)));
		Assert.ThrowsAny<Exception>(() => new Tle("TEST", Near1, Near2.Replace("10.82419157", "10.8241915x")));
	}

	[Fact]
	public void AzElTextIsInDegreesByDefault()
	{
		// π/2 and π/6 radians are 90° and 30°; with both flags false only the azimuth is printed,
		// as radians to two places, so 1.5708 becomes 1.57.
		AzEl azEl = new AzEl(Math.PI / 2, Math.PI / 6);

		Assert.Equal("Az: 90.00 El: 30.00", azEl.ToString());
		Assert.Equal("Az: 1.57", azEl.ToString(false, false));
	}

	[Fact]
	public void EciToEcfAndBackReturnsStartAndLeavesSource()
	{
		Eci eci = new Eci(new Vector(7000.0, -1200.0, 300.0), new Vector(1.0, 7.0, -0.5));
		Julian date = new Julian(new DateTime(2026, 12, 13, 6, 0, 0, DateTimeKind.Utc));
		WgsModel model = new Wgs84();

		Ecf ecf = new Ecf(eci, date, model);
		Eci back = new Eci(ecf, date);

		// The source Eci still holds its first values after the conversion, while the Ecf X
		// differs from 7000 to three places, which shows the conversion actually rotated the
		// position.
		Assert.Equal(7000.0, eci.Position.X);
		Assert.Equal(1.0, eci.Velocity.X);
		Assert.NotEqual(7000.0, ecf.Position.X, 3);
		// Converting there and back must land within 1e-9 km of the start, and the velocity within
		// 1e-12 km/s.
		Assert.True(back.Distance(eci) < 1e-9);
		Assert.True(new Eci(back.Velocity).Distance(new Eci(eci.Velocity)) < 1e-12);
	}

	[Fact]
	public void GeodeticConversions()
	{
		WgsModel model = new Wgs84();
		// A point at zero latitude and longitude, 1.5 km up, lies on the X axis at the equatorial
		// radius plus 1.5.
		Ecf ecf = new Ecf(new Geo(0.0, 0.0, 1.5, model));

		Assert.Equal(model.Xkmper + 1.5, ecf.Position.X, 9);
		Assert.Equal(0.0, ecf.Position.Y, 9);
		Assert.Equal(0.0, ecf.Position.Z, 9);

		// At the north pole the distance from the centre is the polar radius.
		Julian date = new Julian(new DateTime(2026, 12, 13, 0, 0, 0, DateTimeKind.Utc));
		// The pole sits on the rotation axis, so its Z equals the polar radius whatever the date,
		// and Earth's turning cannot move it.
		Eci pole = new Eci(new Geo(Math.PI / 2, 0.0, 0.0, model), date);
		Assert.Equal(model.Xkmper * (1.0 - model.F), pole.Position.Z, 9);
	}
}
