/*
 * Keeps a ReflectionProbe refreshed. A fixed probe renders once at start and is switched on only
 * during daytime hours. A following probe sits 15 units above the player and renders again every
 * 50–120 s, but not while night vision is on or the probe is disabled.
 */
using UnityEngine;

public class ReflectionProbeUpdate : MonoBehaviour {
	private ReflectionProbe probe;
	public bool followPlayer = false;
	private float nextUpdateTime = 1f;

	// Use this for initialization
	void Start () {
		probe = GetComponent<ReflectionProbe>();
		// A random first delay spreads the first renders of many probes.
		nextUpdateTime = Time.time + Random.Range(1f, 2f);
		probe.farClipPlane = 100;
		probe.hdr = false;

		if (!followPlayer) {
			probe.RenderProbe();
		} else {
			probe.intensity = 0.7f;
		}
	}

	public void ForceRefresh() {
		// Zero makes the next Update of a following probe render.
		nextUpdateTime = 0f;
	}

	public void ForceRefreshNow() {
		if (probe == null) {
			probe = GetComponent<ReflectionProbe>();
		}
		probe.RenderProbe();
		nextUpdateTime = Time.time + Random.Range(50f,120f);
	}

	public void SetNextUpdateTime(float time) {
		nextUpdateTime = time;
	}

	void Update() {
		if (!followPlayer) {
			if (WeatherController.hours >= WeatherController.instance.dayHourStart &&
					WeatherController.hours < WeatherController.instance.dayHourEnd) {
				probe.enabled = true;
			} else {
				probe.enabled = false;
			}
		}
		
		// Baked probes still get the day toggle but skip everything below.
		if (probe.mode == UnityEngine.Rendering.ReflectionProbeMode.Baked) return;

		if (followPlayer) {
			transform.position = PlayerController.instance.GetPlayerPosition() + new Vector3(0,15,0);
		}

		if (GameController.instance.isDebug && Input.GetKeyDown(KeyCode.KeypadMinus)) {
			probe.RenderProbe();
		}

		if (followPlayer && 
			    Time.time > nextUpdateTime && 
				    !NightVisionPostprocessingController.nightvisionOn && 
					    probe.enabled == true) {
			probe.RenderProbe();
			nextUpdateTime = Time.time + Random.Range(50f,120f);
		}
	}
}
