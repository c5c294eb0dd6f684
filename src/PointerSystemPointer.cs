/*
 * Turns one tracked XR hand into a pointer. Each frame it copies the node's local tracked pose
 * onto this transform and samples that hand's trigger axis, bumper buttons and thumbstick. It then
 * turns the held states into one-shot down and up events. Start must run first, to pick the
 * trigger axis name and find the LineRenderer that SetDistance adjusts.
 */
using UnityEngine;
using UnityEngine.XR;

public class PointerSystemPointer : MonoBehaviour {

	public XRNode node;
	public TextMesh textMesh;

	/// <summary>
	/// Any node other than RightHand reads the left trigger axis.
	/// </summary>
	string triggerButton;

	/// <summary>
	/// The public Down flags hold the state already reported by an event; the private Pressed
	/// fields hold this frame's raw reading.
	/// </summary>
	[HideInInspector]
	public bool triggerDown;
	bool triggerPressed;

	[HideInInspector]
	public bool bumperDown;
	bool bumperPressed;

	public delegate void OnTrigger(PointerSystemPointer pointer);
	public OnTrigger onTriggerDown;
	public OnTrigger onTriggerUp;

	public delegate void OnBumper(PointerSystemPointer pointer);
	public OnBumper onBumperDown;
	public OnBumper onBumperUp;

	public Vector3 dpad;

	[HideInInspector]
	public bool isGrabbing;

	LineRenderer lineRenderer;

	// Use this for initialization
	void Start () {
		if(node==XRNode.RightHand) {
			triggerButton = "RightTrigger";
		} else {
			triggerButton = "LeftTrigger";
		}
		lineRenderer = GetComponent<LineRenderer>();
	}
	
	void OnDestroy() {
	}

	// Update is called once per frame
	void Update () {

		Vector3 lp = Vector3.zero;
		Quaternion lr = Quaternion.identity;

		lp = InputTracking.GetLocalPosition(node);
		lr = InputTracking.GetLocalRotation(node);

		// Bumper & Trigger
		if(Input.GetAxis(triggerButton)!=0) {
			// Any nonzero value, however slight the pull, counts as pressed.
			triggerPressed = true;
		} else {
			triggerPressed = false;
		}

		// Nodes other than the two hands leave bumperPressed unchanged.
		if(node==XRNode.LeftHand) {
			if(Input.GetButton("Fire3") || Input.GetButton("Jump")) {
				bumperPressed = true;
			} else {
				bumperPressed = false;
			}
		} else if(node==XRNode.RightHand) {
			if(Input.GetButton("Fire1") || Input.GetButton("Fire2")) {
				bumperPressed = true;
			} else {
				bumperPressed = false;
			}
		}

		if(node==XRNode.LeftHand) {
			dpad.x = Input.GetAxis("Horizontal");
			dpad.y = Input.GetAxis("Vertical");
		} else {
			dpad.x = Input.GetAxis("HorizontalR");
			dpad.y = Input.GetAxis("VerticalR");
		}

		// Set the transform
		transform.position = lp;
		transform.rotation = lr;

		// Trigger events
		if(triggerPressed) {
			// An event fires only on the frame the state changes, before the stored state is
			// updated.
			if(triggerDown==false) {
				if(onTriggerDown!=null) {
					onTriggerDown(this);
				}
				triggerDown = true;
			}
		} else {
			if(triggerDown==true) {
				if(onTriggerUp!=null) {
					onTriggerUp(this);
				}
				triggerDown = false;
			}
		}

		// Bumper events
		if(bumperPressed) {
			if(bumperDown==false) {
				if(onBumperDown!=null) {
					onBumperDown(this);
				}
				bumperDown = true;
			}
		} else {
			if(bumperDown==true) {
				if(onBumperUp!=null) {
					onBumperUp(this);
				}
				bumperDown = false;
			}
		}
	}

	public void SetDistance(float dist) {
		// A zero distance is replaced by 1 so the line keeps a length; point 1 is placed that far
		// along +z.
		if(dist==0) {
			dist = 1;
		}
		Vector3 pos = Vector3.forward * dist;
		lineRenderer.SetPosition(1, pos);
	}
}
