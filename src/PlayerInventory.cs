/*
 * Keeps the player's carried goods in static lists shared across scenes, next to static cash,
 * experience, level and skill points. Items enter through AddItem after a weight check against
 * currentMaxWeight. They leave by being removed and marked broken, dropped in front of the player,
 * or respawned and grabbed again. Each exit also drops one matching entry from the stolen list and
 * clears any quick slot holding that item. Experience feeds a level loop driven by the
 * GameController's curve, and in four named scenes Update opens a pending summary or saves once
 * loading has settled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PlayerInventory : MonoBehaviour {
	public StorageObject currentStorageObject;
	private float startMaxWeight;
	public float currentMaxWeight = 10f;

	public static int skillPoints = 0;
	public static int cash = 0;
	public static int experience = 0;
	public static int level = 1;

	public static bool isSummaryPending = false;

	public List<SkillAsset> backPackSkills;
	public SkillAsset apprisalSkill1;
	public SkillAsset apprisalSkill2;
	public SkillAsset apprisalSkill3;
	public SkillAsset apprisalSkill4;

	public static List<InventoryItem> stolenItemsList  = new List<InventoryItem>();
	public static List<InventoryItem> itemsList = new List<InventoryItem>();
	/// <summary>
	/// Four quick slots holding references to entries of itemsList; a slot is set to null when its
	/// item leaves the inventory.
	/// </summary>
	public static InventoryItem[] slottedItems = new InventoryItem[4];

	public static StealableCarAsset currentDisassembledCar;

	public int currentSelectedSlotId;
	private GameObject lateGrabItem;

	public List<InventoryItem> stolenItemsListTest = new List<InventoryItem>();

	public static bool saveAtStart = true;

	/// <summary>
	/// Tiers are checked cheapest first and skill4 covers any price. For a price of 50, skill1
	/// alone is not enough, but skill2, skill3 or skill4 being learned is.
	/// </summary>
	public bool IsApprisal(int price) {
		if (price < 25 && apprisalSkill1.isLearned) {
			return true;
		}
		if (price < 100 && apprisalSkill2.isLearned) {
			return true;
		}
		if (price < 300 && apprisalSkill3.isLearned) {
			return true;
		}
		if (apprisalSkill4.isLearned) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Once level is above 35, no experience is gained. The loop carries leftover experience
	/// through several levels. With 120 experience and a next-level cost of 100, the level rises by
	/// one, 20 remains, and the cost of the following level is checked. Each level grants one skill
	/// point, or two when the new level is 23 or more. The curve must give a positive amount at
	/// every level reached, or the loop does not end.
	/// </summary>
	public static void AddExp(int exp) {
		if (level > 35) {
			return;
		}

		experience += exp;

		while (experience >= GetNextLevelExp()) {
			experience -= GetNextLevelExp();
			level++;
			skillPoints++;
			if (level >= 23) {
				skillPoints++;
			}
		}
	}

	public static int GetCurrentLevel() {
		return level;
	}

	public static int GetNextLevelExp() {
		return GetNextLevelExp(GetCurrentLevel());
	}

	/// <summary>
	/// The cost of going from level n to n+1 is the curve at n+1, floored; GetLevelExp reads the
	/// curve at the level itself.
	/// </summary>
	public static int GetNextLevelExp(int currentLevel) {
		return Mathf.FloorToInt(GameController.instance.expCurve.Evaluate(currentLevel + 1));
	}

	public static int GetLevelExp(int lev) {
		return Mathf.FloorToInt(GameController.instance.expCurve.Evaluate(lev));
	}

	// Get current inventory weight
	public float GetCurrentWeight() {
		float weight = 0;

		foreach (InventoryItem invItem in itemsList) {
			weight += invItem.itemAsset.weight;
		}

		// Rounds to two decimals so that summed float weights such as 0.1 and 0.2 read as 0.3.
		weight = Mathf.Round(weight * 100f) / 100f;

		return weight;
	}

	/// <summary>
	/// The scene object is notified and destroyed only when the item fits; otherwise it stays in
	/// the world untouched.
	/// </summary>
	public void AddItemAndDestroy(ItemAsset item, GameObject gObj, float durability, string id, string stealableCar) {
		if (CanAddItem(item) == true) {
			AddItem(item, durability, id, stealableCar);
			gObj.GetComponent<ItemObject>().OnTaken();
			Destroy(gObj);
		}
	}

	public bool CanAddItem(ItemAsset item) {
		// The comparison is strict, so with a limit of 10 and 9.5 carried, an item of weight 0.5
		// is refused.
		if (GetCurrentWeight() + item.weight < currentMaxWeight) {
			return true;
		}

		return false;
	}

	public void EarnCash(int cashToEarn) {
		cash += cashToEarn;
	}

	/// <summary>
	/// Clamps at zero; the caller is not told whether the cash was enough.
	/// </summary>
	public void SpendCash(int cashToSpend) {
		cash -= cashToSpend;

		if (cash < 0) {
			cash = 0;
		}
	}

	public bool AddItem(ItemAsset item, float durability, string id, string nStealableCar) {
		return AddItem(item, durability, id, nStealableCar, true, false);
	}

	/// <summary>
	/// forceAdd skips the weight check. Two separate InventoryItem objects are made, so stolen
	/// entries are never the same objects as inventory entries, and RemoveFromStolen matches them
	/// by asset.
	/// </summary>
	public bool AddItem(ItemAsset item, float durability, string id, string nStealableCar, bool addToStolen, bool forceAdd) {
		if (CanAddItem(item) == true || forceAdd == true) {
			itemsList.Add(new InventoryItem(item, durability, id, nStealableCar));
			if (addToStolen == true) {
				stolenItemsList.Add(new InventoryItem(item, durability, id, nStealableCar));
			}
			if (item.itemTutorialAsset != null) {
				item.itemTutorialAsset.isKnown = true;
			}
			vp_ThiefGrab.holdingSomething = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// The car name must match exactly; the single-argument overload counts items whose car name is
	/// the empty string.
	/// </summary>
	public int GetAmountOf(ItemAsset itemAsset, string stealableCarName) {
		int count = 0;
		foreach (InventoryItem invItem in PlayerInventory.itemsList) {
			if (invItem.itemAsset == itemAsset && invItem.stealableCarName == stealableCarName) {
				count++;
			}
		}

		return count;
	}

	public int GetAmountOf(ItemAsset itemAsset) {
		return GetAmountOf(itemAsset, string.Empty);
	}

	/// <summary>
	/// The caller must be sure a matching item is carried, since the first match's id is read
	/// directly. The stolen entry is matched by asset only, ignoring the car name. The returned id
	/// is the one just marked broken in the save controller.
	/// </summary>
	public string RemoveItemByAsset(ItemAsset itemToRemove, string stealableCarName) {
		InventoryItem invItem = null;
		foreach (InventoryItem item in PlayerInventory.itemsList) {
			if (item.itemAsset == itemToRemove && item.stealableCarName == stealableCarName) {
				invItem = item;
				break;
			}
		}
		
		SaveController.instance.SetToBroken(invItem.id);
		RemoveItem(invItem);

		return invItem.id;
	}

	public void RemoveItemByAsset(ItemAsset itemToRemove) {
		RemoveItemByAsset(itemToRemove, string.Empty);
	}

	/// <summary>
	/// Slots are compared by reference, and the weapon reset is delayed slightly through LateClear.
	/// </summary>
	public void RemoveItem(InventoryItem invItem) {
		RemoveFromStolen(invItem.itemAsset);
		int c = 0;
		foreach (InventoryItem itemInSlot in PlayerInventory.slottedItems) {
			if (itemInSlot == invItem) {
				PlayerInventory.slottedItems[c] = null;
				Invoke("LateClear", 0.01f);
			}
			c++;
		}
		itemsList.Remove(invItem);
	}

	/// <summary>
	/// Removes the last entry with this asset; when none matches, Remove(null) leaves the list as
	/// it is.
	/// </summary>
	private void RemoveFromStolen(ItemAsset itemAsset) {
		InventoryItem itemToRemove = null;
		foreach (InventoryItem invItem in PlayerInventory.stolenItemsList) {
			if (invItem.itemAsset == itemAsset) {
				itemToRemove = invItem;
			}
		}
		
		stolenItemsList.Remove(itemToRemove);
	}

	/// <summary>
	/// The item is placed 0.3 units ahead of the player and 1.3 up. It keeps its id, durability and
	/// car name, and gets physics enabled when it has a Rigidbody.
	/// </summary>
	public void SpawnItem(InventoryItem invItem) {
		RemoveFromStolen(invItem.itemAsset);
		int c = 0;
		foreach (InventoryItem itemInSlot in PlayerInventory.slottedItems) {
			if (itemInSlot == invItem) {
				PlayerInventory.slottedItems[c] = null;
				Invoke("LateClear", 0.01f);
			}
			c++;
		}

		GameObject itemObject = Instantiate(invItem.itemAsset.itemPrefab);
		itemObject.transform.position = 
			PlayerController.instance.GetPlayerPosition() +
				PlayerController.instance.GetPlayerForward()*0.3f + 
					new Vector3(0,1.3f,0);
		itemObject.GetComponent<UniqueId>().uniqueId = invItem.id;
		itemObject.GetComponent<ItemObject>().isSpawnedOnScene = false;
		itemObject.GetComponent<ItemObject>().durability = invItem.durability;
		itemObject.GetComponent<ItemObject>().stealableCarName = invItem.stealableCarName;
		if (itemObject.GetComponent<Rigidbody>() != null) {
			itemObject.GetComponent<Rigidbody>().isKinematic = false;
			itemObject.GetComponent<Rigidbody>().useGravity = true;
		}
		
		itemsList.Remove(invItem);
	}

	/// <summary>
	/// The game is resumed before spawning. The item is placed one unit ahead, made a trigger and
	/// flagged tempBigItem, then LateGrab picks it up 0.15 s later. lateGrabItem holds one object,
	/// so a second call within that delay replaces the first.
	/// </summary>
	public void SpawnHoldItem(InventoryItem invItem) {
		Debug.Log("spawnhold");
		RemoveFromStolen(invItem.itemAsset);
		int c = 0;
		foreach (InventoryItem itemInSlot in PlayerInventory.slottedItems) {
			if (itemInSlot == invItem) {
				PlayerInventory.slottedItems[c] = null;
				Invoke("LateClear", 0.01f);
			}
			c++;
		}

		GameStatesController.ResumeGame();

		GameObject itemObject = Instantiate(invItem.itemAsset.itemPrefab);
		itemObject.transform.position = 
			PlayerController.instance.GetPlayerPosition() +
				PlayerController.instance.GetPlayerForward() + 
					new Vector3(0,1.3f,0);

		lateGrabItem = itemObject;
		itemObject.GetComponent<ItemObject>().tempBigItem = true;
		Invoke("LateGrab", 0.15f);

		itemObject.GetComponent<UniqueId>().uniqueId = invItem.id;
		itemObject.GetComponent<ItemObject>().isSpawnedOnScene = false;
		itemObject.GetComponent<ItemObject>().durability = invItem.durability;
		itemObject.GetComponent<ItemObject>().stealableCarName = invItem.stealableCarName;
		itemObject.GetComponent<Collider>().isTrigger = true;

		itemsList.Remove(invItem);
	}

	/// <summary>
	/// Selects weapon slot 0 once the slot has been emptied.
	/// </summary>
	private void LateClear() {
		PlayerController.instance.fpsObject.GetComponent<vp_FPPlayerEventHandler>().SetWeapon.TryStart(0);
	}

	private void LateGrab() {
		lateGrabItem.GetComponent<vp_ThiefGrab>().TryInteract(PlayerController.instance.ufpsController.GetComponent<vp_FPPlayerEventHandler>());
	}

	private void Start () {
		startMaxWeight = currentMaxWeight;
	}

	/// <summary>
	/// Looks up the id in the save controller's global stolen records.
	/// </summary>
	public bool WasItemStolen(string id) {
		foreach (SaveController.SaveStolenItem stolenItem in SaveController.stolenItemsSavedGlobal) {
			if (stolenItem.id == id) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The first access searches the scene and caches the result; later calls reuse it.
	/// </summary>
	private static PlayerInventory _instance;
	public static PlayerInventory instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<PlayerInventory>();
			}
			
			return _instance;
		}
	}

	[System.Serializable]
	public class InventoryItem {
		public string id = string.Empty;
		public ItemAsset itemAsset;
		public string stealableCarName = string.Empty;
		
		//state
		public float durability;
		public int localId;
		public GameObject itemButtonObject;

		public InventoryItem(ItemAsset nitemAsset, float nDurability, string nId, string nstealableCarName) {
			id = nId;
			itemAsset = nitemAsset;
			durability = nDurability;
			stealableCarName = nstealableCarName;
		}
	}

	void Update() {
		if (GameController.instance.isDebug && (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.F9))) {
			cash += 999999;
		}

		if (GameController.instance.isDebug && (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.F10))) {
			level += 99;
			skillPoints += 99;
		}

		if (GameController.instance.isDebug && (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.F11))) {
			PlayerController.instance.forcePoliceTimeoutTime = 0;
			PlayerController.instance.isPoliceStars = 0;
			PlayerController.instance.isPoliceIncoming = false;
			PlayerController.instance.callPoliceReason = string.Empty;
		}
	
		stolenItemsListTest = stolenItemsList;
		if (GameController.instance.isDebug) {
			currentMaxWeight = 999;
		}

		// Summary and save logic runs only in these four scenes.
		if (SceneManager.GetActiveScene().name == "house" || 
			SceneManager.GetActiveScene().name == "pawn" || 
				SceneManager.GetActiveScene().name == "junkyard_done" ||
					SceneManager.GetActiveScene().name == "hideout_scene") {
			//delay save, let items spawn
			if (!LoadingController.instance.isLoading && Time.timeSinceLevelLoad > 1) {
				// A pending summary takes priority and also cancels the start save. Otherwise the
				// save happens once, and it happens again only when saveAtStart is set back to
				// true.
				if (isSummaryPending == true) {
					saveAtStart = false;
					GameGuiController.instance.OpenSummaryWindow();
					isSummaryPending = false;
				} else if (saveAtStart) {
					SaveController.Save();
					saveAtStart = false;
				}
			}
		}
	}
}
