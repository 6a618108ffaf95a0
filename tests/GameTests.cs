/*
 * Each test class builds a new house scene through SceneTest, which first clears the static
 * inventory, save, grab, night-vision and hour fields, since those would otherwise carry over from
 * the previous test. Tests drive frames with Engine.Step and read results from statics, components
 * and the save file. Parallel runs are turned off for the assembly because every test shares those
 * statics and GameObject.all.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;
using static PlayerInventory;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts in a new house scene built by the start, with the static state reset.
public abstract class SceneTest {
	/// <summary>
	/// xUnit creates a new class instance for each test, so this initializer builds a fresh scene
	/// per test; it runs before the player field below, which reads the PlayerController that Load
	/// creates.
	/// </summary>
	protected Game game = Load("house");
	protected GameObject player = PlayerController.instance.fpsObject;

	protected static Game Load(string sceneName) {
		cash = experience = skillPoints = 0;
		level = 1;
		itemsList.Clear();
		stolenItemsList.Clear();
		// A new four-slot array, so slots filled by an earlier test are gone.
		slottedItems = new InventoryItem[4];
		isSummaryPending = false;
		saveAtStart = true;
		SaveController.stolenItemsSavedGlobal.Clear();
		SaveController.saveFilePath = "";
		vp_ThiefGrab.holdingSomething = NightVisionPostprocessingController.nightvisionOn = false;
		WeatherController.hours = 12;
		return Game.Load(sceneName);
	}
}

public class PlayerInventoryTests : SceneTest {
	private ItemAsset asset = new ItemAsset { name = "Wrench", weight = 1 };

	private PlayerInventory inventory {
		get { return game.inventory; }
	}

	/// <summary>
	/// isSpawnedOnScene keeps its default of true, so taking this object marks its id broken in the
	/// save controller.
	/// </summary>
	private static GameObject SceneItem(string id) {
		GameObject item = new GameObject();
		item.AddComponent<UniqueId>().uniqueId = id;
		item.AddComponent<ItemObject>();
		item.AddComponent<Collider>();
		item.AddComponent<vp_ThiefGrab>();
		item.AddComponent<Rigidbody>().isKinematic = true;
		return item;
	}

	// Takes the item in, slots it and spawns it with the given call; returns what is spawned.
	private GameObject Spawn(System.Action<InventoryItem> spawn) {
		asset.itemPrefab = SceneItem("prefab");
		player.transform.position = new Vector3(1, 0, 0);
		inventory.AddItem(asset, 0.4f, "a", "car");
		spawn(slottedItems[1] = itemsList[0]);
		// The prefab comes earlier in GameObject.all than the spawned copy, so it is destroyed
		// first; otherwise FindObjectOfType below would return the prefab's ItemObject.
		Object.Destroy(asset.itemPrefab);
		Assert.True(itemsList.Count + stolenItemsList.Count == 0 && slottedItems[1] == null);
		ItemObject spawned = Object.FindObjectOfType<ItemObject>();
		// The copy takes the entry's id, durability and car name, and isSpawnedOnScene is expected
		// false even though the prefab's is true.
		Assert.Equal(("a", false, 0.4f, "car"), (spawned.GetComponent<UniqueId>().uniqueId, spawned.isSpawnedOnScene, spawned.durability, spawned.stealableCarName));
		return spawned.gameObject;
	}

	[Fact]
	public void AppraisalTakesTheCheapestLearnedTier() {
		// The asserts expect skill 1 alone not to appraise 50, skill 2 to appraise 50 but not 300,
		// and skill 4 to appraise 5000.
		inventory.apprisalSkill1.isLearned = true;
		Assert.False(inventory.IsApprisal(50));
		inventory.apprisalSkill2.isLearned = true;
		Assert.True(inventory.IsApprisal(50));
		Assert.False(inventory.IsApprisal(300));
		inventory.apprisalSkill4.isLearned = true;
		Assert.True(inventory.IsApprisal(5000));
	}

	[Fact]
	public void ExperienceCarriesOverLevelsWithTwoPointsFrom23AndNoneAbove35() {
		// On the default curve, level n to n + 1 costs 100 * (n + 1).
		AddExp(200 + 300 + 50);
		// 550 experience: 200 reaches level 2, 300 reaches level 3, and 50 is left over, with one
		// skill point for each of the two levels.
		Assert.Equal((3, 50, 2, 300), (GetCurrentLevel(), experience, skillPoints, GetLevelExp(3)));
		level = 22;
		// Adding 2250 to the 50 carried over makes exactly the 2300 for level 23, which is
		// expected to give two points, taking skillPoints from 2 to 4.
		AddExp(2300 - 50);
		Assert.Equal((23, 0, 4), (level, experience, skillPoints));
		level = 36;
		AddExp(5000);
		// At level 36 the 5000 is expected to give no level and leave experience at 0.
		Assert.Equal((36, 0), (level, experience));
	}

	[Fact]
	public void WeightLimitIsStrictButForceAddPassesIt() {
		ItemAsset half = new ItemAsset { weight = 0.5f };
		Engine.Step(1);
		inventory.AddItem(new ItemAsset { weight = 9.5f }, 1, "a", "");
		// 9.5 plus 0.5 makes exactly 10, and the plain add is expected to refuse it.
		Assert.False(inventory.AddItem(half, 1, "b", ""));
		Assert.True(inventory.AddItem(half, 1, "b", "", true, true));
		inventory.AddItem(new ItemAsset { weight = 0.006f }, 1, "c", "", true, true);
		// 9.5 + 0.5 + 0.006 is 10.006, which the assert expects read back as 10.01.
		Assert.Equal(10.01f, inventory.GetCurrentWeight());
	}

	[Fact]
	public void AddItemKeepsASeparateStolenEntryUnlessToldNot() {
		asset.itemTutorialAsset = new ItemTutorialAsset();
		vp_ThiefGrab.holdingSomething = true;
		inventory.AddItem(asset, 0.5f, "a", "car");
		inventory.AddItem(asset, 0.5f, "b", "", false, false);
		Assert.Equal(2, itemsList.Count);
		// Adding "a" also gives a stolen entry that is a separate object from the items-list
		// entry; "b", added with both flags false, gives none.
		Assert.NotSame(itemsList[0], Assert.Single(stolenItemsList));
		Assert.True(asset.itemTutorialAsset.isKnown && !vp_ThiefGrab.holdingSomething);
	}

	[Fact]
	public void PickingUpTakesAndDestroysOnlyWhatFits() {
		GameObject light = SceneItem("light"), heavy = SceneItem("heavy");
		inventory.AddItemAndDestroy(asset, light, 0.8f, "light", "");
		inventory.AddItemAndDestroy(new ItemAsset { weight = 50 }, heavy, 1, "heavy", "");
		// The taken light object is destroyed and so compares equal to null; the 50-weight object
		// does not fit and stays.
		Assert.True(light == null && heavy != null);
		Assert.Equal("light", Assert.Single(itemsList).id);
		Assert.Equal(new[] { "light" }, SaveController.instance.brokenIds);
	}

	[Fact]
	public void SpendingClampsCashAtZero() {
		inventory.EarnCash(100);
		inventory.SpendCash(30);
		Assert.Equal(70, cash);
		// 70 minus 71 is expected to end at 0 rather than -1.
		inventory.SpendCash(71);
		Assert.Equal(0, cash);
	}

	[Fact]
	public void AmountsCountTheExactCarName() {
		inventory.AddItem(asset, 1, "a", "");
		inventory.AddItem(asset, 1, "b", "car");
		// The count without a car name excludes the "car" entry, and the "car" count excludes the
		// one with an empty name.
		Assert.Equal((1, 1), (inventory.GetAmountOf(asset), inventory.GetAmountOf(asset, "car")));
	}

	[Fact]
	public void RemovingByAssetMarksTheIdBrokenAndDropsAStolenEntryByAssetOnly() {
		inventory.AddItem(asset, 1, "a", "car");
		inventory.AddItem(asset, 1, "b", "", false, false);
		slottedItems[0] = itemsList[1];
		Assert.Equal("b", inventory.RemoveItemByAsset(asset, ""));
		Assert.True(stolenItemsList.Count == 0 && slottedItems[0] == null);
		Assert.Equal("a", Assert.Single(itemsList).id);
		Assert.Equal(new[] { "b" }, SaveController.instance.brokenIds);
	}

	[Fact]
	public void RemovingASlottedItemWithNoStolenEntryClearsTheSlotAndSelectsWeaponZero() {
		inventory.AddItem(asset, 1, "a", "", false, false);
		inventory.RemoveItem(slottedItems[2] = itemsList[0]);
		Assert.True(itemsList.Count == 0 && slottedItems[2] == null);
		// The weapon switch is checked only after a frame has passed.
		Engine.Step(0.02f);
		Assert.Equal(0, player.GetComponent<vp_FPPlayerEventHandler>().SetWeapon.argument);
	}

	[Fact]
	public void DroppingPlacesTheItemAheadWithPhysicsOn() {
		GameObject dropped = Spawn(inventory.SpawnItem);
		// With the player at (1, 0, 0) facing (0, 0, 1), the drop is expected 1.3 up and 0.3
		// ahead.
		Assert.Equal(new Vector3(1, 1.3f, 0.3f), dropped.transform.position);
		Assert.True(dropped.GetComponent<Rigidbody>().useGravity && !dropped.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void TakingOutToHoldResumesAndGrabsItLater() {
		// The time scale is zeroed first so the assert below shows it set back to 1.
		Time.timeScale = 0;
		GameObject held = Spawn(inventory.SpawnHoldItem);
		Assert.Equal(new Vector3(1, 1.3f, 1), held.transform.position);
		Assert.True(Time.timeScale == 1 && held.GetComponent<Collider>().isTrigger && held.GetComponent<ItemObject>().tempBigItem);
		// Making the body non-kinematic lets the later assert show that the grab switched it back.
		held.GetComponent<Rigidbody>().isKinematic = false;
		Engine.Step(0.1f);
		// Not yet grabbed after 0.1 seconds, but grabbed after 0.2.
		Assert.False(vp_ThiefGrab.holdingSomething);
		Engine.Step(0.1f);
		Assert.True(vp_ThiefGrab.holdingSomething && held.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void SavingRecordsEachStolenIdOnce() {
		inventory.AddItem(asset, 1, "a", "");
		inventory.AddItem(asset, 1, "b", "", false, false);
		SaveController.Save();
		SaveController.Save();
		// Two saves of one stolen entry are expected to record it only once.
		Assert.Single(SaveController.stolenItemsSavedGlobal);
		Assert.True(inventory.WasItemStolen("a") && !inventory.WasItemStolen("b"));
	}

	[Fact]
	public void DebugKeysGiveCashLevelsAndClearThePoliceOnlyInDebug() {
		PlayerController police = PlayerController.instance;
		(police.forcePoliceTimeoutTime, police.isPoliceStars, police.isPoliceIncoming, police.callPoliceReason) = (5, 3, true, "theft");
		Engine.Step(1, KeyCode.F9, KeyCode.F10, KeyCode.F11);
		// Without debug the F keys change nothing: cash stays 0, level 1, and the stars 3.
		Assert.Equal((0, 1, 3), (cash, level, police.isPoliceStars));
		GameController.instance.isDebug = true;
		Engine.Step(1, KeyCode.F9, KeyCode.F10, KeyCode.F11);
		Assert.Equal((999999, 100, 99), (cash, level, skillPoints));
		Assert.Equal((0f, 0, false, ""), (police.forcePoliceTimeoutTime, police.isPoliceStars, police.isPoliceIncoming, police.callPoliceReason));
	}

	[Fact]
	public void HouseSavesOnceAfterTheFirstSecond() {
		inventory.AddItem(asset, 1, "a", "");
		Engine.Step(1);
		// After one second since load nothing has been saved yet.
		Assert.Equal("", SaveController.saveFilePath);
		Engine.Step(0.5f);
		// A save line for durability 1 and an empty car name ends in a tab.
		Assert.Contains("item\tWrench\ta\t1\t", File.ReadAllLines(SaveController.saveFilePath));
		File.Delete(SaveController.saveFilePath);
		Engine.Step(1);
		// The deleted file is not written again a second later, so the house saves only once.
		Assert.False(File.Exists(SaveController.saveFilePath));
	}

	[Fact]
	public void PendingSummaryOpensAndCancelsTheSave() {
		isSummaryPending = true;
		Engine.Step(2);
		Engine.Step(1);
		// After three seconds the summary window is open and no save file has been written.
		Assert.True(GameGuiController.instance.summaryWindow.activeSelf && SaveController.saveFilePath == "");
	}

	[Fact]
	public void NothingSettlesWhileLoadingOrInAnotherScene() {
		LoadingController.instance.isLoading = true;
		Engine.Step(5);
		Assert.Equal("", SaveController.saveFilePath);
		// Game.Load is called directly, so the statics are not reset; the new LoadingController's
		// isLoading is false, so nothing saving here rests on the scene being named "street".
		Game.Load("street");
		Engine.Step(5);
		Assert.Equal("", SaveController.saveFilePath);
	}
}

public class ReflectionProbeUpdateTests : SceneTest {
	[Fact]
	public void StartRendersTheFixedProbeAndDimsTheFollowingOne() {
		Engine.Step(1);
		ReflectionProbe fixedProbe = game.fixedProbe, followingProbe = game.followingProbe;
		Assert.Equal((100f, false, 1), (fixedProbe.farClipPlane, fixedProbe.hdr, fixedProbe.renderCount));
		// After the first frame both probes have far clip 100 and hdr off; the fixed probe has
		// rendered once, while the following probe is dimmed to 0.7 and has not rendered.
		Assert.Equal((100f, false, 0.7f, 0), (followingProbe.farClipPlane, followingProbe.hdr, followingProbe.intensity, followingProbe.renderCount));
	}

	[Fact]
	public void FixedProbeIsOnOnlyByDay() {
		Engine.Step(1);
		Assert.True(game.fixedProbe.enabled);
		// An hour equal to dayHourEnd, 20, already counts as night.
		WeatherController.hours = WeatherController.instance.dayHourEnd;
		Engine.Step(1);
		Assert.False(game.fixedProbe.enabled);
	}

	[Fact]
	public void FollowingProbeFollowsAndRendersEvery50To120Seconds() {
		player.transform.position = new Vector3(4, 1, 2);
		Engine.Step(1);
		Engine.Step(2);
		// The player at (4, 1, 2) puts the probe at (4, 16, 2), 15 above the player.
		Assert.Equal(new Vector3(4, 16, 2), game.followingProbe.transform.position);
		Engine.Step(49);
		// 52 seconds after load one render is expected, and at 123 seconds a second.
		Assert.Equal(1, game.followingProbe.renderCount);
		Engine.Step(71);
		Assert.Equal(2, game.followingProbe.renderCount);
	}

	[Fact]
	public void NoRefreshWithNightVisionOrADisabledProbe() {
		NightVisionPostprocessingController.nightvisionOn = true;
		Engine.Step(1);
		Engine.Step(200);
		NightVisionPostprocessingController.nightvisionOn = game.followingProbe.enabled = false;
		Engine.Step(200);
		// In 401 seconds, first with night vision on and then with the probe disabled, the
		// following probe never renders.
		Assert.Equal(0, game.followingProbe.renderCount);
	}

	[Fact]
	public void BakedProbesOnlyGetTheDayToggle() {
		game.fixedProbe.mode = game.followingProbe.mode = ReflectionProbeMode.Baked;
		player.transform.position = new Vector3(4, 1, 2);
		GameController.instance.isDebug = true;
		WeatherController.hours = 23;
		Engine.Step(1, KeyCode.KeypadMinus);
		Engine.Step(200);
		// Baked probes still get the night switch-off at hour 23, but the following probe neither
		// moves nor renders, even with the debug key.
		Assert.Equal((1, false, 0), (game.fixedProbe.renderCount, game.fixedProbe.enabled, game.followingProbe.renderCount));
		Assert.Equal(new Vector3(0, 0, 0), game.followingProbe.transform.position);
	}

	[Fact]
	public void KeypadMinusRendersOnlyInDebug() {
		Engine.Step(1, KeyCode.KeypadMinus);
		GameController.instance.isDebug = true;
		Engine.Step(1, KeyCode.KeypadMinus);
		// The render from Start plus the one from the key in debug make 2; the key pressed without
		// debug adds none.
		Assert.Equal(2, game.fixedProbe.renderCount);
	}

	[Fact]
	public void ForcedRefreshes() {
		ReflectionProbeUpdate following = game.followingProbe.GetComponent<ReflectionProbeUpdate>();
		following.ForceRefreshNow();
		Engine.Step(1);
		following.ForceRefreshNow();
		Engine.Step(49);
		// Two renders are expected from the two ForceRefreshNow calls by 50 seconds.
		Assert.Equal(2, game.followingProbe.renderCount);
		following.ForceRefresh();
		Engine.Step(0.01f);
		following.SetNextUpdateTime(Time.time + 10);
		Engine.Step(9);
		// After ForceRefresh and a 0.01-second frame, one more render; setting the next update 10
		// seconds ahead brings no render within 9 seconds, and one arrives 2 seconds later.
		Assert.Equal(3, game.followingProbe.renderCount);
		Engine.Step(2);
		Assert.Equal(4, game.followingProbe.renderCount);
	}
}
