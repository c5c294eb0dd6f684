/*
 * Tracks which object each hand's pointer aims at and lets the trigger grab and drop it. Each
 * frame, for each hand, a held object is carried along the pointer's ray and the thumbstick
 * changes its distance or scale. With nothing held, a raycast updates the hovered object, fires
 * OnHitEnter and OnHitExit, and trims the pointer's line. Pointer events are subscribed in Start.
 * Optional callbacks can consume trigger and bumper presses, and static flags expose the latest
 * press state.
 */
using UnityEngine;
using UnityEngine.XR;
using System.Collections.Generic;

public class PointerSystemController : MonoBehaviour {

	public PointerSystemPointer leftPointer;
	public PointerSystemPointer rightPointer;

	/// <summary>
	/// Hover state for each hand: the aimed object, its distance from the ray origin to the
	/// object's pivot (measured when hovering starts), and the thumbstick push or pull added during
	/// a grab.
	/// </summary>
	PointerSystemObject leftHit;
	float leftHitDist;
	float leftHitOffset;
	PointerSystemObject rightHit;
	float rightHitDist;
	float rightHitOffset;

	PointerSystemObject leftGrab;
	PointerSystemObject rightGrab;

	[HideInInspector]
	public bool isGrabbed;

	/// <summary>
	/// Filled in Awake; STAREarth reads element 0.
	/// </summary>
	public static List<PointerSystemController> pointerSystemArray = new List<PointerSystemController>();

	/// <summary>
	/// Returning true consumes the press, which skips grab and drop handling and the static
	/// triggerDown flag.
	/// </summary>
	public delegate bool OnTriggerDownCallback(PointerSystemPointer pointer);
	public OnTriggerDownCallback onTriggerDownCallback;
	public delegate bool OnBumperDownCallback(PointerSystemPointer pointer);
	public OnBumperDownCallback onBumperDownCallback;

	public static bool bumperDown;
	public static bool triggerDown;

	// Use this for initialization
	void Awake () {
		pointerSystemArray.Add(this);
	}

	// Use this for initialization
	void Start () {
		// Either pointer may be unassigned; Update then skips it.
		if(leftPointer!=null) {
			leftPointer.onTriggerDown+=OnTriggerDown;
			leftPointer.onTriggerUp+=OnTriggerUp;
			leftPointer.onBumperDown+=OnBumperDown;
			leftPointer.onBumperUp+=OnBumperUp;
		}
		
		if(rightPointer!=null) {
			rightPointer.onTriggerDown+=OnTriggerDown;
			rightPointer.onTriggerUp+=OnTriggerUp;
			rightPointer.onBumperDown+=OnBumperDown;
			rightPointer.onBumperUp+=OnBumperUp;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(leftGrab) {
			Vector3 dpad = leftPointer.dpad;

			// The dominant thumbstick axis picks the action. For example, dpad (0.2, 0.8) at
			// deltaTime 0.02 adds 0.016 to the offset and leaves the scale alone.
			if(Mathf.Abs(dpad.y)>Mathf.Abs(dpad.x)) {
				leftHitOffset+=dpad.y*Time.deltaTime;
			}
			float dist = leftHitDist+leftHitOffset;

			// Move left grab
			leftGrab.transform.position = leftPointer.transform.position + (Vector3)(leftPointer.transform.forward*dist);

			// Scale left grab
			if(Mathf.Abs(dpad.x)>Mathf.Abs(dpad.y)) {
				Vector3 newScale = leftGrab.transform.localScale + (Vector3.one*dpad.x*Time.deltaTime);
				// Only x is tested, and below 0.1 every axis resets to 0.1. A uniform scale of
				// 0.105 with dpad.x -1 and deltaTime 0.02 gives 0.085, which then becomes 0.1.
				if(newScale.x<0.1f) {
					newScale = Vector3.one*0.1f;
				}
				leftGrab.transform.localScale = newScale;
			}

			// STAREarth turns the Earth with the left thumbstick only while this is false.
			leftPointer.isGrabbing = true;
		} else if(leftPointer!=null) {
			// Left
			Ray ray = new Ray(leftPointer.transform.position,leftPointer.transform.forward);
			LayerMask mask = LayerMask.GetMask("PointerSystem", "UI");
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, float.MaxValue, mask)) {
				PointerSystemObject pso = hit.transform.GetComponent<PointerSystemObject>();
				// A hit without a PointerSystemObject, such as plain UI, keeps the hover state but
				// still sets the line length.
				if(pso!=null) {
					if(leftHit!=null) {
						// Switching objects exits the old one first; staying on the same one fires
						// nothing and keeps its first measured distance.
						if(pso!=leftHit) {
							leftHit.OnHitExit();
							leftHit = null;
						}
					}
					if(leftHit==null) {
						leftHit = pso;
						leftHitDist = Vector3.Distance(ray.origin, pso.transform.position);
						leftHit.OnHitEnter();
					}
				}
				leftPointer.SetDistance(hit.distance);
			} else {
				if(leftHit!=null) {
					leftHit.OnHitExit();
				}
				leftHit = null;
			}

			leftPointer.isGrabbing = false;
		}

		// Right

		if(rightGrab) {
			// Same steps as the left hand, using the right-hand fields.
			Vector3 dpad = rightPointer.dpad;

			if(Mathf.Abs(dpad.y)>Mathf.Abs(dpad.x)) {
				rightHitOffset+=dpad.y*Time.deltaTime;
			}
			float dist = rightHitDist+rightHitOffset;

			// Move the grab on the pointer vector
			rightGrab.transform.position = rightPointer.transform.position + (Vector3)(rightPointer.transform.forward*dist);

			// Scale grab
			if(Mathf.Abs(dpad.x)>Mathf.Abs(dpad.y)) {
				Vector3 newScale = rightGrab.transform.localScale + (Vector3.one*dpad.x*Time.deltaTime);
				if(newScale.x<0.1f) {
					newScale = Vector3.one*0.1f;
				}
				rightGrab.transform.localScale = newScale;
			}
			rightPointer.isGrabbing = true;
		} else if(rightPointer!=null) {

			// Right
			Ray ray = new Ray(rightPointer.transform.position,rightPointer.transform.forward);
			LayerMask mask = LayerMask.GetMask("PointerSystem", "UI");
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, float.MaxValue, mask)) {
				PointerSystemObject pso = hit.transform.GetComponent<PointerSystemObject>();
				if(pso!=null) {
					if(rightHit!=null) {
						if(pso!=rightHit) {
							rightHit.OnHitExit();
							rightHit = null;
						}
					}
					if(rightHit==null) {
						rightHit = pso;
						rightHitDist = Vector3.Distance(ray.origin, pso.transform.position);
						rightHit.OnHitEnter();
					}
				}
				rightPointer.SetDistance(hit.distance);
			} else {
				if(rightHit!=null) {
					rightHit.OnHitExit();
				}
				rightHit = null;
			}
			rightPointer.isGrabbing = false;
		}
	}

	void OnTriggerDown(PointerSystemPointer pointer) {
		// Raised only while neither hand holds anything; OnTriggerUp always clears it.
		if(leftGrab==null && rightGrab==null) {
			ARUI.ARButton.pointerAction = true;
		}

		if(onTriggerDownCallback!=null) {
			if(onTriggerDownCallback(pointer)) {
				return;
			}
		}

		// Left
		if(pointer.node == XRNode.LeftHand) {
			// A held object is dropped; otherwise the hovered object is grabbed, but only while
			// ARUI.ARButton.lastButton is null.
			if(leftGrab!=null) {
				leftGrab.OnDrop();
				leftGrab = null;
			} else if(leftHit!=null) {
if(ARUI.ARButton.lastButton==null) {
				// With the offset zeroed, the object is placed at leftHitDist, which was measured
				// when hovering began. Clearing leftHit makes the raycast fire OnHitEnter again
				// after the drop.
				leftHitOffset = 0;
				leftGrab = leftHit;
				leftGrab.OnGrab();
				leftHit = null;
}
			}
		}
		
		// Right
		if(pointer.node == XRNode.RightHand) {
			if(rightGrab!=null) {
				rightGrab.OnDrop();
				rightGrab = null;
			} else if(rightHit!=null) {
if(ARUI.ARButton.lastButton==null) {
				rightHitOffset = 0;
				rightGrab = rightHit;
				rightGrab.OnGrab();
				rightHit = null;
}
			}
		}

		triggerDown = true;
	}

	void OnTriggerUp(PointerSystemPointer pointer) {
		ARUI.ARButton.pointerAction = false;
		triggerDown = false;
	}

	void OnBumperDown(PointerSystemPointer pointer) {
		Debug.Log("OnBumperDown()");

		if(onBumperDownCallback!=null) {
			if(onBumperDownCallback(pointer)) {
				return;
			}
		}
		bumperDown = true;
	}

	void OnBumperUp(PointerSystemPointer pointer) {
		Debug.Log("OnBumperUp()");
		bumperDown = false;
	}
}
