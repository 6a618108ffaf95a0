using UnityEngine;

public class ItemObject : MonoBehaviour {
	public bool isSpawnedOnScene = true;
	public float durability = 1f;
	public string stealableCarName = string.Empty;
	public bool tempBigItem = false;

	/// <summary>
	/// An object placed on the scene is marked broken once taken, so the saved scene no longer
	/// holds it.
	/// </summary>
	public void OnTaken() {
		if (isSpawnedOnScene) {
			SaveController.instance.SetToBroken(GetComponent<UniqueId>().uniqueId);
		}
	}
}
