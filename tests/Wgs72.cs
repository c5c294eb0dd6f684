using Vallero.OrbitTools;

/// <summary>
/// The WGS-72 model that the published SGP4 verification values were computed with.
/// </summary>
public class Wgs72 : WgsModel
{
	public Wgs72() : base(398600.8, 6378.135, 1.0 / 298.26, 0.001082616, -0.00000253881, -0.00000165597)
	{
	}
}
