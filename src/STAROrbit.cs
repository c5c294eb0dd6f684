/*
 * Draws one satellite's orbit as a line sampled over one full period from the current simulation
 * time. A name label and a location line are anchored at the first point, which is the current
 * position.
 */
using Vallero.OrbitTools;
using UnityEngine;

public class STAROrbit : MonoBehaviour
{
	[HideInInspector]
	public LineRenderer lineRenderer;

	[HideInInspector]
	public int satelliteIdx;

	[HideInInspector]
	public global::Vallero.OrbitTools.Satellite satellite;

	public TextMesh satNameTextMesh;

	public LineRenderer earthLocationLine;

	[HideInInspector]
	public bool showNearDist;

	private bool pathPlotted;

	private void Awake()
	{
		lineRenderer = GetComponent<LineRenderer>();
		for (int i = 0; i < lineRenderer.positionCount; i++)
		{
			lineRenderer.SetPosition(i, Vector3.zero);
		}
	}

	private void Update()
	{
		// Replots every frame while time runs; when paused it plots once and then keeps the last
		// path.
		if (!STARTimeController.Instance.pauseTime || !pathPlotted)
		{
			PlotOrbit();
		}
	}

	private void PlotOrbit()
	{
		global::Vallero.OrbitTools.Satellite satellite = this.satellite;
		int pointCount = lineRenderer.positionCount;
		var dateTime = STARTimeController.Instance.GetTime();
		float labelOffset = 15f;
		// The period is split evenly over the line's points, e.g. a 5400 s period with 100 points
		// gives 54 s between samples.
		double stepSeconds = satellite.Orbit.Period.TotalSeconds / pointCount;
		Vector3 point = Vector3.zero;
		for (int i = 0; i < pointCount; i++)
		{
			try
			{
				EciTime eciTime = satellite.Orbit.PositionEci(dateTime);
				eciTime.ScalePosVector(STARSatelliteController.Instance.scaleFactor);
				double x = eciTime.Position.X;
				double z = eciTime.Position.Z;
				double y = eciTime.Position.Y;
				point.x = (float)x;
				// After scaling to scene units by scaleFactor, Y and Z are swapped when placing
				// the point.
				point.y = (float)z;
				point.z = (float)y;
				lineRenderer.SetPosition(i, point);
				if (i == 0)
				{
					if (showNearDist)
					{
						// The label sits 15/1500 = 0.01 units above the current position.
						satNameTextMesh.transform.localPosition = point + Vector3.up * (labelOffset / 1500f);
						satNameTextMesh.text = satellite.Name + " [" + satellite.Orbit.SatNoradId + "]";
						earthLocationLine.SetPosition(0, point);
					}
					else
					{
						earthLocationLine.SetPosition(0, point);
						satNameTextMesh.text = "";
					}
				}
			}
			catch
			{
			}
			// If propagation throws, this point keeps its old value; the next point still moves on
			// by one step.
			dateTime = dateTime.AddSeconds(stepSeconds);
		}
		pathPlotted = true;
	}

	public void SetSatellite(global::Vallero.OrbitTools.Satellite sat)
	{
		// The dictionary indexer throws if sat has no index.
		satelliteIdx = STARSatelliteData.Instance.satelliteIndexDictionary[sat];
		satellite = sat;
	}

	public void SetColor(Color color)
	{
		lineRenderer.material.color = color;
	}
}
