/*
 * Holds the static hour of the day, shared across scenes, and the instance's day start and end
 * hours.
 */
using UnityEngine;

public class WeatherController : MonoBehaviour {
	// The hour of the day.
	public static float hours = 12f;
	public float dayHourStart = 6f;
	public float dayHourEnd = 20f;

	private static WeatherController _instance;
	public static WeatherController instance {
		get { if (_instance == null) _instance = FindObjectOfType<WeatherController>(); return _instance; }
	}
}
