/*
 * Turns the Earth model to match the time controller's clock and lets the left thumbstick spin it.
 * Each frame, an Earth rotation angle computed from that time rotates either timeRotationRoot or,
 * with the opposite sign, sunRotationRoot. The thumbstick spin is skipped while this object is
 * grabbed or while the first registered controller's left pointer is grabbing.
 */
using UnityEngine;
using Vallero.OrbitTools;

public class STAREarth : MonoBehaviour {

	public static STAREarth Instance;

	public bool enableEarthRotation;
	public Transform rotationRoot;
	public Transform timeRotationRoot;
	public Transform sunRotationRoot;
	public float rotationRate;
	
	PointerSystemObject pointerObject;

	void Awake() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		pointerObject = GetComponent<PointerSystemObject>();
	}
	
	// Update is called once per frame
	void Update () {
		if(enableEarthRotation) {
			RotateToUTC();
		} else {
			SunRotateToUTC();
		}

		if(pointerObject.isGrabbed==false) {
			if(!PointerSystemController.pointerSystemArray[0].leftPointer.isGrabbing) {
				Vector3 dpad = PointerSystemController.pointerSystemArray[0].leftPointer.dpad;
	
				// Rotation
				if(Mathf.Abs(dpad.x)>Mathf.Abs(dpad.y)) {
					float thumbX = -dpad.x;
					// Dead zone of 0.2. For example, dpad.x 0.5 with rotationRate 30 and deltaTime
					// 0.02 turns rotationRoot by -0.3 degrees about up.
					if(Mathf.Abs(thumbX)>0.2f) {
						rotationRoot.localRotation *= Quaternion.Euler(Vector3.up*thumbX*rotationRate*Time.deltaTime);
					}
				}
			}
		}
	}
	void RotateToUTC() {
		Julian now = new Julian(STARTimeController.Instance.GetTime());
		double poleRot = wwaEra00(now.Date,0); 
		float poleRotDeg = (float)poleRot*Mathf.Rad2Deg;
		timeRotationRoot.localRotation = Quaternion.Euler(0,-poleRotDeg,0);
	}
	void SunRotateToUTC() {
		Julian now = new Julian(STARTimeController.Instance.GetTime());
		double poleRot = wwaEra00(now.Date,0); 
		float poleRotDeg = (float)poleRot*Mathf.Rad2Deg;
		sunRotationRoot.localRotation = Quaternion.Euler(0,poleRotDeg,0);
	}
	// Normalize angle in the range [0 … 2π).
	public static double wwaAnp(double a) {
		// C# % keeps the sign of a, so negative results are shifted up: -1 gives about 5.283.
		double w = a % D2PI; 
		if(w < 0) { 
			w+= D2PI;
		} 
		return w;
	}
	// Earth rotation angle for a two-part Julian date.
	public static double wwaEra00(double dj1, double dj2) {
		double d1, d2; 

		// The smaller part becomes d1, so argument order does not matter. t counts days from DJ00
		// and f adds the fractional parts, so (2451545.0, 0) gives t 0 and f 0.
		if (dj1 < dj2) {
			d1 = dj1; 
			d2 = dj2;
		} else {
			d1 = dj2; 
			d2 = dj1; 
		}

		double t  = (d1 + (d2 - DJ00));
		double f = d1 % 1d + d2 % 1d;
		double theta = wwaAnp(D2PI * (f + 0.7790572732640 + 0.00273781191135448 * t));
		return theta;    
	}

	/* The J2000.0 fundamental catalog (e.g., HCRS) epoch (JD 2451545.0).  */
	public const double DJ00 = 2451545.0;
	/* 2Pi */
	public const double D2PI = 6.2831853071795864769252867665590;
}
