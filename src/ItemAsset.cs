/*
 * Item data: its weight, the prefab to spawn, and its tutorial asset.
 */
using UnityEngine;

public class ItemAsset : ScriptableObject {
	public float weight;
	public GameObject itemPrefab;
	public ItemTutorialAsset itemTutorialAsset;
}
