/*
 * Tracks which other satellites' colliders are touching this one: a collision entering adds the
 * other collider's satellite to nearSatList, and leaving removes it.
 */
using System.Collections.Generic;
using Vallero.OrbitTools;
using UnityEngine;

public class STARNearMissCollider : MonoBehaviour
{
	public List<global::Vallero.OrbitTools.Satellite> nearSatList = new List<global::Vallero.OrbitTools.Satellite>();

	public global::Vallero.OrbitTools.Satellite satellite;

	public Collider myCollider;

	private void Awake()
	{
		myCollider = GetComponent<Collider>();
		// The collider starts disabled, so no collisions are recorded until other code enables it.
		myCollider.enabled = false;
	}

	private void OnCollisionEnter(Collision collision)
	{
		Debug.Log($"OnCollisionEnter() satellite={satellite.Name}");
		STARNearMissCollider component = collision.gameObject.GetComponent<STARNearMissCollider>();
		if (component != null)
		{
			nearSatList.Add(component.satellite);
		}
	}

	private void OnCollisionExit(Collision collision)
	{
		Debug.Log($"OnCollisionExit() satellite={satellite.Name}");
		STARNearMissCollider component = collision.gameObject.GetComponent<STARNearMissCollider>();
		if (component != null)
		{
			nearSatList.Remove(component.satellite);
		}
	}
}
