/*
 * Opens the summary window by activating it; the static instance is found once and found again
 * after a scene load.
 */
using UnityEngine;

public class GameGuiController : MonoBehaviour {
	public GameObject summaryWindow;

	public void OpenSummaryWindow() {
		summaryWindow.SetActive(true);
	}

	private static GameGuiController _instance;
	public static GameGuiController instance {
		get { if (_instance == null) _instance = FindObjectOfType<GameGuiController>(); return _instance; }
	}
}
