// The start: does the host's part. It builds the objects that the game's scene would hold, loads
// them, then reads commands, one a line, and passes them on as taps, swipes and the back key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Scene scene = new Scene ();
scene.Load ();
string line;
// Stops at end of input, on the quit command, or once Run reports that Host.quit was set, as
// Application.Quit does.
while ((line = Console.ReadLine ()) != null && scene.Run (line)) {
}

public class Scene {
	public GameObject main, ads, platform, startScreen, chooseMenu, gameScreen, gameMenu, tutorMenu, shareMenu, popup;
	readonly Dictionary<string, (GameObject button, Action press)> buttons = new Dictionary<string, (GameObject, Action)> ();
	static readonly Vector3 centre = new Vector3 (540, 960, 0);

	public Scene () {
		main = new GameObject ("Main");
		ScreenController screen = main.AddComponent<ScreenController> ();
		MainController game = main.AddComponent<MainController> ();
		main.AddComponent<Share> ();
		main.AddComponent<SoundManager> ();
		main.AddComponent<SwipeManager> ();

		ads = new GameObject ("ads");
		ads.AddComponent<AdmobController> ();
		ShowUnityAd video = ads.AddComponent<ShowUnityAd> ();
		video.unityAdId = "1234567";
		video.isDebug = true;
		ads.AddComponent<AndroidExtras> ();

		// Host's physics stops falling bodies on this BoxCollider's top face. At this position and
		// scale, that face is at y 0.05 and spans x from -0.2 to 0.2 and z from 1.75 to 2.25.
		platform = new GameObject ("platform") { tag = "Wood" };
		platform.AddComponent<BoxCollider> ();
		platform.transform.position = new Vector3 (0, 0, 2);
		platform.transform.localScale = new Vector3 (0.4f, 0.1f, 0.5f);

		screen.startScreen = startScreen = Child (null, "startScreen");
		Button (startScreen, "play", screen.StartGame);
		Button (startScreen, "more", screen.More);
		screen.chooseMenu = chooseMenu = Child (null, "chooseMenu");
		// n copies i so that each lambda keeps its own bottle number; capturing i itself would
		// hand 7 to every button once the loop ends.
		for (int i = 1; i <= 6; i++) {
			int n = i;
			Button (chooseMenu, "bottle" + n, () => game.setBottle (n));
		}
		foreach (int n in new[] { 3, 4, 6 }) {
			Child (chooseMenu, "choose" + n + "_lock");
		}
		screen.gameScreen = gameScreen = Child (null, "gameScreen");
		screen.gameMenu = gameMenu = Child (null, "gameMenu");
		Child (Child (gameMenu, "count"), "count_text").AddComponent<Text> ();
		Child (Child (gameMenu, "count_share", false), "count_share_text").AddComponent<Text> ();
		Button (gameMenu, "back", screen.Back);
		screen.tutorMenu = tutorMenu = Child (null, "tutorMenu", false);
		Child (tutorMenu, "tutor_text").AddComponent<Text> ();
		screen.shareMenu = shareMenu = Child (null, "shareMenu", false);
		Button (shareMenu, "repeat", game.Repeat);
		Button (shareMenu, "share", game.Share);
		screen.popup = popup = Child (null, "popup", false);
		Child (popup, "text").AddComponent<Text> ();
		Child (Button (popup, "ok", screen.ShowVideo), "oktext").AddComponent<Text> ();
		Button (popup, "close", screen.ClosePopup);

		game.ads = ads;
		game.platform = platform;
		// These bottles are kept out of Host.Load, so they never wake or fall themselves; only
		// copies made by Object.Instantiate enter the scene.
		for (int i = 1; i <= 6; i++) {
			GameObject bottle = new GameObject ("bottle" + i);
			bottle.AddComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation;
			bottle.AddComponent<Bottle> ();
			game.bottles.Add (bottle);
		}
	}

	static GameObject Child (GameObject parent, string name, bool active = true) {
		GameObject child = new GameObject (name);
		child.transform.SetParent (parent?.transform);
		child.SetActive (active);
		return child;
	}

	GameObject Button (GameObject parent, string name, Action press) {
		GameObject button = Child (parent, name);
		buttons[name] = (button, press);
		return button;
	}

	// Loads the scene and runs its first frames, until the start screen shows.
	public void Load () {
		Host.Load (main, ads, platform, startScreen, chooseMenu, gameScreen, gameMenu, tutorMenu, shareMenu, popup);
		// At 0.02 s a frame, the wait loop runs one frame and Run's own frame a second, and the
		// first of these calls Start on every active script.
		Run ("wait 0.04");
	}

	// Runs one command and at least one frame, prints what the screen shows; false once it ends.
	public bool Run (string command) {
		string[] words = command.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault ()) {
		case "quit":
			return false;
		case "tap" when words.Length == 2:
			// A name that is missing, or whose button is not active in the hierarchy, only prints
			// a note, and the frame below still runs.
			if (!buttons.TryGetValue (words[1], out var tapped) || !tapped.button.activeInHierarchy) {
				Console.WriteLine ("no button " + words[1] + " shown");
				break;
			}
			// Down and up at the same point in one frame: SwipeManager sees zero movement and
			// reports no swipe. The action is called directly rather than found by hit testing.
			Input.mousePosition = centre;
			Input.mouseDown = Input.mouseUp = true;
			tapped.press ();
			break;
		case "swipe" when words.Length == 3:
			// A swipe takes two frames. This one records the press, and the release comes in the
			// frame after the switch, offset by DX, DY: swipe 0 400 releases at (540, 1360).
			Input.mousePosition = centre;
			Input.mouseDown = true;
			Host.Frame ();
			Input.mousePosition = centre + new Vector3 (Number (words[1]), Number (words[2]), 0);
			Input.mouseUp = true;
			break;
		case "key" when words.Length == 2 && words[1] == "escape":
			Input.escape = true;
			break;
		case "wait" when words.Length == 2:
			// Runs round(SECONDS / 0.02) frames, counting the one after the switch: wait 0.5 gives
			// 24 here plus 1, so 25.
			for (int i = 1; i < Math.Round (Number (words[1]) / Time.deltaTime); i++) {
				Host.Frame ();
			}
			break;
		default:
			Console.WriteLine ("commands: tap NAME, swipe DX DY, key escape, wait SECONDS, quit");
			break;
		}
		// Always runs, so the input flags set above are seen by this frame's Update and cleared at
		// its end.
		Host.Frame ();
		Console.WriteLine (Describe ());
		return !Host.quit;
	}

	/// <summary>
	/// Invariant culture keeps 0.5 parsing the same in any locale; text that is not a number throws
	/// FormatException, which nothing here catches.
	/// </summary>
	static float Number (string word) {
		return float.Parse (word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Locks are read by their own active flag, so they report even while chooseMenu is hidden. The
	/// counter is whichever of count and count_share is active, and the bottle is gameScreen's last
	/// child or none. At launch the line reads screen: startScreen chooseMenu gameMenu | locks: 3 4
	/// 6 | count: 0 | back: on.
	/// </summary>
	string Describe () {
		IEnumerable<string> shown = new[] { startScreen, chooseMenu, gameMenu, tutorMenu, shareMenu, popup }.Where (g => g.activeInHierarchy).Select (g => g.name);
		IEnumerable<int> locks = new[] { 3, 4, 6 }.Where (n => SFun.getChildGameObject (chooseMenu, "choose" + n + "_lock").activeSelf);
		GameObject counter = SFun.getChildGameObject (gameMenu, "count");
		counter = counter.activeSelf ? counter : SFun.getChildGameObject (gameMenu, "count_share");
		Transform bottle = gameScreen.transform.Cast<Transform> ().LastOrDefault ();
		return string.Format (CultureInfo.InvariantCulture, "screen: {0} | locks: {1} | {2}: {3} | back: {4} | platform: {5} width {6:F2} | bottle: {7}",
			string.Join (" ", shown), string.Join (" ", locks), counter.name, counter.transform.Cast<Transform> ().First ().GetComponent<Text> ().text,
			SFun.getChildGameObject (gameMenu, "back").activeInHierarchy ? "on" : "off", platform.transform.position, platform.transform.localScale.x,
			bottle == null ? "none" : bottle.position.ToString ());
	}
}
