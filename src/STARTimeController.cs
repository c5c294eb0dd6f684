/*
 * Keeps a simulated UTC clock as an offset from real time and shows it, with frame rates, on the
 * first pointer's text. Update advances the offset every frame from the pause state and
 * multiplier. The transport methods change these two values, and GetTime turns them into a date.
 */
using ARUI;
using System;
using CodeStage.AdvancedFPSCounter;
using UnityEngine;

public class STARTimeController : MonoBehaviour
{
    public ARButton pauseButton;
    public ARButton playButton;

    [HideInInspector]
    public bool pauseTime;

    private double timeOffset = 0;
    private double timeMultiplier = 0;

    public static STARTimeController Instance;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Registered in Start and removed in OnDestroy. It assumes pointerSystemArray already
        // holds its first entry when this component starts.
        PointerSystemController.pointerSystemArray[0].onBumperDownCallback += OnBumperDown;
        RESET();
    }
    private void OnDestroy()
    {
        PointerSystemController.pointerSystemArray[0].onBumperDownCallback -= OnBumperDown;
    }
    private bool OnBumperDown(PointerSystemPointer pointer)
    {
        if (pauseTime)
        {
            playButton.ButtonSelected();
        }
        else
        {
            pauseButton.ButtonSelected();
        }
        // Returning false is passed back to the pointer system's callback.
        return false;
    }

    void Update()
    {
        // While paused, the offset shrinks by the same amount real time grows, so GetTime stays
        // frozen.
        if (pauseTime)
        {
            timeOffset -= Time.deltaTime;
        }
        else
        {
            // Simulated time moves at 1 + timeMultiplier times real speed. For example, a
            // multiplier of 2 advances it three seconds per real second, and a multiplier of -2
            // runs it backward at one second per second.
            timeOffset += (timeMultiplier * Time.deltaTime);
        }

        string txt = GetTime().ToShortDateString() + " " + GetTime().ToLongTimeString() + " UTC";

        if (timeMultiplier != 0)
        {
            txt += " " + timeMultiplier.ToString("F0") + "X";
        }

        if (timeOffset != 0)
        {
            // Example: an offset of -3725.4 truncates to -3725, and its absolute value 3725 shows
            // as "1:02:05 behind". Hours are not wrapped at 24.
            int m = (int)timeOffset;
            m = Mathf.Abs(m);
            int h = (int)(m / (60 * 60));
            int mm = (int)(m / 60) % 60;
            int s = m % 60;

            txt += " " + h.ToString() + ":" + mm.ToString("D2") + ":" + s.ToString("D2");

            if (timeOffset > 0)
            {
                txt += " ahead";
            }
            else
            {
                txt += " behind";
            }
        }

        int averageFPS = AFPSCounter.Instance.fpsCounter.LastAverageValue;
        int currentFPS = AFPSCounter.Instance.fpsCounter.LastValue;
        // D3 pads each rate to three digits, so 60 becomes "060".
        PointerSystemController.pointerSystemArray[0].leftPointer.textMesh.text = "[" + currentFPS.ToString("D3") + "/" + averageFPS.ToString("D3") + "] " + txt;
    }

    public DateTime GetTime()
    {
        return DateTime.UtcNow.AddSeconds(timeOffset);
    }

    /// <summary>
    /// When paused, the first press only resumes, keeping the current multiplier; later presses add
    /// 2 each time, with no upper limit.
    /// </summary>
    public void FF()
    {
        if (pauseTime)
        {
            pauseTime = false;
        }
        else
        {
            timeMultiplier += 2;
        }
    }
    public void REW()
    {
        if (pauseTime)
        {
            pauseTime = false;
        }
        else
        {
            timeMultiplier -= 2;
        }
    }
    public void PLAY()
    {
        if (pauseTime)
        {
            pauseTime = false;
        }
        else
        {
            timeMultiplier = 0;
        }
    }
    /// <summary>
    /// Clearing both values brings GetTime back to DateTime.UtcNow, but pauseTime is left as it
    /// was.
    /// </summary>
    public void STOP()
    {
        timeMultiplier = 0;
        timeOffset = 0;
    }
    public void PAUSE()
    {
        pauseTime = true;
    }

    public void RESET()
    {
        STOP();
    }
}
