/*
 * Draws a line and a distance label from one satellite to another. Each frame it takes the source
 * satellite from orbitSource once that has one. While both satellites are set, it links their
 * scene positions, shows their distance in km from their ECI positions at the time controller's
 * time, and names the target. Otherwise the line and labels are hidden.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Vallero.OrbitTools;

public class STARNearestSatellite : MonoBehaviour {

	public static List<STARNearestSatellite> nearestSatelliteList = new List<STARNearestSatellite>();

	public STAROrbit orbitSource;
	public LineRenderer line1;
	public TextMesh textMesh;
	public TextMesh textMeshTargetSat;

	[HideInInspector]
	public Satellite sourceSat;
	public Satellite nearSat;

	// Use this for initialization
	void Start () {
		line1.enabled = false;
		nearestSatelliteList.Add(this);
	}
	
	// Update is called once per frame
	void Update () {
		if(sourceSat==null) {
			sourceSat = orbitSource.satellite;
		}

		if(sourceSat!=null && nearSat!=null) {
			Vector3 pos0 = STARSatelliteController.Instance.GetSatellitePos(sourceSat);
			line1.SetPosition(0,pos0);
			Vector3 pos1 = STARSatelliteController.Instance.GetSatellitePos(nearSat);
			line1.SetPosition(1,pos1);
			line1.enabled = true;

			DateTime now = STARTimeController.Instance.GetTime();
			double distKm = sourceSat.PositionEci(now).Distance(nearSat.PositionEci(now));
			textMesh.transform.localPosition = pos0;
			// For example, 1234.56 km is shown as 1234.6KM.
			textMesh.text = distKm.ToString("F1") + "KM";
			textMesh.gameObject.SetActive(true);
			textMeshTargetSat.text = "to "+nearSat.Name + " ["+nearSat.Orbit.SatNoradId + "]";
			textMeshTargetSat.gameObject.SetActive(true);
		}
		if(sourceSat==null || nearSat==null) {
			textMesh.gameObject.SetActive(false);
			textMeshTargetSat.gameObject.SetActive(false);
			line1.enabled = false;
		}
	}
}
