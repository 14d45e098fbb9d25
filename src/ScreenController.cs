/*
 * Switches the game's panels by screen state and appends each shown state to a static list, which
 * the start screen clears. MainController and the ad script reach it through a static instance. It
 * resets the game through MainController on the same object before going to the choose or start
 * screen. Ads appear on every second showAd call, and the first start-screen display makes no call
 * at all.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenController : MonoBehaviour {

	public GameObject startScreen;
	public GameObject chooseMenu;
	public GameObject gameScreen;
	public GameObject gameMenu;
	public GameObject tutorMenu;
	public GameObject shareMenu;
	public GameObject popup;


	public static List<Enums.ScreenState> screens = new List<Enums.ScreenState>();

	private bool firstStart = true;

	private int countGames = 0;

	public static ScreenController instance;


	void Awake()
	{
		instance = this;
	}

	void Start () {
		// Setup and the first screen are deferred one frame through waitStart.
		StartCoroutine (waitStart ());
	}

	IEnumerator waitStart()
	{
		yield return null;
		setSizes();
		setText();

		showScreen(Enums.ScreenState.StartScreen);
	}

	void setSizes(){
	}

	void setText(){
		SFun.getChildGameObject (popup, "oktext").GetComponent<Text> ().text = LanguageController.GetString ("yes");
		SFun.getChildGameObject (popup, "text").GetComponent<Text> ().text = LanguageController.GetString ("video");
	}


	public void showScreen(Enums.ScreenState currentScreen) {
		switch (currentScreen)
		{
			case Enums.ScreenState.StartScreen:
				screens.Clear();
				startScreen.SetActive(true);
				chooseMenu.SetActive(true);
				tutorMenu.SetActive (false);
				// firstStart is cleared at the end of every showScreen, so only the launch display
				// skips showAd.
				if (!firstStart)
				{
					showAd();
				}
			break;
			case Enums.ScreenState.ChooseScreen:
				startScreen.SetActive(false);
				UpdateLock ();
				showAd();
			break;
			case Enums.ScreenState.GameScreen:
				chooseMenu.SetActive(false);
				// The tutorial reappears each game until MainController saves "tutor1" on the
				// first upward swipe.
				if (PlayerPrefs.GetInt ("tutor1") == 0) {
					tutorMenu.SetActive (true);
					SFun.getChildGameObject (tutorMenu, "tutor_text").GetComponent<Text> ().text = LanguageController.GetString ("tutor1");
					SFun.getChildGameObject (tutorMenu, "tutor_text").SetActive (true);
				}
				showAd();
			break;
		}
		screens.Add (currentScreen);

		firstStart = false;
	}

	private void showAd(){
		// countGames counts calls, not games: call 1 sees 0 and shows nothing, call 2 sees 1 and
		// shows an ad, and so on.
		if(countGames%2!=0){
			MainController.GetInstance ().adMob.Show (0f);
		}
		countGames++;
	}

	public void More(){
		Application.OpenURL ("market://search?q=pub:SelteMex");
	}

	public void StartGame(){
		GetComponent<MainController>().Reset();
		showScreen(Enums.ScreenState.ChooseScreen);
	}

	public void Back(){
		GetComponent<MainController>().Reset();
		showScreen(Enums.ScreenState.StartScreen);
	}


	public void ShowPopup(){
		popup.SetActive (true);
	}

	public void ClosePopup(){
		popup.SetActive (false);
	}

	public void ShowVideo(){
		ClosePopup ();
		// Plays the reward video only if the selected bottle is still locked.
		if (PlayerPrefs.GetInt ("choose"+MainController.GetInstance().choose) == 0) {
			MainController.GetInstance ().ads.GetComponent<ShowUnityAd> ().WatchVideo ();
		}
	}


	/// <summary>
	/// Only hides lock icons; nothing here shows them again.
	/// </summary>
	public void UpdateLock(){
		if (PlayerPrefs.GetInt ("choose3") == 1) {
			SFun.getChildGameObject (chooseMenu, "choose3_lock").SetActive (false);
		}
		if (PlayerPrefs.GetInt ("choose4") == 1) {
			SFun.getChildGameObject (chooseMenu, "choose4_lock").SetActive (false);
		}
		if (PlayerPrefs.GetInt ("choose6") == 1) {
			SFun.getChildGameObject (chooseMenu, "choose6_lock").SetActive (false);
		}

	}


}
