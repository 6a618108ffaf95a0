/*
 * A skill that is either learned or not; unlearned by default.
 */
using UnityEngine;

public class SkillAsset : ScriptableObject {
	public bool isLearned = false;
}
