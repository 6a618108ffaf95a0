/*
 * Holds the player object and the police state. Position and forward are read from fpsObject's
 * transform, so fpsObject must be set before either is called, as Game.Load does; the instance is
 * found again after a scene load.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	public GameObject fpsObject;
	public GameObject ufpsController;

	public float forcePoliceTimeoutTime = 0;
	public int isPoliceStars = 0;
	public bool isPoliceIncoming = false;
	public string callPoliceReason = string.Empty;

	public Vector3 GetPlayerPosition() {
		return fpsObject.transform.position;
	}

	public Vector3 GetPlayerForward() {
		return fpsObject.transform.forward;
	}

	private static PlayerController _instance;
	public static PlayerController instance {
		get { if (_instance == null) _instance = FindObjectOfType<PlayerController>(); return _instance; }
	}
}
