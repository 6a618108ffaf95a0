/*
 * The start, doing the engine's part: Load builds a scene of the game's own objects as a Unity scene
 * would hold them; Main then runs one frame a line of standard input, one second of game time each,
 * pressing the KeyCode names on the line, and prints the state after each frame.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the pieces of a loaded scene that Main prints and the tests inspect: the inventory and the
/// two reflection probes.
/// </summary>
public class Game {
	public PlayerInventory inventory;
	public ReflectionProbe fixedProbe;
	public ReflectionProbe followingProbe;

	/// <summary>
	/// LoadScene first destroys every existing object and clears pending Invokes. Instance getters
	/// cached from an earlier scene then compare equal to null and find the new controllers created
	/// here.
	/// </summary>
	public static Game Load(string sceneName) {
		SceneManager.LoadScene(sceneName);
		Game game = new Game();
		new GameObject("GameController").AddComponent<GameController>();
		new GameObject("SaveController").AddComponent<SaveController>();
		new GameObject("LoadingController").AddComponent<LoadingController>();
		new GameObject("WeatherController").AddComponent<WeatherController>();
		new GameObject("NightVision").AddComponent<NightVisionPostprocessingController>();
		GameGuiController gui = new GameObject("GameGui").AddComponent<GameGuiController>();
		gui.summaryWindow = new GameObject("SummaryWindow");
		// The summary window starts inactive, so Main prints "closed" until something activates
		// it.
		gui.summaryWindow.SetActive(false);

		GameObject player = new GameObject("Player");
		player.AddComponent<vp_FPPlayerEventHandler>();
		PlayerController playerController = new GameObject("PlayerController").AddComponent<PlayerController>();
		playerController.fpsObject = player;
		// Both fields point at the same object, which carries the player event handler.
		playerController.ufpsController = player;

		game.inventory = new GameObject("PlayerInventory").AddComponent<PlayerInventory>();
		// Four fresh, unlearned skills that the appraisal test marks learned.
		game.inventory.apprisalSkill1 = new SkillAsset();
		game.inventory.apprisalSkill2 = new SkillAsset();
		game.inventory.apprisalSkill3 = new SkillAsset();
		game.inventory.apprisalSkill4 = new SkillAsset();

		game.fixedProbe = AddProbe("FixedProbe", false);
		game.followingProbe = AddProbe("FollowingProbe", true);
		return game;
	}

	/// <summary>
	/// Each probe is set to realtime and gets a ReflectionProbeUpdate on the same object with the
	/// given followPlayer flag.
	/// </summary>
	private static ReflectionProbe AddProbe(string name, bool followPlayer) {
		GameObject probeObject = new GameObject(name);
		ReflectionProbe probe = probeObject.AddComponent<ReflectionProbe>();
		probe.mode = ReflectionProbeMode.Realtime;
		probeObject.AddComponent<ReflectionProbeUpdate>().followPlayer = followPlayer;
		return probe;
	}

	private static void Main(string[] args) {
		Game game = Load(args.Length > 0 ? args[0] : "house");
		GameController.instance.isDebug = args.Contains("debug");
		// The second argument is parsed with the invariant culture, so "house 21.5" sets hour 21.5
		// in any locale; the default hour is 12.
		WeatherController.hours = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 12f;
		string line;
		// The loop ends when standard input ends, because ReadLine then returns null; frames are
		// counted from 1.
		for (int frame = 1; (line = Console.ReadLine()) != null; frame++) {
			// Empty entries are dropped, so repeated spaces are fine and an empty line presses no
			// keys. Enum.Parse matches names case-sensitively and throws on an unknown name, such
			// as "f9".
			Engine.Step(1f, line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<KeyCode>).ToArray());
			// Printed after the step, so each line shows that frame's result; the save path stays
			// empty until a save has happened.
			Console.WriteLine("frame " + frame + " cash " + PlayerInventory.cash + " level " + PlayerInventory.level +
				" skillPoints " + PlayerInventory.skillPoints + " policeStars " + PlayerController.instance.isPoliceStars +
				" fixedProbe " + game.fixedProbe.renderCount + (game.fixedProbe.enabled ? " on" : " off") +
				" followingProbe " + game.followingProbe.renderCount + (game.followingProbe.enabled ? " on" : " off") +
				" summary " + (GameGuiController.instance.summaryWindow.activeSelf ? "open" : "closed") + " save " + SaveController.saveFilePath);
		}
	}
}
