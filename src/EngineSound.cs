/*
 * Blends several engine loops by easing currentRpm toward rpm each frame and giving each source
 * its loudest, normal-pitch point at its own rpm band.
 */
using UnityEngine;

public class EngineSound : MonoBehaviour {
	[Range(0,1)]
	public float rpm;
	public AudioSource[] sounds;
	public float pitchStep = 0.3f;
	public float rpmChangeSpeed = 1f;

	float currentRpm;
	int i;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (sounds.Length > 0) {
			float volumeFalloff = Mathf.Pow (2, sounds.Length / 2);
			float pitchSpread = sounds.Length;
			float peakStep = 1f / sounds.Length;

			// Steps by a fixed rate per second, without clamping at the target.
			currentRpm = currentRpm + ((rpm < currentRpm) ? -(Time.deltaTime * rpmChangeSpeed) : Time.deltaTime * rpmChangeSpeed);
			for (i = 0; i < sounds.Length; i++) {
				// Source i peaks at (i+1)/n; with 4 sources the falloff is 2^(4/2)=4, so a source
				// is silent 0.5 away from its peak.
				sounds [i].volume = Mathf.Clamp01 (1 - volumeFalloff * Mathf.Pow(currentRpm - (peakStep * (i + 1)),2));
				// Pitch ranges from 1-pitchStep below the peak to 1+pitchStep above.
				sounds [i].pitch = (Mathf.Clamp (pitchSpread * (currentRpm - (peakStep * (i + 1))), -1f, 1f) * pitchStep) + 1;
			}
		}
	}
}
