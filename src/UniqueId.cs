/*
 * Gives an object a string id, which is empty until set.
 */
using UnityEngine;

public class UniqueId : MonoBehaviour {
	public string uniqueId = string.Empty;
}
