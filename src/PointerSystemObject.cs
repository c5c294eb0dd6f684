using UnityEngine;

/// <summary>
/// Marker for objects the pointer rays can highlight and grab; it records only whether it is held.
/// </summary>
public class PointerSystemObject : MonoBehaviour {

	public bool isGrabbed;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	public void OnHitEnter() {
	}

	public void OnHitExit() {
	}

	public void OnGrab() {
		isGrabbed = true;
	}

	public void OnDrop() {
		isGrabbed = false;
	}
}
