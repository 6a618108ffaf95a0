/*
 * Resumes play by setting the global time scale back to one.
 */
using UnityEngine;

public class GameStatesController : MonoBehaviour {
	public static void ResumeGame() {
		Time.timeScale = 1f;
	}
}
