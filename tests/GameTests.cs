/*
 * xUnit tests that run the example's Scene through its text commands and check the printed state
 * lines as well as engine fields. xUnit makes a new instance per test, so each test gets a fresh
 * scene, an English UI culture, its own temporary prefs folder and captured console output before
 * Load runs. Land and Miss place the platform so that the next upward swipe does or does not reach
 * it.
 */
using System;
using System.Buffers.Binary;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// Drives the example's scene as the example does; the engine is static, so one test at a time.
public class GameTests {
	readonly StringWriter output = new StringWriter ();
	/// <summary>
	/// This is built before the constructor body runs. Nothing reads the culture or prefs until
	/// Load wakes the scripts, since components added outside the scene get no Awake.
	/// </summary>
	Scene scene = new Scene ();

	public GameTests () {
		CultureInfo.CurrentUICulture = new CultureInfo ("en-US");
		// A fresh temp folder per test, so PlayerPrefs written by one test never reach another.
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		Console.SetOut (output);
		Host.fixedSteps = 1;
		scene.Load ();
	}

	string Run (params string[] commands) {
		// Cleared first, so the result holds only what these commands print.
		output.GetStringBuilder ().Clear ();
		foreach (string command in commands) {
			scene.Run (command);
		}
		return output.ToString ();
	}

	string Text (GameObject parent, string name) {
		return SFun.getChildGameObject (parent, name).GetComponent<Text> ().text;
	}

	Transform Newest () {
		return scene.gameScreen.transform.Cast<Transform> ().Last ();
	}

	string Land () {
		// Puts the platform back under the bottle's path at x 0, z 2, keeping whatever height the
		// score gave it. It then waits 0.5 s (25 frames) before swiping up and 1 s for the fall.
		scene.platform.transform.position = new Vector3 (0, scene.platform.transform.position.y, 2);
		return Run ("wait 0.5", "swipe 0 400", "wait 1");
	}

	string Miss () {
		// x 5 is far outside a top whose half width is at most 0.2, and the height goes back to 0.
		scene.platform.transform.position = new Vector3 (5, 0, 2);
		return Run ("wait 0.5", "swipe 0 400", "wait 1.5");
	}

	[Fact]
	public void LaunchShowsStartScreenWithPopupTextsAndNoAd () {
		string shown = output.ToString ();
		// Load already ran two frames, so the constructor's output holds the first state line.
		Assert.Contains ("screen: startScreen chooseMenu gameMenu |", shown);
		Assert.Equal ("Yes", Text (scene.popup, "oktext"));
		Assert.Equal ("Open new element for viewing ads?", Text (scene.popup, "text"));
		Assert.DoesNotContain ("interstitial", shown);
		Assert.Contains ("admob: initialised", shown);
		Assert.Contains ("unity ads: initialised 1234567", shown);
		Assert.Contains ("android extras: initialised", shown);
		Assert.Equal (Application.internetReachability != NetworkReachability.NotReachable, ShowUnityAd.isInternetConnected);
	}

	[Fact]
	public void PlayShowsChooseScreenWithoutLocksOfUnlockedBottles () {
		// Written to this test's prefs file before the tap; GetInt rereads the file on each call,
		// so bottle 4 shows unlocked.
		PlayerPrefs.SetInt ("choose4", 1);
		Assert.Contains ("screen: chooseMenu gameMenu | locks: 3 6 |", Run ("tap play"));
	}

	[Fact]
	public void InterstitialShowsOnEverySecondScreenChange () {
		bool[] ads = new[] { "tap play", "tap bottle1", "key escape", "tap play" }.Select (c => Run (c).Contains ("interstitial shown")).ToArray ();
		// Each command's output is checked on its own: the ad comes with the second and fourth.
		Assert.Equal (new[] { false, true, false, true }, ads);
	}

	[Fact]
	public void FreeBottleStartsGameWithTutorialAndTakesInputAfterHalfSecond () {
		string shown = Run ("tap play", "tap bottle2");
		Assert.Contains ("screen: gameMenu tutorMenu |", shown);
		Assert.Contains ("width 0.40 | bottle: (0.00, -0.20, 1.00)", shown);
		Assert.Equal ("Swipe up", Text (scene.tutorMenu, "tutor_text"));
		Assert.Equal (2, scene.platform.transform.position.z);
		// The swipe plus wait 0.1 make 2 + 5 frames after the tap, well inside the half second, so
		// no flip sounds.
		Assert.DoesNotContain ("sound: flip", Run ("swipe 0 400", "wait 0.1"));
		Assert.Contains ("sound: flip", Run ("wait 0.5", "swipe 0 400", "wait 0.02"));
	}

	[Fact]
	public void LockedBottleAsksForVideoAndCloseHidesPopup () {
		Run ("tap play");
		foreach (int bottle in new[] { 3, 4, 6 }) {
			Assert.Contains ("screen: chooseMenu gameMenu popup |", Run ("tap bottle" + bottle));
			Assert.Contains ("screen: chooseMenu gameMenu |", Run ("tap close"));
		}
	}

	[Fact]
	public void FinishedVideoUnlocksBottleForGood () {
		// Forced on so the video path does not depend on this machine's network.
		ShowUnityAd.isInternetConnected = true;
		Assert.Contains ("locks: 4 6 |", Run ("tap play", "tap bottle3", "tap ok"));
		// A new scene on the same prefs folder, so the unlock must have been saved to file.
		scene = new Scene ();
		scene.Load ();
		Assert.Contains ("screen: gameMenu tutorMenu | locks: 4 6 |", Run ("tap play", "tap bottle3"));
	}

	[Fact]
	public void VideoThatDoesNotFinishLeavesBottleLocked () {
		const string toast = "toast: Failed to load the video. Check internet connection";
		Run ("tap play", "tap bottle3");
		ShowUnityAd.isInternetConnected = true;
		// Each result is used for one Show only, after which the stub goes back to Finished.
		Advertisement.nextResult = ShowResult.Skipped;
		Assert.DoesNotContain ("toast", Run ("tap ok"));
		Advertisement.nextResult = ShowResult.Failed;
		Assert.Contains (toast, Run ("tap bottle3", "tap ok"));
		ShowUnityAd.isInternetConnected = false;
		Assert.Contains (toast, Run ("tap bottle3", "tap ok"));
		ShowUnityAd.isInternetConnected = true;
		// Re-initialising with an id that IsReady rejects leaves the ad not ready, so no video
		// plays.
		Advertisement.Initialize ("", false);
		string notReady = Run ("tap bottle3", "tap ok");
		Assert.Contains (toast, notReady);
		Assert.DoesNotContain ("plays", notReady);
		Assert.Contains ("locks: 3 4 6 |", notReady);
	}

	[Fact]
	public void SwipeUpFlipsBottleOnceAndEndsTutorialForGood () {
		Run ("tap play", "tap bottle1", "wait 0.5");
		Assert.Contains ("sound: flip", Run ("swipe 0 400", "wait 0.02"));
		Rigidbody body = Newest ().GetComponent<Rigidbody> ();
		Assert.Equal ((0f, 3.8f, 1.5f), (body.velocity.x, body.velocity.y, body.velocity.z));
		Assert.True (Newest ().rotation.w < 1);
		Assert.DoesNotContain ("sound: flip", Run ("swipe 0 400", "wait 0.02"));
		Assert.Contains ("screen: gameMenu |", Run ("key escape", "tap play", "tap bottle1"));
	}

	[Fact]
	public void LandingScoresAndBringsNextBottle () {
		Run ("tap play", "tap bottle1");
		string shown = Land ();
		Assert.Contains ("sound: bott_glass", shown);
		Assert.Contains ("sound: suc_1", shown);
		Assert.Contains ("count: 1 |", shown);
		// The last state line shows the next bottle already at its start point.
		Assert.EndsWith ("bottle: (0.00, -0.20, 1.00)" + Environment.NewLine, shown);
		// Three physics steps a frame must still land and score.
		Host.fixedSteps = 3;
		Assert.Contains ("count: 2 |", Land ());
	}

	[Fact]
	public void MissShowsShareLayoutAndIgnoresSwipes () {
		Run ("tap play", "tap bottle1");
		Assert.Contains ("screen: gameMenu shareMenu | locks: 3 4 6 | count_share: 0 | back: on", Miss ());
		Assert.DoesNotContain ("sound: flip", Run ("swipe 0 400", "wait 0.1"));
		// With 3 steps a frame the fall passes -1.2 in a frame's first step, so two more follow it.
		Host.fixedSteps = 3;
		Run ("tap repeat");
		Miss ();
		Assert.Single (scene.gameScreen.transform);
	}

	[Fact]
	public void RepeatStartsOverAfterMiss () {
		Run ("tap play", "tap bottle1");
		Land ();
		// The share layout's counter shows the score reached before the miss.
		Assert.Contains ("count_share: 1 |", Miss ());
		Assert.Contains ("screen: gameMenu | locks: 3 4 6 | count: 0 |", Run ("tap repeat"));
		Assert.Contains ("sound: flip", Run ("wait 0.5", "swipe 0 400", "wait 0.02"));
	}

	[Fact]
	public void ShareHandsScoreAndScreenshotToShareSheet () {
		Run ("tap play", "tap bottle1");
		Land ();
		Miss ();
		string shown = Run ("tap share");
		string png = Directory.GetFiles (Application.persistentDataPath, "img_*.png").Single ();
		byte[] data = File.ReadAllBytes (png);
		// A PNG starts with an 8 byte signature and the IHDR chunk, whose width and height are
		// big-endian ints at bytes 16 and 20. Here they are the full 1080 screen width and a
		// height of 1728.
		Assert.Equal ((1080, 1728), (BinaryPrimitives.ReadInt32BigEndian (data.AsSpan (16)), BinaryPrimitives.ReadInt32BigEndian (data.AsSpan (20))));
		Assert.Contains ("ACTION_SEND).setType(image/png).putExtra(android.content.Intent.EXTRA_TEXT, My score: 1 in app", shown);
		Assert.Contains ("EXTRA_STREAM, android.net.Uri.parse(file://" + png + ")", shown);
	}

	[Fact]
	public void BackReturnsToStartAndEscapeThereQuits () {
		const string start = "screen: startScreen chooseMenu gameMenu | locks: 3 4 6 | count: 0 | back: on";
		Run ("tap play", "tap bottle1");
		Assert.Contains (start, Run ("tap back"));
		Assert.Contains (start, Run ("tap play", "tap bottle1", "key escape"));
		Assert.EndsWith ("bottle: none" + Environment.NewLine, output.ToString ());
		// Escape on the start screen quits: Application.Quit sets Host.quit and Run returns false.
		Assert.False (scene.Run ("key escape"));
		Assert.Contains ("quit", output.ToString ());
	}

	[Fact]
	public void MoreOpensStore () {
		Assert.Contains ("open url: market://search?q=pub:SelteMex", Run ("tap more"));
	}

	[Fact]
	public void RussianSystemLanguageGetsRussianStringsAndUnknownCodeComesBack () {
		// Set before the new scene loads, so the system language is read as Russian.
		CultureInfo.CurrentUICulture = new CultureInfo ("ru-RU");
		scene = new Scene ();
		scene.Load ();
		Assert.Equal ("Да", Text (scene.popup, "oktext"));
		Assert.Equal ("no_such_code", LanguageController.GetString ("no_such_code"));
	}

	[Fact]
	public void AndroidExtrasShowsDialogsAndHearsButtonsOnlyWhileEnabled () {
		AndroidExtras extras = scene.ads.GetComponent<AndroidExtras> ();
		extras.showToast ("hi");
		extras.showAlertDialog ("Sure?", "Yes");
		extras.showAlertDialog ("Sure?", "Yes", "No");
		UnityAndroidExtras.PressOk ();
		UnityAndroidExtras.PressCancel ();
		// Carriage returns are dropped so the match works with either line ending.
		Assert.Contains ("toast: hi\nalert: Sure? [Yes]\nalert: Sure? [Yes] [No]\nlog: positive clicked\nlog: negative clicked", output.ToString ().Replace ("\r", ""));
		// Deactivating ads sends OnDisable to its scripts; after that a press logs nothing.
		scene.ads.SetActive (false);
		output.GetStringBuilder ().Clear ();
		UnityAndroidExtras.PressOk ();
		Assert.Equal ("", output.ToString ());
	}

	[Fact]
	public void PlatformRisesAndNarrowsWithScore () {
		// The tier is the first index whose above value the score exceeds. Score 16 uses tier 0
		// (height 0.1 to 0.3, width 0.06 to 0.12), and score 4 uses tier 4 (height 0 to 0.1, width
		// 0.3 to 0.4). Score 1 only exceeds -1, so it uses tier 5: height 0, width 0.4.
		int[] above = { 15, 10, 8, 5, 3, -1 }, lowest = { 1, 1, 1, 0, 0, 0 }, highest = { 3, 3, 3, 3, 1, 0 };
		float[] narrowest = { 0.06f, 0.1f, 0.2f, 0.2f, 0.3f, 0.4f }, widest = { 0.12f, 0.2f, 0.3f, 0.35f, 0.4f, 0.4f };
		Run ("tap play", "tap bottle1");
		for (int score = 1; score <= 16; score++) {
			Assert.Contains ("count: " + score + " |", Land ());
			int tier = Array.FindIndex (above, a => score > a);
			// Height is compared in tenths after rounding, so 0.1 and 0.12 both count as 1.
			Assert.InRange ((int)Math.Round (scene.platform.transform.position.y * 10), lowest[tier], highest[tier]);
			Assert.InRange (scene.platform.transform.localScale.x, narrowest[tier], widest[tier]);
		}
	}

	[Fact]
	public void RaisedPlatformSetsFlipAndSpinByItsHeightTier () {
		Run ("tap play", "tap bottle1", "wait 0.5");
		scene.platform.transform.position = new Vector3 (0, 0.2f, 2);
		Run ("swipe 0 400", "wait 0.02");
		// At height 0.2 the flip's upward speed is 4.2, against the 3.8 seen at height 0.
		Assert.Equal (4.2f, Newest ().GetComponent<Rigidbody> ().velocity.y, 4);
		// The turn angle, 2·acos(w) in degrees, must equal 360 × 0.02 × 0.7 = 5.04 after the one
		// frame since the swipe.
		Assert.Equal (360 * 0.02 * 0.7, 2 * Math.Acos (Newest ().rotation.w) * 180 / Math.PI, 2);
	}

	[Fact]
	public void SwipeDirectionFollowsLongerAxisAndOnlyUpFlips () {
		Run ("tap play", "tap bottle1", "wait 0.5");
		// (400, 300) normalises to (0.8, 0.6), so x is longer and the swipe is Right; 0 0 ends
		// where it began and stays None.
		foreach ((string move, Swipe direction) in new[] { ("400 300", Swipe.Right), ("-400 300", Swipe.Left), ("0 -400", Swipe.Down), ("0 0", Swipe.None) }) {
			Run ("swipe " + move);
			Assert.Equal (direction, SwipeManager.swipeDirection);
		}
		Run ("wait 0.02");
		// None of those swipes launched the bottle.
		Assert.True (Newest ().GetComponent<Rigidbody> ().isKinematic);
		Run ("swipe 300 400", "wait 0.02");
		// (300, 400) normalises to (0.6, 0.8), an Up swipe; the expected upward speed is 0.8 × 3.8
		// + 0.6 × 1.75 = 4.09.
		Assert.Equal (0.8f * 3.8f + 0.6f * 1.75f, Newest ().GetComponent<Rigidbody> ().velocity.y, 4);
	}

	[Fact]
	public void ImpactSoundDependsOnBottle () {
		foreach ((string bottle, string sound) in new[] { ("bottle2", "bott_plastic"), ("bottle5", "bott_metal") }) {
			Run ("tap play", "tap " + bottle);
			Assert.Contains ("sound: " + sound, Land ());
			// Back to the start screen so the next round can tap play again.
			Run ("key escape");
		}
	}
}
