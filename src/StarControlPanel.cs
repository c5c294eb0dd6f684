/*
 * Drives the control panel: a move-and-scale mode, a numeric NORAD id search, the satellite count
 * line and optional sounds. Start gathers every PointerSystemObject present at that moment and
 * turns the mode off. This disables their colliders, so the pointer raycast cannot hover or grab
 * them. Turning the mode on re-enables the colliders, calls ARUI.ARButton.DisableAllButtons, then
 * enables its own button. SearchGo looks up the typed id, shows the satellite, adds its orbit and
 * colors the result backdrop green or red.
 */
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.UI;

public class STARControlPanel : MonoBehaviour {

	public static bool moveAndScaleOn;

	public TextMesh searchText;
	public TextMesh searchResultsText;
	public Renderer searchResultsBackdrop;
	public ARUI.ARButton moveAndScaleButton;
	public ARUI.ARButton soundToggleButton;
	public TextMesh satelliteCountText;
	
	PointerSystemObject[] pointerObjectArray;

	public AudioSource clickSound;
	public AudioSource highlightSound;

	// Use this for initialization
	void Start () {
		// Snapshot taken once; objects created later are not toggled.
		pointerObjectArray = FindObjectsOfType<PointerSystemObject>();

		MoveAndScaleOff();
		SearchClear();
	}

	void LateUpdate() {
		satelliteCountText.text = "TRACKING " + STARSatelliteController.Instance.satelliteCount.ToString() + " SATELLITES - VIEWING " + STARSatelliteController.Instance.viewCount.ToString();
	}

	public void MoveAndScaleOn() {
		// Order matters: disabling all first and then enabling this button leaves this button
		// enabled.
		ARUI.ARButton.DisableAllButtons();
		for(int i=0; i<pointerObjectArray.Length; i++) {
			Collider collider = pointerObjectArray[i].GetComponent<Collider>();
			if(collider!=null) {
				collider.enabled = true;
			}
		}
		moveAndScaleButton.EnableButton();
		moveAndScaleOn = true;
	}

	public void MoveAndScaleOff() {
		for(int i=0; i<pointerObjectArray.Length; i++) {
			Collider collider = pointerObjectArray[i].GetComponent<Collider>();
			if(collider!=null) {
				collider.enabled = false;
			}
		}
		ARUI.ARButton.EnableAllButtons();
		moveAndScaleOn = false;
	}

	public void AddDigit(string s) {
		// Input stops at five characters, so after 12345 a sixth digit is ignored.
		if(searchText.text.Length<5) {
			searchText.text+=s;
		}
	}

	public void SearchDigit1() {
		AddDigit("1");
	}

	public void SearchDigit2() {
		AddDigit("2");
	}

	public void SearchDigit3() {
		AddDigit("3");
	}

	public void SearchDigit4() {
		AddDigit("4");
	}

	public void SearchDigit5() {
		AddDigit("5");
	}

	public void SearchDigit6() {
		AddDigit("6");
	}

	public void SearchDigit7() {
		AddDigit("7");
	}

	public void SearchDigit8() {
		AddDigit("8");
	}

	public void SearchDigit9() {
		AddDigit("9");
	}

	public void SearchDigit0() {
		AddDigit("0");
	}

	public void SearchClear() {
		searchText.text = "";
	}

	public void SearchGo() {
		// The typed text is used as the key exactly as entered, so 00123 and 123 are different
		// ids.
		if(STARSatelliteData.Instance.satelliteIdDictionary.ContainsKey(searchText.text)) {
			var sat = STARSatelliteData.Instance.satelliteIdDictionary[searchText.text];
			int index = STARSatelliteData.Instance.satelliteIndexDictionary[sat];
			STARSatelliteController.Instance.ShowSatellite(index);

			STAROrbitController.Instance.AddSatellite(sat, true);

			searchResultsText.text = "FOUND NORADID ["+searchText.text+"] "+sat.Name;
			searchResultsBackdrop.material.color = new Color(0.0f,0.5f,0.0f,1);
		} else {
			searchResultsText.text = "NORADID ["+searchText.text+"] NOT FOUND";
			searchResultsBackdrop.material.color = new Color(0.5f,0.0f,0.0f,1);
		}
	}

	public void PlayHighlightSound() {
		// Sounds play only while the sound toggle button is selected.
		if(soundToggleButton.buttonSelected) {
			highlightSound.Play();
		}
	}

	public void PlayClickSound() {
		if(soundToggleButton.buttonSelected) {
			clickSound.Play();
		}
	}
}
