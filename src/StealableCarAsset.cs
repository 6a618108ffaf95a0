/*
 * An empty asset type with no data or behaviour of its own.
 */
using UnityEngine;

public class StealableCarAsset : ScriptableObject {
}
