/*
 * Searches for pairs of satellites that pass close to each other and keeps a marker object for
 * each pair found. A background thread started in Start sorts satellites into eight lists by the
 * sign of each coordinate. Inside each list it picks the closest pair not already listed, and adds
 * it to nearMissList if its propagated distance is under nearMissDistKm. Update on the main thread
 * creates a STARNearMissObject marker for each new entry, flags entries whose marker reports a
 * distance above the same limit, and removes and destroys them. OnDestroy stops the thread and
 * waits for it to end.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Vallero.OrbitTools;
using UnityEngine;

public class STARNearMiss : MonoBehaviour
{
	/// <summary>
	/// One pair entry: sat1 and sat2 index the satellite list, prefab stays null until Update
	/// creates its marker, and Update sets remove once the pair drifts apart.
	/// </summary>
	public class NearMissList
	{
		public int sat1;
		public int sat2;
		public double distKm;
		public STARNearMissObject prefab;
		public bool remove;
	}

	public STARNearMissObject nearMissObjectPrefab;
	private Thread findNearMissThread;

	private bool threadRunning;

	private bool inited;

	private DateTime lastTime;

	/// <summary>
	/// Eight octant buckets of satellite indices, written only by the worker thread; a satellite
	/// with any coordinate exactly zero lands in none of them.
	/// </summary>
	private List<int> quad1List = new List<int>();

	private List<int> quad2List = new List<int>();

	private List<int> quad3List = new List<int>();

	private List<int> quad4List = new List<int>();

	private List<int> quad5List = new List<int>();

	private List<int> quad6List = new List<int>();

	private List<int> quad7List = new List<int>();

	private List<int> quad8List = new List<int>();

	/// <summary>
	/// The worker thread adds to this list and Update reads and removes from it; both change it
	/// only under a lock on the list.
	/// </summary>
	private List<NearMissList> nearMissList = new List<NearMissList>();

	public static bool viewOnlyNearMisses;

	public static bool enableNearMisses;

	public static STARNearMiss Instance;

	public float nearMissDistKm = 20f;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		// The first bucketing happens only once simulation time is more than 15 seconds from this
		// value; until then inited stays false and no pairs are searched.
		lastTime = STARTimeController.Instance.GetTime();
		threadRunning = true;
		findNearMissThread = new Thread(FindNearMissThread);
		findNearMissThread.Start();
	}

	private void OnDestroy()
	{
		if (findNearMissThread != null)
		{
			threadRunning = false;
			findNearMissThread.Join();
			findNearMissThread = null;
		}
	}

	private void Update()
	{
		for (int i = 0; i < nearMissList.Count; i++)
		{
			if (nearMissList[i] == null)
			{
				continue;
			}
			// A null prefab marks an entry the worker has just added, so the marker is created
			// here on the main thread; the marker's own Update keeps distInKm current, and the
			// check below reads it.
			if (nearMissList[i].prefab == null)
			{
				STARNearMissObject nearMissObject = UnityEngine.Object.Instantiate(nearMissObjectPrefab, base.transform);
				nearMissObject.transform.localScale = Vector3.one;
				nearMissObject.sat1Idx = nearMissList[i].sat1;
				nearMissObject.sat2Idx = nearMissList[i].sat2;
				nearMissObject.distInKm = nearMissList[i].distKm;
				nearMissList[i].prefab = nearMissObject;
			}
			else if (nearMissList[i].prefab.distInKm > nearMissDistKm)
			{
				nearMissList[i].remove = true;
			}
		}
		// Flagged entries are removed under the lock so the worker's Add and IsInNearMissList
		// calls do not see the list mid-change; j advances only when nothing was removed at that
		// slot.
		lock (nearMissList)
		{
			int j = 0;
			while (nearMissList.Count > 0 && j < nearMissList.Count)
			{
				if (nearMissList[j] != null && nearMissList[j].remove)
				{
					UnityEngine.Object.Destroy(nearMissList[j].prefab.gameObject);
					nearMissList.RemoveAt(j);
				}
				else
				{
					j++;
				}
			}
		}
	}

	private void FindNearMissThread()
	{
		while (threadRunning)
		{
			if (STARTimeController.Instance.pauseTime)
			{
				continue;
			}
			var dateTime = STARTimeController.Instance.GetTime();
			var satelliteCount = STARSatelliteController.Instance.satelliteCount;
			if (satelliteCount <= 0)
			{
				continue;
			}
			var timeSpan = dateTime - lastTime;
			// Buckets are rebuilt only when simulation time has moved more than 15 seconds either
			// way since the last rebuild, e.g. a change of 20 s rebuilds, 10 s or -10 s does not.
			if (timeSpan.TotalSeconds > 15.0 || timeSpan.TotalSeconds < -15.0)
			{
				quad1List.Clear();
				quad2List.Clear();
				quad3List.Clear();
				quad4List.Clear();
				quad5List.Clear();
				quad6List.Clear();
				quad7List.Clear();
				quad8List.Clear();
				for (int i = 0; i < satelliteCount; i++)
				{
					double x = 0.0;
					double y = 0.0;
					double z = 0.0;
					// If propagation throws, x, y and z stay 0 and the satellite joins no bucket
					// this round. Y and Z are swapped, as STAROrbit does for orbit points.
					try
					{
						global::Vallero.OrbitTools.Satellite satellite = STARSatelliteData.Instance.satelliteList[i];
						x = satellite.PositionEci(dateTime).Position.X;
						y = satellite.PositionEci(dateTime).Position.Z;
						z = satellite.PositionEci(dateTime).Position.Y;
					}
					catch
					{
					}
					if (x < 0.0 && y < 0.0 && z < 0.0)
					{
						quad1List.Add(i);
					}
					if (x < 0.0 && y < 0.0 && z > 0.0)
					{
						quad2List.Add(i);
					}
					if (x < 0.0 && y > 0.0 && z < 0.0)
					{
						quad3List.Add(i);
					}
					if (x < 0.0 && y > 0.0 && z > 0.0)
					{
						quad4List.Add(i);
					}
					if (x > 0.0 && y < 0.0 && z < 0.0)
					{
						quad5List.Add(i);
					}
					if (x > 0.0 && y < 0.0 && z > 0.0)
					{
						quad6List.Add(i);
					}
					if (x > 0.0 && y > 0.0 && z < 0.0)
					{
						quad7List.Add(i);
					}
					if (x > 0.0 && y > 0.0 && z > 0.0)
					{
						quad8List.Add(i);
					}
				}
				lastTime = dateTime;
				inited = true;
			}
			if (inited && enableNearMisses)
			{
				CheckNearDistance(quad1List, nearMissDistKm);
				CheckNearDistance(quad2List, nearMissDistKm);
				CheckNearDistance(quad3List, nearMissDistKm);
				CheckNearDistance(quad4List, nearMissDistKm);
				CheckNearDistance(quad5List, nearMissDistKm);
				CheckNearDistance(quad6List, nearMissDistKm);
				CheckNearDistance(quad7List, nearMissDistKm);
				CheckNearDistance(quad8List, nearMissDistKm);
			}
		}
	}

	/// <summary>
	/// Compares every pair in one bucket by squared distance between scene positions, skipping
	/// satellites already in nearMissList, and keeps only the closest pair. That pair alone is
	/// measured in kilometres by propagation and added if under threshold, so at most one entry per
	/// bucket per pass. For a bucket [3, 7, 9] the pairs tried are (3,7), (3,9) and (7,9).
	/// </summary>
	private void CheckNearDistance(List<int> quadList, double threshold)
	{
		float minSqrDist = float.MaxValue;
		int closestSat1 = -1;
		int closestSat2 = -1;
		for (int i = 0; i < quadList.Count; i++)
		{
			int satIdx1 = quadList[i];
			Vector3 pos1 = STARSatelliteController.Instance.satellitePositionArray[satIdx1];
			for (int j = i; j < quadList.Count; j++)
			{
				int satIdx2 = quadList[j];
				if (satIdx2 != satIdx1)
				{
					Vector3 delta = STARSatelliteController.Instance.satellitePositionArray[satIdx2] - pos1;
					float sqrMagnitude = delta.sqrMagnitude;
					if (sqrMagnitude < minSqrDist && !IsInNearMissList(satIdx1) && !IsInNearMissList(satIdx2))
					{
						minSqrDist = sqrMagnitude;
						closestSat1 = satIdx1;
						closestSat2 = satIdx2;
					}
				}
			}
		}
		if (closestSat1 != -1 && closestSat2 != -1)
		{
			DateTime time = STARTimeController.Instance.GetTime();
			global::Vallero.OrbitTools.Satellite satellite = STARSatelliteData.Instance.satelliteList[closestSat1];
			global::Vallero.OrbitTools.Satellite satellite2 = STARSatelliteData.Instance.satelliteList[closestSat2];
			double distKm = satellite.PositionEci(time).Distance(satellite2.PositionEci(time));
			if (distKm < threshold)
			{
				NearMissList entry = new NearMissList();
				entry.sat1 = closestSat1;
				entry.sat2 = closestSat2;
				entry.distKm = distKm;
				lock (nearMissList)
				{
					nearMissList.Add(entry);
				}
			}
		}
	}

	/// <summary>
	/// Checked during pair selection so that a satellite already held in an entry is not picked for
	/// a new pair.
	/// </summary>
	public bool IsInNearMissList(int idx)
	{
		lock (nearMissList)
		{
			for (int i = 0; i < nearMissList.Count; i++)
			{
				if (nearMissList[i] != null && (nearMissList[i].sat1 == idx || nearMissList[i].sat2 == idx))
				{
					return true;
				}
			}
		}
		return false;
	}
}
