/*
 * Draws one near-miss marker: a line between two satellites with a distance label. The label is
 * coloured by closeness and expands to names and SatNoradId values while the left pointer's ray
 * hits the marker's collider. GetNearMissObject returns the first highlighted marker from a static
 * registry.
 */
using System.Collections.Generic;
using Vallero.OrbitTools;
using UnityEngine;

public class STARNearMissObject : MonoBehaviour
{
	/// <summary>
	/// Every marker registers here in Start, and leaves in OnDestroy, so GetNearMissObject can find
	/// the highlighted one.
	/// </summary>
	private static List<STARNearMissObject> nearMissObjectList = new List<STARNearMissObject>();

	public TextMesh textMesh;

	private LineRenderer lineRenderer;

	[HideInInspector]
	public int sat1Idx;

	[HideInInspector]
	public int sat2Idx;

	[HideInInspector]
	public double distInKm;

	private bool isHighlighting;

	private Collider myCollider;

	private void Start()
	{
		lineRenderer = GetComponent<LineRenderer>();
		myCollider = GetComponent<Collider>();
		nearMissObjectList.Add(this);
	}

	private void OnDestroy()
	{
		nearMissObjectList.Remove(this);
	}

	private void Update()
	{
		RaycastHit hitInfo;
		Ray ray = new Ray(PointerSystemController.pointerSystemArray[0].leftPointer.transform.position, PointerSystemController.pointerSystemArray[0].leftPointer.transform.forward);
		if (myCollider.Raycast(ray, out hitInfo, float.MaxValue))
		{
			isHighlighting = true;
		}
		else
		{
			isHighlighting = false;
		}
		// The marker itself moves to the first satellite, and the line's two ends follow both
		// satellites.
		Vector3 sat1Pos = (base.transform.position = STARSatelliteController.Instance.GetSatelliteLocalPos(sat1Idx));
		Vector3 sat2Pos = STARSatelliteController.Instance.GetSatelliteLocalPos(sat2Idx);
		lineRenderer.SetPosition(0, sat1Pos);
		lineRenderer.SetPosition(1, sat2Pos);
		var satellite = STARSatelliteData.Instance.satelliteList[sat1Idx];
		var satellite2 = STARSatelliteData.Instance.satelliteList[sat2Idx];
		// While time is paused the distance and colour keep their last values. Limits: at most 2
		// km is red, at most 5 km yellow, otherwise white; e.g. 3.4 km is yellow. STARNearMiss
		// reads distInKm to decide when to drop this pair.
		if (!STARTimeController.Instance.pauseTime)
		{
			var time = STARTimeController.Instance.GetTime();
			distInKm = satellite.PositionEci(time).Distance(satellite2.PositionEci(time));
			if (distInKm <= 2.0)
			{
				textMesh.color = Color.red;
			}
			else if (distInKm <= 5.0)
			{
				textMesh.color = Color.yellow;
			}
			else
			{
				textMesh.color = Color.white;
			}
		}
		if (isHighlighting)
		{
			textMesh.text = satellite.Name + " [" + satellite.Orbit.SatNoradId + "] to " + satellite2.Name + " [" + satellite2.Orbit.SatNoradId + "] " + distInKm.ToString("F2") + "KM";
		}
		else
		{
			// F2 gives two decimals, e.g. 3.4 shows as "3.40KM".
			textMesh.text = distInKm.ToString("F2") + "KM";
		}
		lineRenderer.enabled = STARNearMiss.enableNearMisses;
		textMesh.gameObject.SetActive(STARNearMiss.enableNearMisses);
	}

	public static STARNearMissObject GetNearMissObject()
	{
		// Returns null when near misses are disabled or nothing is highlighted; with several
		// highlighted, the earliest registered wins.
		if (STARNearMiss.enableNearMisses)
		{
			for (int i = 0; i < nearMissObjectList.Count; i++)
			{
				if (nearMissObjectList[i].isHighlighting)
				{
					return nearMissObjectList[i];
				}
			}
		}
		return null;
	}
}
