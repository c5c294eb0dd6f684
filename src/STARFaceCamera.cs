using UnityEngine;

/// <summary>
/// Billboard that keeps text readable from the main camera.
/// </summary>
public class STARFaceCamera : MonoBehaviour {

	// Update is called once per frame
	void LateUpdate () {
		transform.LookAt(Camera.main.transform.position, Vector3.up);
		// LookAt points +Z at the camera, which shows a text mesh's back, so it is turned half a
		// turn.
		transform.rotation *= Quaternion.Euler(0,180,0);
	}
}
