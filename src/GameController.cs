using UnityEngine;

public class GameController : MonoBehaviour {
	// Experience read at each level; positive everywhere, so that AddExp's level loop ends.
	public AnimationCurve expCurve = AnimationCurve.Linear(1, 100, 36, 3600);
	public bool isDebug = false;

	private static GameController _instance;
	public static GameController instance {
		get { if (_instance == null) _instance = FindObjectOfType<GameController>(); return _instance; }
	}
}
