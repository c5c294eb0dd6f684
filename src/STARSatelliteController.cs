/*
 * Shows a live satellite catalogue as particles and lets the user point at, pick and filter
 * satellites. After the satellite data finishes loading, CreateVisualsCoroutine sizes the
 * per-satellite arrays and emits one particle per satellite. A background thread repeatedly
 * propagates each orbit into satellitePositionArray, finds the satellite closest to the pointer
 * ray and the nearest neighbour of each near-distance source, then raises canUpdateSats. Update on
 * the main thread copies those positions into the particle groups, clears the flag for the next
 * pass, and handles the name label and trigger picking. The Show/Hide methods only rewrite
 * satelliteVisible, which both loops read on their next pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Vallero.OrbitTools;
using UnityEngine;
using UnityEngine.UI;
using ARUI;

/// <summary>
/// Singleton MonoBehaviour: Awake publishes this component as Instance, and the state below is
/// shared between Unity's main thread and the position thread.
/// </summary>
public class STARSatelliteController : MonoBehaviour
{
	/// <summary>
	/// Capacity of each particle system in satelliteParticleSystemGroup; satellites are spread
	/// across the groups in index order, particlesPerGroup per group.
	/// </summary>
	public int particlesPerGroup;
	public bool useParticles;
	public bool useECFTime;
	public STARNearMissCollider nearMissColliderPrefab;

	public Transform satVisualsRoot;
	/// <summary>
	/// Multiplier passed to ScalePosVector, converting propagated positions into satVisualsRoot
	/// local units.
	/// </summary>
	public double scaleFactor;
	public TextMesh satelliteNameText;

	public ARButton[] arButtonArray;
	public ARButton liveSatsButton;
	public ARButton moveScaleButton;
	public ARButton nearMissButton;
	public ARButton soundToggleButton;

	[HideInInspector]
	public int satelliteCount;
	/// <summary>
	/// Indexed like STARSatelliteData.satelliteList; written by the position thread in
	/// satVisualsRoot local space and read by Update and the position getters.
	/// </summary>
	[HideInInspector]
	public Vector3[] satellitePositionArray;
	[HideInInspector]
	public bool[] satelliteVisible;
	/// <summary>
	/// Whether the satellite was drawn on the last particle pass, i.e. visible after the
	/// near-miss-only filter; the thread only picks and measures against these.
	/// </summary>
	[HideInInspector]
	public bool[] isViewing;
	[HideInInspector]
	public bool[] satelliteOperational;
	/// <summary>
	/// Marks that a particle colour has already been assigned, so green/red is set only the first
	/// time a satellite is drawn.
	/// </summary>
	[HideInInspector]
	public bool[] satelliteColor;
	/// <summary>
	/// Handshake flag: the thread sets it after a position pass and skips new passes while it is
	/// set; Update clears it once every particle group has been refreshed.
	/// </summary>
	[HideInInspector]
	public bool canUpdateSats;

	public ParticleSystem[] satelliteParticleSystemGroup;
	private ParticleSystem.Particle[] particles;

	[HideInInspector]
	public int viewCount;

	private Thread updateSatellitePositionThread;
	private Thread getNearestSatelliteThread;

	/// <summary>
	/// Loop condition of the position thread; OnDestroy clears it and then joins the thread.
	/// </summary>
	private bool threadRunning;
	/// <summary>
	/// Set while CreateVisualsCoroutine reallocates the arrays so the thread does not read them
	/// mid-rebuild.
	/// </summary>
	private bool creatingVisualsFlag;

	public GameObject threadStoppedIndicator;

	public static bool debugFlag;
	public static STARSatelliteController Instance;
	public OnCreateVisualsDone onCreateVisualsDone;

	private bool triggerPressed;
	private Vector3 pointerPosInverseTransform;
	private Vector3 pointerFwdInverseTransform;

	private float nearCheckTimer;
	private Satellite nearSat;
	private Satellite oldNearSat;
	/// <summary>
	/// Index of the satellite picked along the pointer ray by the thread, or -1 when none
	/// qualifies; read by Update.
	/// </summary>
	private int nearestSatelliteIdx;

	public GameObject debugIndicator;
	public AudioSource confirmSound;
	public AudioSource satSound;

	/// <summary>
	/// Progress of the particle refresh (current group, next satellite index, visible count so
	/// far), kept across frames until all groups are done.
	/// </summary>
	private int group;
	private int satNum;
	private int satViewCount;

	private DateTime lastUpdate;
	private DateTime lastUtcUpdate;

	void Awake()
	{
		// Assigns the singleton first, so other components' Start can reach Instance.
		Application.targetFrameRate = 240;
		Instance = this;
	}

	void Start()
	{
		STARSatelliteData.Instance.onDataLoadDone += OnDataLoadDone;

		PointerSystemController.pointerSystemArray[0].leftPointer.onTriggerDown += OnTriggerDown;
		PointerSystemController.pointerSystemArray[0].leftPointer.onBumperDown += OnBumperDown;

		// The flag must be true before Start() or the thread loop would exit at once.
		threadRunning = true;
		updateSatellitePositionThread = new Thread(UpdateSatellitePositionThread);
		updateSatellitePositionThread.Start();
	}

	void OnDestroy()
	{
		// Join blocks until the thread sees threadRunning false and leaves its loop.
		threadRunning = false;
		updateSatellitePositionThread.Join();
		updateSatellitePositionThread = null;
	}

	/// <summary>
	/// A press is only recorded here; Update acts on it in the same frame and clears it at its end,
	/// so ignored presses are not carried over.
	/// </summary>
	private void OnTriggerDown(PointerSystemPointer pointer)
	{
		if (pointer.isGrabbing)
			return;

		if (STARControlPanel.moveAndScaleOn)
			return;

		triggerPressed = true;
	}

	private void OnBumperDown(PointerSystemPointer pointer)
	{
	}

	/// <summary>
	/// Position given to particles of hidden or unused satellites.
	/// </summary>
	private Vector3 maxVector3 = new Vector3(25, 25, 25);

	void Update()
	{
		// Local copy gives the whole frame one consistent count even if CreateVisualsCoroutine
		// changes the field.
		int satelliteCount = this.satelliteCount;

		// ESC key quits app if not in editor
		if (Input.GetKeyDown(KeyCode.Escape)) { Application.Quit(); }

		// if satellite list has items
		if (satelliteCount > 0)
		{
			if (useParticles)
			{
				InitParticleSystem();

				// Only runs once the thread has published a fresh pass of positions.
				if (particles != null && particles.Length > 0 && canUpdateSats)
				{

					int sat = satNum;
					int groupLimit = satelliteParticleSystemGroup.Length;

					// Walks from the stored group to the last one, carrying the satellite index
					// across groups. Example: 2500 satellites, particlesPerGroup 1000, three
					// groups: particles map to satellites 0-999, 1000-1999 and 2000-2499.
					for (int i = 0; group < satelliteParticleSystemGroup.Length && i < groupLimit; i++)
					{
						// get the next group
						ParticleSystem partSysGroup = satelliteParticleSystemGroup[group];

						// get the particles from the current group
						int particleCount = partSysGroup.GetParticles(particles);

						for (int j = 0; j < particleCount; j++)
						{
							// Particles beyond the satellite count are parked at maxVector3.
							if (sat < satelliteCount)
							{
								// get viewing state of satellite ...
								bool wasViewing = isViewing[sat];

								// get visual state of satellite ...
								bool viewBasic = satelliteVisible[sat];

								// In near-miss-only mode, membership in the near-miss list
								// replaces the satellite's own visibility flag.
								if (STARNearMiss.viewOnlyNearMisses)
								{
									if (STARNearMiss.Instance.IsInNearMissList(sat))
									{
										viewBasic = true;
									}
									else
									{
										viewBasic = false;
									}
								}

								// set satellite isViewing var
								isViewing[sat] = viewBasic;

								if (viewBasic)
								{
									// put satellite position into particle
									particles[j].position = satellitePositionArray[sat];

									// Colour is decided once: green when IsSatelliteOperational
									// matched, red otherwise.
									if (!satelliteColor[sat])
									{
										if (satelliteOperational[sat])
										{
											particles[j].startColor = Color.green;
										}
										else
										{
											particles[j].startColor = Color.red;
										}
										satelliteColor[sat] = true;
									}

									// increment satellite view count
									satViewCount++;
								}
								else
								{
									// A satellite that just stopped being drawn is also removed
									// from the orbit controller.
									if (wasViewing)
									{
										STAROrbitController.Instance.RemSatellite(sat);
									}
									particles[j].position = maxVector3;
								}
							}
							else
							{
								// hide any unused particles
								particles[j].position = maxVector3;
							}

							sat++;
						}

						partSysGroup.SetParticles(particles, particleCount);

						this.satNum = sat;
						this.group++;
					}

					// Only after the last group is written are the totals published and the
					// handshake reset, letting the thread start its next pass.
					if (group == satelliteParticleSystemGroup.Length)
					{
						viewCount = satViewCount;
						canUpdateSats = false;
						satViewCount = 0;
						satNum = 0;
						group = 0;
					}
				}
			}

			if (!ARUI.ARButton.IsButtonHighlighted())
			{
				var leftPointer = PointerSystemController.pointerSystemArray[0].leftPointer;
				// Pointer pose is converted into satVisualsRoot local space so the thread can
				// compare it directly against satellitePositionArray.
				pointerPosInverseTransform = satVisualsRoot.transform.InverseTransformPoint(leftPointer.transform.position);
				pointerFwdInverseTransform = satVisualsRoot.transform.InverseTransformDirection(leftPointer.transform.forward);
				nearSat = null;
				int idx = nearestSatelliteIdx;
				// idx is copied from the thread-written field so the check and the lookups use the
				// same value.
				if (idx != -1)
				{
					nearSat = STARSatelliteData.Instance.satelliteList[idx];

					var pos = satVisualsRoot.transform.TransformPoint(satellitePositionArray[idx]);
					satelliteNameText.transform.position = pos;

					var dist = Vector3.Distance(leftPointer.transform.position, pos);
					PointerSystemController.pointerSystemArray[0].leftPointer.SetDistance(dist);


				}
			}
			// Any highlighted button or move/scale mode hides the label and disables picking for
			// this frame.
			if (ARButton.IsButtonHighlighted() || moveScaleButton.buttonSelected)
			{
				satelliteNameText.text = "";
			}
			else
			{
				if (nearSat != null)
				{
					if (nearSat != oldNearSat)
					{
						oldNearSat = nearSat;
					}
					satelliteNameText.text = nearSat.Name + " [" + nearSat.Orbit.SatNoradId + "]";
					// Trigger picks the highlighted satellite; a current near-miss object takes
					// precedence and adds both of its satellites, the first with true and the
					// second with false.
					if (triggerPressed)
					{
						var nearMissObj = STARNearMissObject.GetNearMissObject();

						if (nearMissObj != null)
						{
							// add sat1 (viewing)
							Satellite sat1 = STARSatelliteData.Instance.satelliteList[nearMissObj.sat1Idx];
							STAROrbitController.Instance.AddSatellite(sat1, true);

							// add sat2 (source)
							Satellite sat2 = STARSatelliteData.Instance.satelliteList[nearMissObj.sat2Idx];
							STAROrbitController.Instance.AddSatellite(sat2, false);
						}
						else
						{
							STAROrbitController.Instance.AddSatellite(nearSat, true);
						}

						PlayConfirmSound();
					}
				}
				else
				{
					satelliteNameText.text = "";
				}
			}

		}

		// Shows the indicator whenever the position thread is missing or has ended, for example
		// after an unhandled exception inside it.
		if (updateSatellitePositionThread == null || !updateSatellitePositionThread.IsAlive)
		{
			threadStoppedIndicator.SetActive(true);
		}
		else
		{
			if (threadStoppedIndicator.activeInHierarchy)
			{
				threadStoppedIndicator.SetActive(false);
			}
		}

		// Clears the press whether or not it was used, so it never applies to a later frame.
		triggerPressed = false;
	}

	void InitParticleSystem()
	{
		// if we don't have any particles, create new array
		if (particles == null || particles.Length <= 0)
		{
			// Allocated once with particlesPerGroup slots and reused as the
			// GetParticles/SetParticles buffer for every group.
			particles = new ParticleSystem.Particle[particlesPerGroup];
		}
	}

	void UpdateSatellitePositionThread()
	{
		Vector3 pos = Vector3.zero;
		while (threadRunning)
		{
			// The loop keeps spinning while data is parsing or visuals are rebuilding, doing no
			// work until both are clear.
			if (!creatingVisualsFlag && !STARSatelliteData.Instance.isParsing)
			{
				float minDist = float.MaxValue;
				// maxDot is raised to each accepted candidate's dot, so a later satellite must be
				// both more aligned and closer. Example: A with dot 0.9995 and squared distance 4
				// is taken; B with dot 0.9992 is rejected even at squared distance 1.
				float maxDot = 0.999f;
				int nearestIdx = -1;

				if (!canUpdateSats)
				{
					bool forceUpdate = false;

					DateTime now = STARTimeController.Instance.GetTime();
					if (STARTimeController.Instance.pauseTime)
					{
						// forceUpdate ends up true on both branches; while time is paused the
						// propagation below is skipped anyway, so positions hold their last values
						// but picking still runs.
						forceUpdate = true;
					}
					else
					{
						var timeSpan = now - lastUpdate;
						double ms = timeSpan.TotalMilliseconds;
						lastUpdate = now;
						forceUpdate = true;
					}

					for (int i = 0; i < satelliteCount; i++)
					{
						// With near misses enabled every satellite is propagated, including hidden
						// ones.
						if (satelliteVisible[i] == true || isViewing[i] == true || STARNearMiss.enableNearMisses)
						{
							if (!STARTimeController.Instance.pauseTime)
							{
								if (forceUpdate)
								{
									Satellite sat = STARSatelliteData.Instance.satelliteList[i];
									// If propagation throws, the satellite keeps its previous
									// position (zero if never computed).
									try
									{
										EciTime eci = sat.Orbit.PositionEci(now);
										eci.ScalePosVector(scaleFactor);
										double x = eci.Position.X;
										// Y and Z are swapped so the orbital Z axis becomes
										// Unity's up axis.
										double y = eci.Position.Z;
										double z = eci.Position.Y;
										pos.x = (float)x;
										pos.y = (float)y;
										pos.z = (float)z;

										satellitePositionArray[i] = pos;

									}
									catch { }
								}
							}

							// No ray picking while move/scale mode is active; nearestSatelliteIdx
							// is then published as -1.
							if (!moveScaleButton.buttonSelected)
							{
								if (isViewing[i])
								{
									Vector3 dir = satellitePositionArray[i] - pointerPosInverseTransform;
									var dot = Vector3.Dot(dir.normalized, pointerFwdInverseTransform);
									// Dot of unit vectors above 0.999 keeps only satellites within
									// a narrow cone around the pointer's forward direction.
									if (dot > maxDot)
									{
										var sqrMag = dir.sqrMagnitude;
										if (sqrMag < minDist)
										{
											minDist = sqrMag;
											maxDot = dot;
											nearestIdx = i;
										}
									}
								}
							}
						}
					}

					if (forceUpdate)
					{
						canUpdateSats = true;
					}

					nearestSatelliteIdx = nearestIdx;
				}

				// calculate distance to nearest satellite - do this with STARNearestSat
				if (!STARTimeController.Instance.pauseTime)
				{
					// The count is read once; entries added later are handled on the next pass.
					int sourceSatCount = STARNearestSatellite.nearestSatelliteList.Count;
					if (sourceSatCount > 0)
					{
						for (int i = 0; i < sourceSatCount; i++)
						{
							float min = float.MaxValue;
							int nearestSatIdx = -1;

							STARNearestSatellite nearestSat = STARNearestSatellite.nearestSatelliteList[i];
							// The main thread may be adding this entry: the count grows before the slot is filled.
							if (nearestSat == null)
							{
								continue;
							}
							if (nearestSat.orbitSource.showNearDist)
							{
								Satellite sat1 = nearestSat.sourceSat;
								if (sat1 != null)
								{
									// Linear scan for the closest drawn satellite other than the
									// source itself, by straight-line distance in local space.
									int satIdx1 = STARSatelliteData.Instance.satelliteIndexDictionary[sat1];
									Vector3 pos1 = satellitePositionArray[satIdx1];
									for (int j = 0; j < satelliteCount; j++)
									{
										if (j != satIdx1 && isViewing[j])
										{
											Vector3 pos2 = satellitePositionArray[j];

											float dist = Vector3.Distance(pos1, pos2);

											if (dist < min)
											{
												min = dist;
												nearestSatIdx = j;
											}
										}
									}
								}
							}

							// Result is written straight onto the shared entry; null when the
							// source is hidden from near-distance display or nothing else is
							// drawn.
							if (nearestSatIdx != -1)
							{
								Satellite sat = STARSatelliteData.Instance.satelliteList[nearestSatIdx];
								nearestSat.nearSat = sat;
							}
							else
							{
								nearestSat.nearSat = null;
							}
						}
					}
				}
			}
		}
	}

	void OnDataLoadDone()
	{
		CreateVisuals();
	}

	void CreateVisuals()
	{
		StartCoroutine(CreateVisualsCoroutine());
	}

	IEnumerator CreateVisualsCoroutine()
	{
		Debug.Log("CreateVisualsCoroutine() started");

		// Raised before the arrays are replaced so the thread pauses until rebuilding ends.
		creatingVisualsFlag = true;

		int count = STARSatelliteData.Instance.satelliteList.Count;
		satellitePositionArray = new Vector3[count];
		satelliteVisible = new bool[count];
		satelliteOperational = new bool[count];
		satelliteColor = new bool[count];
		isViewing = new bool[count];

		// init
		for (int i = 0; i < count; i++)
		{
			// set visible
			satelliteVisible[i] = true;

			// set operational status
			satelliteOperational[i] = false;
			Satellite sat = STARSatelliteData.Instance.satelliteList[i];
			if (IsSatelliteOperational(sat))
			{
				satelliteOperational[i] = true;
			}

			// set isViewing
			isViewing[i] = satelliteVisible[i];
		}

		// init particle systems
		if (useParticles)
		{
			int particlesToEmitCount = count;
			for (int i = 0; i < satelliteParticleSystemGroup.Length; i++)
			{
				// Each group receives at most particlesPerGroup particles. Example: 2500
				// satellites, 1000 per group: groups get 1000, 1000 and 500, and any further
				// groups get 0.
				int particlesEmitCount = particlesToEmitCount > particlesPerGroup ? particlesPerGroup : particlesToEmitCount;
				var main = satelliteParticleSystemGroup[i].main;
				main.maxParticles = particlesEmitCount;
				satelliteParticleSystemGroup[i].Emit(particlesEmitCount);

				particlesToEmitCount -= particlesEmitCount;
			}
		}

		// Count is set only after all arrays are filled, since Update and the thread use it as
		// their loop bound.
		satelliteCount = count;

		Debug.Log("CreateVisualsCoroutine() completed. Count=" + satelliteCount);

		creatingVisualsFlag = false;

		if (onCreateVisualsDone != null)
		{
			onCreateVisualsDone();
		}

		yield return null;
	}

	/// <summary>
	/// Throws KeyNotFoundException if the satellite is not in satelliteIndexDictionary.
	/// </summary>
	public Vector3 GetSatellitePos(Satellite sat)
	{
		int satIdx = STARSatelliteData.Instance.satelliteIndexDictionary[sat];
		return GetSatellitePos(satIdx);
	}

	public Vector3 GetSatellitePos(int idx)
	{
		return satellitePositionArray[idx];
	}

	public Vector3 GetSatelliteLocalPos(Satellite sat)
	{
		int satIdx = STARSatelliteData.Instance.satelliteIndexDictionary[sat];
		return GetSatelliteLocalPos(satIdx);
	}

	public Vector3 GetSatelliteLocalPos(int idx)
	{
		// Returns the world-space position by transforming the stored local position through
		// satVisualsRoot.
		return satVisualsRoot.transform.TransformPoint(satellitePositionArray[idx]);
	}

	public void ShowSatellite(int idx)
	{
		satelliteVisible[idx] = true;
	}

	public void ShowSatellite(Satellite sat)
	{
		int satIdx = STARSatelliteData.Instance.satelliteIndexDictionary[sat];

		ShowSatellite(satIdx);
	}

	public void HideSatellite(int idx)
	{
		satelliteVisible[idx] = false;
	}

	public void HideSatellite(Satellite sat)
	{
		int satIdx = STARSatelliteData.Instance.satelliteIndexDictionary[sat];

		HideSatellite(satIdx);
	}

	/// <summary>
	/// Showing a category leaves near-miss-only mode and deselects the HTTP buttons; other
	/// satellites keep their current visibility.
	/// </summary>
	public void ShowLEO()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		List<int> satList = STARSatelliteData.Instance.leoList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			ShowSatellite(j);
		}
	}

	public void HideLEO()
	{
		List<int> satList = STARSatelliteData.Instance.leoList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			var sat = STARSatelliteData.Instance.satelliteList[j];
			// Satellites with an entry in solarOrbitDict stay visible when their category is
			// hidden.
			if (!STAROrbitController.Instance.solarOrbitDict.ContainsKey(sat))
			{
				HideSatellite(j);
			}
		}
	}

	public void ShowMEO()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		List<int> satList = STARSatelliteData.Instance.meoList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			ShowSatellite(j);
		}
	}

	public void HideMEO()
	{
		List<int> satList = STARSatelliteData.Instance.meoList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			var sat = STARSatelliteData.Instance.satelliteList[j];
			if (!STAROrbitController.Instance.solarOrbitDict.ContainsKey(sat))
			{
				HideSatellite(j);
			}
		}
	}

	public void ShowHEO()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		List<int> satList = STARSatelliteData.Instance.heoList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			ShowSatellite(j);
		}
	}

	public void HideHEO()
	{
		List<int> satList = STARSatelliteData.Instance.heoList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			var sat = STARSatelliteData.Instance.satelliteList[j];
			if (!STAROrbitController.Instance.solarOrbitDict.ContainsKey(sat))
			{
				HideSatellite(j);
			}
		}
	}

	public void ShowGEO()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		List<int> satList = STARSatelliteData.Instance.geoList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			ShowSatellite(j);
		}
	}

	public void HideGEO()
	{
		List<int> satList = STARSatelliteData.Instance.geoList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			var sat = STARSatelliteData.Instance.satelliteList[j];
			if (!STAROrbitController.Instance.solarOrbitDict.ContainsKey(sat))
			{
				HideSatellite(j);
			}
		}
	}

	public void ShowISS()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		List<int> satList = STARSatelliteData.Instance.issList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			ShowSatellite(j);
		}
	}

	public void HideISS()
	{
		List<int> satList = STARSatelliteData.Instance.issList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			var sat = STARSatelliteData.Instance.satelliteList[j];
			if (!STAROrbitController.Instance.solarOrbitDict.ContainsKey(sat))
			{
				HideSatellite(j);
			}
		}
	}

	public void ShowSCI()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		List<int> satList = STARSatelliteData.Instance.sciList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			ShowSatellite(j);
		}
	}

	public void HideSCI()
	{
		List<int> satList = STARSatelliteData.Instance.sciList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			var sat = STARSatelliteData.Instance.satelliteList[j];
			if (!STAROrbitController.Instance.solarOrbitDict.ContainsKey(sat))
			{
				HideSatellite(j);
			}
		}
	}

	public void ShowStarlink()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		List<int> satList = STARSatelliteData.Instance.starlinkList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			ShowSatellite(j);
		}
	}

	public void HideStarlink()
	{
		List<int> satList = STARSatelliteData.Instance.starlinkList;
		for (int i = 0; i < satList.Count; i++)
		{
			int j = satList[i];
			var sat = STARSatelliteData.Instance.satelliteList[j];
			if (!STAROrbitController.Instance.solarOrbitDict.ContainsKey(sat))
			{
				HideSatellite(j);
			}
		}
	}

	/// <summary>
	/// Unlike the category filters, this also hides every satellite that is not operational.
	/// </summary>
	public void ShowLiveSats()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		for (int i = 0; i < satelliteCount; i++)
		{
			if (satelliteOperational[i])
			{
				ShowSatellite(i);
			}
			else
			{
				HideSatellite(i);
			}
		}
		DeSelectARButtons();
	}

	public void ShowSelected()
	{
		// Leaves visible only the satellites that have an entry in solarOrbitDict.
		for (int i = 0; i < satelliteCount; i++)
		{
			satelliteVisible[i] = false;

			if (STAROrbitController.Instance.solarOrbitDict.ContainsKey(STARSatelliteData.Instance.satelliteList[i]))
			{
				satelliteVisible[i] = true;
			}
		}
	}

	public void HideAll()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		for (int i = 0; i < satelliteCount; i++)
		{
			HideSatellite(i);
		}
		DeSelectARButtons();
	}

	public void ShowAll()
	{
		STARNearMiss.viewOnlyNearMisses = false;
		STARHTTPController.Instance.DeSelectAllButtons();
		for (int i = 0; i < satelliteCount; i++)
		{
			ShowSatellite(i);
		}
		// Marks all AR buttons selected; SelectARButtons then deselects the live-sats and
		// near-miss buttons.
		SelectARButtons();
	}

	public void ShowNearMisses()
	{
		STARNearMiss.viewOnlyNearMisses = true;
		STARHTTPController.Instance.DeSelectAllButtons();
	}

	public void HideNearMisses()
	{
		STARNearMiss.viewOnlyNearMisses = false;
	}

	public void DisableNearMisses()
	{
		STARNearMiss.enableNearMisses = false;
	}

	public void EnableNearMisses()
	{
		STARNearMiss.enableNearMisses = true;
	}

	public void PlayConfirmSound()
	{
		if (soundToggleButton.buttonSelected)
		{
			confirmSound.Play();
		}
	}

	/// <summary>
	/// Satellites missing from satCatDataDict count as not operational.
	/// </summary>
	private bool IsSatelliteOperational(Satellite sat)
	{
		string satNo = sat.Orbit.SatNoradId;

		if (STARSatelliteData.Instance.satCatDataDict.ContainsKey(satNo))
		{
			var data = STARSatelliteData.Instance.satCatDataDict[satNo];
			// check operational status
			if (data.operationalStatus == '+' ||
				data.operationalStatus == 'P' ||
				data.operationalStatus == 'B' ||
				data.operationalStatus == 'S' ||
				data.operationalStatus == 'X')
			{
				return true;
			}
		}

		return false;
	}

	private void DeSelectARButtons()
	{
		for (int i = 0; i < arButtonArray.Length; i++)
		{
			arButtonArray[i].SetDeSelectColor();
		}
	}

	private void SelectARButtons()
	{
		for (int i = 0; i < arButtonArray.Length; i++)
		{
			arButtonArray[i].SetSelectColor();
		}

		liveSatsButton.SetDeSelectColor();
		nearMissButton.SetDeSelectColor();
	}


	public delegate void OnCreateVisualsDone();
}
