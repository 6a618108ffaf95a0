/*
 * Holds the loading flag, false by default; the instance getter finds the scene's controller.
 */
using UnityEngine;

public class LoadingController : MonoBehaviour {
	public bool isLoading = false;

	private static LoadingController _instance;
	public static LoadingController instance {
		get { if (_instance == null) _instance = FindObjectOfType<LoadingController>(); return _instance; }
	}
}
