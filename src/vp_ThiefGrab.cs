using UnityEngine;

/// <summary>
/// The game's own grab: takes hold of the object it sits on.
/// </summary>
public class vp_ThiefGrab : MonoBehaviour {
	public static bool holdingSomething = false;

	public bool TryInteract(vp_FPPlayerEventHandler player) {
		holdingSomething = true;
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null) {
			body.isKinematic = true;
		}

		return true;
	}
}
