using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Stands in for the headset's left controller: runs one typed command through the frame loop,
/// then prints what a user would now see.
/// </summary>
public class Commands
{
	// Frames run after each controller change, so that the scripts and their worker threads see it.
	const float settleSeconds = 0.2f;

	/// <summary>
	/// The scene built at start: Execute looks up its buttons and Earth, and Describe reads its
	/// beam, search backdrop and Earth roots.
	/// </summary>
	readonly StarScene scene;

	public Commands(StarScene scene)
	{
		this.scene = scene;
	}

	/// <summary>
	/// Runs frames for the given real time, or until the program quits.
	/// </summary>
	public static void RunFor(float seconds)
	{
		// Wall-clock time bounds the loop, so how many frames run depends on how fast Engine.Frame
		// returns; zero or negative seconds run no frame.
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		// Checking isRunning on each pass lets a quit end the wait early.
		while (Engine.isRunning && DateTime.UtcNow < end)
		{
			Engine.Frame();
		}
	}

	public void Run(string line)
	{
		// Only the space character splits, and runs of spaces collapse; a blank or all-space line
		// yields no words and returns without an echo.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		Console.WriteLine("> " + line.Trim());
		// Execute returns null on success and an error or usage text otherwise. The description is
		// printed only on success, and not once escape has stopped the engine.
		string error = Execute(words);
		if (error != null)
		{
			Console.WriteLine(error);
		}
		else if (Engine.isRunning)
		{
			Console.Write(Describe());
		}
	}

	string Execute(string[] words)
	{
		// Each case checks its word count, so a known command with the wrong argument count falls
		// through to the usage text. The 'aim earth' case must stay above the general 'aim' case,
		// because cases are tested in order and the general one would take 'earth' as a satellite
		// id.
		switch (words[0])
		{
			case "wait" when words.Length == 2:
				RunFor(Number(words[1]));
				return null;
			case "press" when words.Length == 2:
				// Names are the keys StarScene registered, such as LEO, PLAY or 0 to 9. Matching
				// is case-sensitive.
				if (!scene.buttons.ContainsKey(words[1]))
				{
					return "no button " + words[1];
				}
				// Aiming settles first, so the buttons' Update already sees the ray on this button
				// before the trigger press arrives to be taken.
				Aim(scene.buttons[words[1]].transform.position);
				PullTrigger();
				return null;
			case "aim" when words.Length == 2 && words[1] == "earth":
				Aim(scene.earth.position);
				return null;
			case "aim" when words.Length == 2:
				// The id must be known to the satellite data and at least one satellite must be
				// loaded, so a known id given before loading is reported as missing.
				if (!STARSatelliteData.Instance.satelliteIdDictionary.TryGetValue(words[1], out var sat) || STARSatelliteController.Instance.satelliteCount == 0)
				{
					return "no satellite " + words[1];
				}
				Aim(STARSatelliteController.Instance.GetSatelliteLocalPos(sat));
				return null;
			case "trigger" when words.Length == 1:
				PullTrigger();
				return null;
			case "bumper" when words.Length == 1:
				// The bumper is a button, not an axis: it is pressed, held for one settle period,
				// then released and settled.
				Hold(() => Input.SetButton("Fire3", true), () => Input.SetButton("Fire3", false));
				return null;
			case "stick" when words.Length == 4:
				// Both axes are set before any frame runs. 'stick 1 -1 2' is therefore seen as one
				// diagonal deflection for 2 seconds, after which both axes return to 0 together.
				Input.SetAxis("Horizontal", Number(words[1]));
				Input.SetAxis("Vertical", Number(words[2]));
				RunFor(Number(words[3]));
				Input.SetAxis("Horizontal", 0f);
				Input.SetAxis("Vertical", 0f);
				RunFor(settleSeconds);
				return null;
			case "escape" when words.Length == 1:
				// Escape has no time limit and returns only once Engine.isRunning turns false.
				Input.PressKey(KeyCode.Escape);
				while (Engine.isRunning)
				{
					Engine.Frame();
				}
				return null;
		}
		return "commands: wait S, press NAME, aim ID|earth, trigger, bumper, stick X Y S, escape";
	}

	static float Number(string word)
	{
		// The invariant culture reads '0.5' with a dot whatever the machine's locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static void Aim(Vector3 target)
	{
		// The hand stays at handPosition and only turns. For the Earth, target − hand = (0.55,
		// −0.1, 1.15), so the pointer faces ahead, slightly right and down.
		InputTracking.SetPose(XRNode.LeftHand, StarScene.handPosition, Quaternion.LookRotation(target - StarScene.handPosition, Vector3.up));
		RunFor(settleSeconds);
	}

	static void PullTrigger()
	{
		Hold(() => Input.SetAxis("LeftTrigger", 1f), () => Input.SetAxis("LeftTrigger", 0f));
	}

	static void Hold(Action press, Action release)
	{
		// Press and release each get a settle period, so scripts see frames with the input on and
		// later frames with it off before the next command starts.
		press();
		RunFor(settleSeconds);
		release();
		RunFor(settleSeconds);
	}

	/// <summary>
	/// Every shown text by its object's path (with its colour when not white, and its angle off
	/// facing the camera), the lit buttons, the other lines, the pointer's beam, the shown
	/// particles by colour, and the Earth's position, scale and turn.
	/// </summary>
	string Describe()
	{
		StringBuilder text = new StringBuilder();
		// Texts with empty content are skipped.
		foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => t.text.Length > 0))
		{
			Vector3 view = mesh.transform.position - StarScene.cameraPosition;
			// Degrees between the camera-to-text direction and the text's forward: 0 when forward
			// points straight along that line, 180 when it points back at the camera. Clamp keeps
			// rounding from pushing the dot product past ±1, where Math.Acos returns NaN.
			double facing = Math.Acos(Math.Clamp(Vector3.Dot(view.normalized, mesh.transform.forward), -1f, 1f)) * 180 / Math.PI;
			string name = ColorName(mesh.color);
			string color = name == "white" ? "" : " " + name;
			// The search results text is reported with its backdrop's colour instead of its own.
			if (mesh.gameObject == scene.searchBackdrop.gameObject)
			{
				color = " on " + ColorName(scene.searchBackdrop.material.color);
			}
			text.AppendLine($"TEXT {PathOf(mesh.transform)} \"{mesh.text}\"{color} facing {facing:F0}");
		}
		// An empty LIT line means no button is selected.
		text.AppendLine("LIT " + string.Join(" ", scene.buttons.Where(b => b.Value.buttonSelected).Select(b => b.Key)));
		// Objects carrying a PointerSystemPointer are left out; the left pointer's line is printed
		// as BEAM instead.
		foreach (LineRenderer line in UnityEngine.Object.FindObjectsOfType<LineRenderer>().Where(l => l.enabled && !l.GetComponent<PointerSystemPointer>()))
		{
			text.AppendLine($"LINE {PathOf(line.transform)} {line.positionCount} points");
		}
		text.AppendLine($"BEAM {scene.beam.GetPosition(1).z:F2}");

		// Green and red start at 0 so they always print; any other colour name is added the first
		// time it is seen.
		Dictionary<string, int> shown = new Dictionary<string, int> { { "green", 0 }, { "red", 0 } };
		// One 1000-slot buffer is reused for every system; GetParticles fills at most its length,
		// so each system counts at most 1000 particles.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
		foreach (ParticleSystem system in UnityEngine.Object.FindObjectsOfType<ParticleSystem>())
		{
			int count = system.GetParticles(particles);
			for (int i = 0; i < count; i++)
			{
				// Hidden satellites are parked at (25, 25, 25).
				if (particles[i].position.x != 25f || particles[i].position.y != 25f || particles[i].position.z != 25f)
				{
					string color = ColorName(particles[i].startColor);
					shown[color] = shown.GetValueOrDefault(color) + 1;
				}
			}
		}
		text.AppendLine("PARTICLES " + string.Join(" ", shown.Select(s => s.Key + " " + s.Value)));

		Vector3 position = scene.earth.position;
		// The invariant culture keeps the decimal point a dot. Turn is read from TimeRotationRoot
		// and spin from RotationRoot.
		text.AppendLine(string.Format(CultureInfo.InvariantCulture, "EARTH position ({0:F2}, {1:F2}, {2:F2}) scale {3:F2} turn {4:F2} spin {5:F2}",
			position.x, position.y, position.z, scene.earth.localScale.x, Yaw(scene.timeRoot.localRotation), Yaw(scene.spinRoot.localRotation)));
		return text.ToString();
	}

	// The turn about the vertical in degrees, 0 to 360.
	static double Yaw(Quaternion rotation)
	{
		// Only the horizontal part of the rotated forward counts, so pitch does not change the
		// result while forward isn't vertical.
		Vector3 forward = rotation * Vector3.forward;
		// Atan2 gives −180 to 180, and adding 360 before % 360 maps that to 0 to 360. Forward (−1,
		// 0, 0) gives −90, then (−90 + 360) % 360 = 270.
		return (Math.Atan2(forward.x, forward.z) * 180 / Math.PI + 360) % 360;
	}

	static string PathOf(Transform transform)
	{
		// Recursion climbs to the root, so a panel text prints as ControlPanel/SearchText.
		return transform.parent == null ? transform.gameObject.name : PathOf(transform.parent) + "/" + transform.gameObject.name;
	}

	static string ColorName(Color c)
	{
		// Red and green both above 0.9 give white or yellow, decided by blue. Otherwise a strictly
		// largest red or green names the colour, and anything else is gray: (0.2, 0.8, 0.1) is
		// green and (0, 0, 1) is gray.
		if (c.r > 0.9f && c.g > 0.9f)
		{
			return c.b > 0.9f ? "white" : "yellow";
		}
		if (c.r > c.g && c.r > c.b)
		{
			return "red";
		}
		return c.g > c.r && c.g > c.b ? "green" : "gray";
	}
}
