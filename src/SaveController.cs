/*
 * Keeps the ids of broken scene objects and writes the player's state to save.txt under the
 * persistent data path. Save reads PlayerInventory's static fields and lists together with the
 * brokenIds of the scene's single controller.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveController : MonoBehaviour {
	public static List<SaveStolenItem> stolenItemsSavedGlobal = new List<SaveStolenItem>();
	// The file Save last wrote; empty until it has written one.
	public static string saveFilePath = string.Empty;
	public List<string> brokenIds = new List<string>();

	/// <summary>
	/// Duplicate ids are ignored, so each broken id is written only once.
	/// </summary>
	public void SetToBroken(string id) {
		if (!brokenIds.Contains(id)) {
			brokenIds.Add(id);
		}
	}

	/// <summary>
	/// Writes the player's state, one tab-separated record a line, and records each stolen entry
	/// in stolenItemsSavedGlobal once.
	/// </summary>
	public static void Save() {
		List<string> lines = new List<string> {
			"cash\t" + PlayerInventory.cash,
			"experience\t" + PlayerInventory.experience,
			"level\t" + PlayerInventory.level,
			"skillPoints\t" + PlayerInventory.skillPoints
		};
		foreach (PlayerInventory.InventoryItem invItem in PlayerInventory.itemsList) {
			// For durability 1 and an empty car name this writes "item\tWrench\ta\t1\t";
			// durability is formatted in the current culture.
			lines.Add(string.Join("\t", "item", invItem.itemAsset.name, invItem.id, invItem.durability, invItem.stealableCarName));
		}
		foreach (string id in instance.brokenIds) {
			lines.Add("broken\t" + id);
		}
		foreach (PlayerInventory.InventoryItem stolenItem in PlayerInventory.stolenItemsList) {
			// An entry is added only while WasItemStolen reports it as unrecorded, so two saves of
			// one stolen item add one entry.
			if (!PlayerInventory.instance.WasItemStolen(stolenItem.id)) {
				stolenItemsSavedGlobal.Add(new SaveStolenItem { id = stolenItem.id });
			}
		}

		string path = Path.Combine(Application.persistentDataPath, "save.txt");
		File.WriteAllLines(path, lines);
		// Set only after the write succeeds; if WriteAllLines throws, the previous path stays.
		saveFilePath = path;
	}

	[System.Serializable]
	public class SaveStolenItem {
		public string id;
	}

	private static SaveController _instance;
	public static SaveController instance {
		get { if (_instance == null) _instance = FindObjectOfType<SaveController>(); return _instance; }
	}
}
