/*
 * Creates, tracks and destroys STAROrbit lines per satellite, keeping solarOrbitDict and
 * solarOrbitList in step so each satellite has at most one orbit object.
 */
using System.Collections.Generic;
using Vallero.OrbitTools;
using UnityEngine;

public class STAROrbitController : MonoBehaviour
{
	public STAROrbit orbitPrefab;

	public Transform orbitRoot;

	private List<STAROrbit> solarOrbitList = new List<STAROrbit>();

	public Dictionary<global::Vallero.OrbitTools.Satellite, STAROrbit> solarOrbitDict = new Dictionary<global::Vallero.OrbitTools.Satellite, STAROrbit>();

	private Color lastColor;

	public static STAROrbitController Instance;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void AddSatellite(global::Vallero.OrbitTools.Satellite sat, bool nearDist = true)
	{
		// Calling this for a satellite that already has an orbit removes it instead, so the method
		// toggles.
		if (solarOrbitDict.ContainsKey(sat))
		{
			RemSatellite(sat);
			return;
		}
		// With nearDist false the orbit reuses the last random colour, which is the default Color
		// until one has been drawn. Blue is kept at 0.5 or above.
		Color color = lastColor;
		if (nearDist)
		{
			float r = Random.value;
			float g = Random.value;
			float b = Mathf.Min(Random.value + 0.5f, 1f);
			color = new Color(r, g, b, 1f);
			lastColor = color;
		}
		STAROrbit orbit = Object.Instantiate(orbitPrefab);
		orbit.transform.parent = orbitRoot;
		orbit.transform.localPosition = Vector3.zero;
		orbit.transform.localScale = Vector3.one;
		orbit.transform.localRotation = Quaternion.identity;
		orbit.SetSatellite(sat);
		orbit.SetColor(color);
		orbit.showNearDist = nearDist;
		orbit.gameObject.name = sat.Name;
		solarOrbitDict.Add(sat, orbit);
		solarOrbitList.Add(orbit);
	}

	public void RemSatellite(global::Vallero.OrbitTools.Satellite sat)
	{
		if (solarOrbitDict.ContainsKey(sat))
		{
			STAROrbit orbit = solarOrbitDict[sat];
			if (orbit != null)
			{
				solarOrbitDict.Remove(sat);
				solarOrbitList.Remove(orbit);
				Object.Destroy(orbit.gameObject);
			}
		}
	}

	public void RemSatellite(int idx)
	{
		RemSatellite(STARSatelliteData.Instance.satelliteList[idx]);
	}

	public void RemoveAllOrbits()
	{
		// Unity defers Destroy to the end of the frame, so the objects still exist until then,
		// while both collections are empty at once.
		for (int i = 0; i < solarOrbitList.Count; i++)
		{
			Object.Destroy(solarOrbitList[i].gameObject);
		}
		solarOrbitList.Clear();
		solarOrbitDict.Clear();
	}
}
