using UnityEngine;
using System.Collections;

public class FpsLabel : MonoBehaviour 
{
	public tk2dTextMesh TextFps;
	
    public float theFrameRate;			//use this var if you want to write the current framerate rate somewhere else
    public string sFPS = "";

    /// <summary>
    /// Seconds between label refreshes; the average covers the frames drawn in that window.
    /// </summary>
    private float frequency  = 0.5f;	// The update frequency of the framerate
    private int nbDecimal    = 1;		// How many decimal do you want to display

    private float accum   = 0f;			// FPS accumulated over the interval
    private int frames    = 0;			// Frames drawn over the interval
   
    void Start()
    {
        StartCoroutine(FPS()) ;
    }
   
    void Update()
    {
        // Each frame adds its instantaneous rate scaled by timeScale, so a paused game (timeScale
        // 0) adds nothing.
        accum += Time.timeScale / Time.deltaTime;			// Keep a running average of the frame rate
        ++frames;											// Increment the current frame count
    }
   
    IEnumerator FPS()
    {
        while(true)
        {
            // On the first pass frames is 0, so fps comes out as NaN until one interval has
            // passed.
            float fps = accum / frames;								// Find the average frames per second over the last interval
           
            theFrameRate	= fps;
            // Produces a format such as "f1"; decimals are clamped to 0..10.
            sFPS			= fps.ToString("f" + Mathf.Clamp( nbDecimal, 0, 10));
           
            accum = 0f;												// Reset the counters for the next interval
            frames = 0;
            yield return new WaitForSeconds(frequency);				// Wait until the time interval specified is up before doing this again
        }
    }
}
