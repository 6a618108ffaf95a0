/*
 * A single static night-vision switch shared by all code; off by default.
 */
using UnityEngine;

public class NightVisionPostprocessingController : MonoBehaviour {
	public static bool nightvisionOn = false;
}
