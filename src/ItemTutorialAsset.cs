/*
 * Marks whether an item's tutorial is known; false until set.
 */
using UnityEngine;

public class ItemTutorialAsset : ScriptableObject {
	public bool isKnown = false;
}
