/*
 * Creates every object that the satellite, orbit, time, pointer and panel scripts expect, fills
 * their public fields in code, and keeps a few transforms and the button table for Commands to
 * drive and inspect. The constructor works in order: camera and pointers, then the Earth
 * hierarchy, the data and controller scripts, two prefabs, and last the control panel and its
 * buttons. Button needs panel and controlPanel set before its first call, and uses buttonCount to
 * place each button on a seven-wide grid. The orbit and near-miss templates are built once and
 * handed to their controllers.
 */
using System.Collections.Generic;
using ARUI;
using CodeStage.AdvancedFPSCounter;
using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Builds the objects that the Unity scene would hold, with the inspector values set in code: the
/// camera, both pointers, the Earth with the satellite visuals, the scripts, the orbit and near-miss
/// prefabs, and a panel of buttons wired to the scripts' methods.
/// </summary>
public class StarScene
{
	/// <summary>
	/// The camera's fixed position; the panel's orientation and Commands' facing angles are
	/// measured from it.
	/// </summary>
	public static readonly Vector3 cameraPosition = new Vector3(0, 1.6f, 0);
	/// <summary>
	/// The left hand's fixed position; Commands.Aim only turns the hand about this point.
	/// </summary>
	public static readonly Vector3 handPosition = new Vector3(-0.25f, 1.3f, 0.35f);

	/// <summary>
	/// Keyed by button name. Button overwrites an existing key, so a repeated name, such as a list
	/// title equal to a panel name, leaves only the later button reachable here.
	/// </summary>
	public readonly Dictionary<string, ARButton> buttons = new Dictionary<string, ARButton>();
	public readonly Transform earth;
	public readonly Transform spinRoot;
	public readonly Transform timeRoot;
	public readonly LineRenderer beam;
	public readonly Renderer searchBackdrop;

	/// <summary>
	/// Both are set in the constructor before the first Button call. Button parents to panel and
	/// reads controlPanel's sound methods.
	/// </summary>
	Transform panel;
	STARControlPanel controlPanel;
	/// <summary>
	/// The number of buttons made so far; it picks the next grid cell.
	/// </summary>
	int buttonCount;

	/// <summary>
	/// lists holds the online lists as TITLE=URL.
	/// </summary>
	public StarScene(string[] lists)
	{
		new GameObject("MainCamera").AddComponent<Camera>().transform.position = cameraPosition;
		new GameObject("FPSCounter").AddComponent<AFPSCounter>();

		PointerSystemPointer left = Pointer("LeftPointer", XRNode.LeftHand);
		PointerSystemPointer right = Pointer("RightPointer", XRNode.RightHand);
		// The pointer's text sits 0.05 above the left pointer in its local space.
		left.textMesh = Text("PointerText", left.transform, new Vector3(0, 0.05f, 0));
		// Kept so Commands can read the beam's second point.
		beam = left.GetComponent<LineRenderer>();
		PointerSystemController pointerSystem = new GameObject("PointerSystem").AddComponent<PointerSystemController>();
		pointerSystem.leftPointer = left;
		pointerSystem.rightPointer = right;
		// The right hand is posed once, pointing almost straight down, and no command moves it.
		// The 0.01 in z keeps the direction off exact vertical, where LookRotation with Vector3.up
		// as its up vector has no unique roll.
		InputTracking.SetPose(XRNode.RightHand, new Vector3(0.25f, 1.3f, 0.35f), Quaternion.LookRotation(new Vector3(0, -1, 0.01f), Vector3.up));

		// The globe: stick spin above, the Earth rotation angle below it, the satellites beside it.
		GameObject earthObject = new GameObject("Earth");
		earth = earthObject.transform;
		earth.position = new Vector3(0.3f, 1.2f, 1.5f);
		earth.localScale = Vector3.one * 0.15f;
		earthObject.layer = LayerMask.NameToLayer("PointerSystem");
		earthObject.AddComponent<PointerSystemObject>();
		earthObject.AddComponent<Collider>().radius = 1f;
		STAREarth earthScript = earthObject.AddComponent<STAREarth>();
		// RotationRoot holds both TimeRotationRoot and SatVisualsRoot, so the satellites turn with
		// the stick spin but not with TimeRotationRoot.
		spinRoot = Child("RotationRoot", earth);
		timeRoot = Child("TimeRotationRoot", spinRoot);
		earthScript.enableEarthRotation = true;
		earthScript.rotationRoot = spinRoot;
		earthScript.timeRotationRoot = timeRoot;
		// SunRotationRoot hangs from the Earth directly, so the stick spin does not turn it.
		earthScript.sunRotationRoot = Child("SunRotationRoot", earth);
		earthScript.rotationRate = 90f;
		Transform satRoot = Child("SatVisualsRoot", spinRoot);

		STARSatelliteData data = new GameObject("SatelliteData").AddComponent<STARSatelliteData>();
		data.issIdArray = new[] { "25544" };
		data.sciIdArray = new[] { "20580" };

		STARSatelliteController satellites = new GameObject("SatelliteController").AddComponent<STARSatelliteController>();
		satellites.useParticles = true;
		satellites.particlesPerGroup = 50;
		// Both particle systems sit under SatVisualsRoot and so turn with the spin.
		satellites.satelliteParticleSystemGroup = new[] { Child("ParticlesA", satRoot).gameObject.AddComponent<ParticleSystem>(), Child("ParticlesB", satRoot).gameObject.AddComponent<ParticleSystem>() };
		satellites.satVisualsRoot = satRoot;
		satellites.scaleFactor = 1.0 / 6378.137;
		// A null parent places the name label at the scene root.
		satellites.satelliteNameText = Label("SatelliteName", null);
		satellites.threadStoppedIndicator = new GameObject("ThreadStopped");
		satellites.confirmSound = Sound("ConfirmSound");

		STAROrbitController orbits = new GameObject("OrbitController").AddComponent<STAROrbitController>();
		orbits.orbitRoot = Child("OrbitRoot", spinRoot);
		orbits.orbitPrefab = OrbitPrefab();

		new GameObject("NearMisses").AddComponent<STARNearMiss>().nearMissObjectPrefab = NearMissPrefab();

		STARTimeController time = new GameObject("TimeController").AddComponent<STARTimeController>();
		STARHTTPController http = new GameObject("HTTPController").AddComponent<STARHTTPController>();

		panel = new GameObject("ControlPanel").transform;
		panel.position = new Vector3(-0.7f, 1.35f, 1.0f);
		// The panel's forward points along the line from the camera through the panel, so its
		// child texts report a facing near 0 in Describe.
		panel.rotation = Quaternion.LookRotation(panel.position - cameraPosition, Vector3.up);
		controlPanel = panel.gameObject.AddComponent<STARControlPanel>();
		controlPanel.satelliteCountText = Text("SatelliteCount", panel, new Vector3(0, 0.3f, 0));
		controlPanel.searchText = Text("SearchText", panel, new Vector3(0, -0.45f, 0));
		controlPanel.searchResultsText = Text("SearchResults", panel, new Vector3(0, -0.5f, 0));
		// The backdrop Renderer sits on the search results text's own object, which is how
		// Describe recognises that text and prints the backdrop colour.
		searchBackdrop = controlPanel.searchResultsText.gameObject.AddComponent<Renderer>();
		controlPanel.searchResultsBackdrop = searchBackdrop;
		controlPanel.clickSound = Sound("ClickSound");
		controlPanel.highlightSound = Sound("HighlightSound");

		// Every satellite is shown at first, so the orbit-type toggles and ALL start selected.
		Button("LEO", true, satellites.ShowLEO, satellites.HideLEO);
		Button("MEO", true, satellites.ShowMEO, satellites.HideMEO);
		Button("HEO", true, satellites.ShowHEO, satellites.HideHEO);
		Button("GEO", true, satellites.ShowGEO, satellites.HideGEO);
		Button("ISS", true, satellites.ShowISS, satellites.HideISS);
		Button("SCI", true, satellites.ShowSCI, satellites.HideSCI);
		Button("STARLINK", true, satellites.ShowStarlink, satellites.HideStarlink);
		// LIVE and the buttons below it that pass one method twice run that method on every press,
		// whatever the toggle state.
		satellites.liveSatsButton = Button("LIVE", false, satellites.ShowLiveSats, satellites.ShowLiveSats);
		Button("ALL", true, satellites.ShowAll, satellites.HideAll);
		Button("SELECTED", false, satellites.ShowSelected, satellites.ShowSelected);
		satellites.nearMissButton = Button("NEARMISSES", false, satellites.EnableNearMisses, satellites.DisableNearMisses);
		Button("VIEWNEARMISSES", false, satellites.ShowNearMisses, satellites.HideNearMisses);
		Button("CLEARORBITS", false, orbits.RemoveAllOrbits, orbits.RemoveAllOrbits);
		// The controller gets ten of the buttons in this order; SELECTED, VIEWNEARMISSES and
		// CLEARORBITS are not among them.
		satellites.arButtonArray = new[] { buttons["LEO"], buttons["MEO"], buttons["HEO"], buttons["GEO"], buttons["ISS"], buttons["SCI"], buttons["STARLINK"], buttons["LIVE"], buttons["ALL"], buttons["NEARMISSES"] };

		Button("FF", false, time.FF, time.FF);
		Button("REW", false, time.REW, time.REW);
		time.playButton = Button("PLAY", false, time.PLAY, time.PLAY);
		time.pauseButton = Button("PAUSE", false, time.PAUSE, time.PAUSE);
		Button("STOP", false, time.STOP, time.STOP);
		Button("RESET", false, time.RESET, time.RESET);

		// The same button goes to both the satellite controller and the panel.
		satellites.moveScaleButton = controlPanel.moveAndScaleButton = Button("MOVESCALE", false, controlPanel.MoveAndScaleOn, controlPanel.MoveAndScaleOff);
		// SOUND starts selected and has no callbacks, so a press only flips its state and colour.
		satellites.soundToggleButton = controlPanel.soundToggleButton = Button("SOUND", true, null, null);

		// Indexed by digit, so button i calls SearchDigit i.
		ARButton.OnButton[] digits = { controlPanel.SearchDigit0, controlPanel.SearchDigit1, controlPanel.SearchDigit2, controlPanel.SearchDigit3, controlPanel.SearchDigit4, controlPanel.SearchDigit5, controlPanel.SearchDigit6, controlPanel.SearchDigit7, controlPanel.SearchDigit8, controlPanel.SearchDigit9 };
		for (int i = 0; i < digits.Length; i++)
		{
			Button(i.ToString(), false, digits[i], digits[i]);
		}
		Button("CLEAR", false, controlPanel.SearchClear, controlPanel.SearchClear);
		Button("GO", false, controlPanel.SearchGo, controlPanel.SearchGo);

		// There is one url entry and one button per argument; with no arguments both arrays are
		// empty.
		http.urlData = new STARHTTPController.UrlData[lists.Length];
		http.buttonArray = new ARButton[lists.Length];
		for (int i = 0; i < lists.Length; i++)
		{
			// index copies i so each lambda keeps its own number. The for-loop variable is shared
			// across iterations, so capturing i would give every button the final value.
			int index = i;
			// Splitting stops at the first '=', so 'Weather=a=b' gives title 'Weather' and url
			// 'a=b'. Each argument needs an '=', or parts[1] does not exist.
			string[] parts = lists[i].Split('=', 2);
			http.urlData[i] = new STARHTTPController.UrlData { title = parts[0], Url = parts[1] };
			// The list's title also names its button.
			http.buttonArray[i] = Button(parts[0], false, () => http.Show(index), () => http.Show(index));
		}
	}

	static Transform Child(string name, Transform parent)
	{
		Transform child = new GameObject(name).transform;
		child.parent = parent;
		return child;
	}

	static TextMesh Text(string name, Transform parent, Vector3 localPosition)
	{
		TextMesh text = Child(name, parent).gameObject.AddComponent<TextMesh>();
		// The offset is set after parenting, so it is relative to the parent, or to the root when
		// the parent is null.
		text.transform.localPosition = localPosition;
		return text;
	}

	// A text that turns to face the camera.
	static TextMesh Label(string name, Transform parent)
	{
		TextMesh text = Text(name, parent, Vector3.zero);
		text.gameObject.AddComponent<STARFaceCamera>();
		return text;
	}

	static LineRenderer Line(string name, Transform parent)
	{
		return Child(name, parent).gameObject.AddComponent<LineRenderer>();
	}

	static AudioSource Sound(string name)
	{
		return new GameObject(name).AddComponent<AudioSource>();
	}

	static PointerSystemPointer Pointer(string name, XRNode node)
	{
		GameObject pointerObject = new GameObject(name);
		// Each pointer carries its own LineRenderer; Describe recognises these by the
		// PointerSystemPointer on the same object.
		pointerObject.AddComponent<LineRenderer>();
		PointerSystemPointer pointer = pointerObject.AddComponent<PointerSystemPointer>();
		pointer.node = node;
		return pointer;
	}

	// An orbit path over one period, its label, the line down to the Earth, and the nearest
	// satellite's line and labels.
	static STAROrbit OrbitPrefab()
	{
		GameObject orbitObject = new GameObject("Orbit");
		orbitObject.AddComponent<LineRenderer>().positionCount = 60;
		STAROrbit orbit = orbitObject.AddComponent<STAROrbit>();
		orbit.satNameTextMesh = Label("SatName", orbitObject.transform);
		orbit.earthLocationLine = Line("EarthLocationLine", orbitObject.transform);
		STARNearestSatellite nearest = orbitObject.AddComponent<STARNearestSatellite>();
		nearest.orbitSource = orbit;
		nearest.line1 = Line("NearestLine", orbitObject.transform);
		nearest.textMesh = Label("NearestDistance", orbitObject.transform);
		// The satellite-name text is a child of the distance text, so it moves with it.
		nearest.textMeshTargetSat = Label("NearestSatellite", nearest.textMesh.transform);
		// Called last, after every child and field above is in place.
		Engine.MakePrefab(orbitObject);
		return orbit;
	}

	static STARNearMissObject NearMissPrefab()
	{
		GameObject marker = new GameObject("NearMissMarker");
		marker.AddComponent<LineRenderer>();
		marker.AddComponent<Collider>().radius = 0.02f;
		STARNearMissObject nearMiss = marker.AddComponent<STARNearMissObject>();
		nearMiss.textMesh = Label("NearMissDistance", marker.transform);
		Engine.MakePrefab(marker);
		return nearMiss;
	}

	// A button on the panel's grid, wired to its methods and to the panel's sounds.
	ARButton Button(string name, bool selected, ARButton.OnButton onSelect, ARButton.OnButton onDeSelect)
	{
		GameObject buttonObject = Child(name, panel).gameObject;
		buttonObject.layer = LayerMask.NameToLayer("UI");
		// Seven columns 0.1 apart, with rows stepping down by 0.1. The 22nd button (count 21)
		// lands in column 0, row 3, at (−0.3, −0.1).
		buttonObject.transform.localPosition = new Vector3(-0.3f + 0.1f * (buttonCount % 7), 0.2f - 0.1f * (buttonCount / 7), 0);
		// A radius of 0.04 gives a diameter of 0.08, less than the 0.1 spacing, so neighbouring
		// colliders don't overlap.
		buttonObject.AddComponent<Collider>().radius = 0.04f;
		buttonObject.AddComponent<Renderer>();
		ARButton button = buttonObject.AddComponent<ARButton>();
		// Set before Start runs SetColor, so the first colour matches this state.
		button.buttonSelected = selected;
		button.onSelect = onSelect;
		button.onDeSelect = onDeSelect;
		// Every button gets the panel's highlight and click sounds.
		button.onHighlight = controlPanel.PlayHighlightSound;
		button.onClick = controlPanel.PlayClickSound;
		buttons[name] = button;
		buttonCount++;
		return button;
	}
}
