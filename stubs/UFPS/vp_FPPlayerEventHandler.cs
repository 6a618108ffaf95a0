/*
 * Stand-in for the third-party first-person character package, which no registry serves: only the
 * event the game calls. SetWeapon records the weapon asked for and always starts.
 */
using UnityEngine;

public class vp_FPPlayerEventHandler : MonoBehaviour {
	public vp_Activity SetWeapon = new vp_Activity();
}

public class vp_Activity {
	public object argument;

	public bool TryStart(object argument) {
		this.argument = argument;
		return true;
	}
}
