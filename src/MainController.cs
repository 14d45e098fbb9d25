/*
 * Runs a bottle-flip round. A chosen bottle prefab is spawned frozen, and an upward swipe launches
 * it with force and spin taken from per-bottle tables indexed by the platform's height. Each
 * CheckWin spawns the next bottle and moves and narrows the landing platform as the score grows.
 * Other scripts reach it through a static instance, and it relies on a ScreenController on the
 * same object for its panels. The endGame flag gates input: Reset and CheckLoose raise it, and
 * startGame lowers it half a second after a round begins.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainController : MonoBehaviour {

	/// <summary>
	/// Prefabs are indexed by choose-1, so the list needs an entry for every selectable choice.
	/// </summary>
	public List<GameObject> bottles = new List<GameObject>();

	public GameObject ads;
	public GameObject platform;

	[HideInInspector]
	public int choose = 1;

	[HideInInspector]
	public AdmobController adMob;

	private Text countText;
	private Text countTextShare;

	/// <summary>
	/// Score for the round; it also picks the difficulty tier in AddBottle.
	/// </summary>
	private int countBottleWin;

	private static MainController instance;

	private float checkLooseTime = 0;

	private int cansCount;

	private List<Bottle> allBottles = new List<Bottle>();
	private List<BottlePref> allPrefs = new List<BottlePref>();

	/// <summary>
	/// True while swipes must be ignored; it starts true so no input is taken before a round
	/// begins.
	/// </summary>
	private bool endGame = true;


	/// <summary>
	/// Last screenshot, replaced by each CreateTexture and sent by Share.
	/// </summary>
	private Texture2D tex;

	void Awake()
	{
		// Set in Awake so GetInstance already works when other scripts run Start.
		instance = this;
		adMob = ads.GetComponent<AdmobController> ();
		// The ad controller is prepared here, before ScreenController's showAd can call Show on
		// it.
		adMob.Init (true);
	}

	public static MainController GetInstance(){
		return instance;
	}

	// Use this for initialization
	void Start () {

		// Both labels must be fetched before Reset, which writes to them.
		countText = SFun.getChildGameObject (GetComponent<ScreenController>().gameMenu, "count_text").GetComponent<Text>();
		countTextShare = SFun.getChildGameObject (GetComponent<ScreenController>().gameMenu, "count_share_text").GetComponent<Text>();

		Reset ();

		//1
		BottlePref pref = new BottlePref();
		// Each block pairs four rotation speeds with four flip multipliers; entry k is used when
		// the platform sits at height k/10, so a height of 0.2 picks the third value. The six
		// blocks are added in order, so allPrefs[choose-1] matches bottles[choose-1].
		List<float> rotate = new List<float>();
		rotate.Add(1.5f);
		rotate.Add(1.1f);
		rotate.Add(0.7f);
		rotate.Add(0.4f);
		List<float> flip = new List<float>();
		flip.Add(3.8f);
		flip.Add(4.1f);
		flip.Add(4.2f);
		flip.Add(4.3f);
		pref.SetPref(rotate,flip);

		allPrefs.Add (pref);

		//2
		pref = new BottlePref();
		rotate = new List<float>();
		rotate.Add(1.45f);
		rotate.Add(1.15f);
		rotate.Add(0.7f);
		rotate.Add(0.4f);
		flip = new List<float>();
		flip.Add(4.1f);
		flip.Add(4.25f);
		flip.Add(4.35f);
		flip.Add(4.45f);
		pref.SetPref(rotate,flip);

		allPrefs.Add (pref);

		//3
		pref = new BottlePref();
		rotate = new List<float>();
		rotate.Add(1.5f);
		rotate.Add(1.1f);
		rotate.Add(0.7f);
		rotate.Add(0.4f);
		flip = new List<float>();
		flip.Add(3.9f);
		flip.Add(4f);
		flip.Add(4.15f);
		flip.Add(4.3f);
		pref.SetPref(rotate,flip);

		allPrefs.Add (pref);

		//4
		pref = new BottlePref();
		rotate = new List<float>();
		rotate.Add(1.5f);
		rotate.Add(1.1f);
		rotate.Add(0.7f);
		rotate.Add(0.4f);
		flip = new List<float>();
		flip.Add(4f);
		flip.Add(4.15f);
		flip.Add(4.25f);
		flip.Add(4.35f);
		pref.SetPref(rotate,flip);

		allPrefs.Add (pref);

		//5
		pref = new BottlePref();
		rotate = new List<float>();
		rotate.Add(1.5f);
		rotate.Add(1.1f);
		rotate.Add(0.7f);
		rotate.Add(0.4f);
		flip = new List<float>();
		flip.Add(3.9f);
		flip.Add(4f);
		flip.Add(4.15f);
		flip.Add(4.3f);
		pref.SetPref(rotate,flip);

		allPrefs.Add (pref);

		//6
		pref = new BottlePref();
		rotate = new List<float>();
		rotate.Add(1.5f);
		rotate.Add(1.1f);
		rotate.Add(0.7f);
		rotate.Add(0.4f);
		flip = new List<float>();
		flip.Add(3.9f);
		flip.Add(4f);
		flip.Add(4.15f);
		flip.Add(4.3f);
		pref.SetPref(rotate,flip);

		allPrefs.Add (pref);

	}

	public void setBottle(int ch){
		// choose is stored before the lock check so that, if the popup opens, ShowVideo knows
		// which bottle the reward should unlock.
		choose = ch;

		// Bottles 3, 4 and 6 stay locked until PlayerPrefs key "choose"+ch is 1. For example, ch 4
		// with no saved key reads 0 and only opens the popup.
		if (ch == 3 && PlayerPrefs.GetInt ("choose" + ch) == 0) {
			ScreenController.instance.ShowPopup();
			return;
		} else if (ch == 4 && PlayerPrefs.GetInt ("choose" + ch) == 0) {
			ScreenController.instance.ShowPopup();
			return;
		} else if (ch == 6 && PlayerPrefs.GetInt ("choose" + ch) == 0) {
			ScreenController.instance.ShowPopup();
			return;
		} else {
			// Spawns the first bottle and platform, then lifts endGame after the startGame delay.
			GetComponent<ScreenController>().showScreen(Enums.ScreenState.GameScreen);
			AddBottle ();
			StartCoroutine(startGame());
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Escape returns to the start screen from any other panel and quits from the start screen.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!GetComponent<ScreenController>().startScreen.activeSelf)
			{
				GetComponent<ScreenController>().Back();
			}
			else {
				Application.Quit();
			}
		}

		checkSwipe ();
		checkBottle ();
	}

	/// <summary>
	/// Launches the newest bottle on an upward swipe; the other directions do nothing.
	/// </summary>
	void checkSwipe(){
		if (endGame) {
			return;
		}
		if (SwipeManager.swipeDirection == Swipe.Up) {
			// The first upward swipe ever marks the tutorial as seen and hides it.
			if (PlayerPrefs.GetInt ("tutor1") == 0) {
				PlayerPrefs.SetInt ("tutor1", 1);
				GetComponent<ScreenController> ().tutorMenu.SetActive (false);
			}

			// A bottle can be launched only once: after isKinematic is cleared, swipes are ignored
			// until AddBottle spawns a new frozen bottle.
			if (!allBottles [allBottles.Count - 1].bottle.GetComponent<Rigidbody> ().isKinematic) {
				return;
			}
			SoundManager.instance.Play ("flip", false, true);
			allBottles[allBottles.Count-1].bottle.GetComponent<Rigidbody>().isKinematic = false;
			// Platform height in tenths becomes the table index: the heights 0, 0.1, 0.2 and 0.3
			// set by AddBottle give indices 0 to 3, matching the four entries of each list.
			int ind =(int)((platform.transform.position.y)*10);
			// Speed is kept per bottle so checkBottle can keep spinning it.
			allBottles[allBottles.Count-1].speed = allPrefs[choose-1].rotationSpeed[ind];
			// Sideways swipes add to the vertical push. A swipe x of 0.6 adds 0.6*1.75 = 1.05,
			// while an x of 0.4 adds just 0.4.
			float vectorMoveAdd = Mathf.Abs (SwipeManager.currentSwipe.x);
			if (vectorMoveAdd >= 0.5) {
				vectorMoveAdd *= 1.75f;
			}
			Debug.Log (SwipeManager.currentSwipe.x);
			// VelocityChange alters velocity directly, ignoring mass. The y component is swipe y
			// times the flip multiplier plus the sideways bonus, and z is a fixed 1.5 from the
			// bottle's z of 1 toward the platform's z of 2.
			allBottles[allBottles.Count-1].bottle.GetComponent<Rigidbody>().AddForce (new Vector3(SwipeManager.currentSwipe.x, SwipeManager.currentSwipe.y*allPrefs[choose-1].flipSpeed[ind]+ vectorMoveAdd, 1.5f), ForceMode.VelocityChange);
		} else if (SwipeManager.swipeDirection == Swipe.Down) {
		} else if (SwipeManager.swipeDirection == Swipe.Left) {
		} else if (SwipeManager.swipeDirection == Swipe.Right) {
		}
	}

	/// <summary>
	/// Spins each airborne bottle by speed full turns per second about the x axis; speed 1.5 at 60
	/// frames per second turns 9 degrees a frame. Spin stops once a bottle is kinematic or its
	/// constraints are None, and destroyed bottles are skipped.
	/// </summary>
	void checkBottle(){
		for (int i = 0; i < allBottles.Count; i++) {
			if (allBottles [i].bottle != null) {
				if (!allBottles [i].bottle.GetComponent<Rigidbody> ().isKinematic) {
					if (allBottles [i].bottle.GetComponent<Rigidbody> ().constraints != RigidbodyConstraints.None) {
						allBottles[i].bottle.transform.RotateAround(allBottles[i].bottle.transform.position, Vector3.left, -360*Time.deltaTime*allBottles[i].speed);
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns a frozen bottle of the chosen type at (0, -0.2, 1) under the game screen, then
	/// repositions the platform.
	/// </summary>
	private void AddBottle(){

		Vector3 spawnVector = new Vector3 (0, -0.2f, 1);
		GameObject bottleObject = (GameObject)Instantiate(bottles[choose-1],spawnVector, Quaternion.identity);
		bottleObject.GetComponent<Rigidbody> ().isKinematic = true;
		// Names follow list position: bottle0, bottle1 and so on.
		bottleObject.name = "bottle"+allBottles.Count;
		bottleObject.transform.SetParent(GetComponent<ScreenController>().gameScreen.transform);
		Bottle obj = new Bottle ();
		obj.bottle = bottleObject;
		allBottles.Add (obj);


		// The platform starts at a random x within ±0.3, height 0 and width 0.4; higher scores
		// raise it and shrink its width in tiers.
		spawnVector = new Vector3 (UnityEngine.Random.Range(-0.3f,0.3f), 0, 2);
		Vector3 scale = new Vector3 (0.4f,0.1f,0.5f);
		// Integer Random.Range excludes its top value, so (1,4) gives heights 0.1 to 0.3 and (0,2)
		// gives 0 or 0.1; float ranges include both ends. A score of 12 falls in the >10 tier:
		// height 0.1 to 0.3, width 0.1 to 0.2.
		if(countBottleWin>15){
			spawnVector = new Vector3(spawnVector.x, (UnityEngine.Random.Range(1,4))/10f, spawnVector.z);
			scale = new Vector3 (UnityEngine.Random.Range(0.06f,0.12f),scale.y,scale.z);
		}
		else if(countBottleWin>10){
			spawnVector = new Vector3(spawnVector.x, (UnityEngine.Random.Range(1,4))/10f, spawnVector.z);
			scale = new Vector3 (UnityEngine.Random.Range(0.1f,0.2f),scale.y,scale.z);
		}
		else if(countBottleWin>8){
			spawnVector = new Vector3(spawnVector.x, (UnityEngine.Random.Range(1,4))/10f, spawnVector.z);
			scale = new Vector3 (UnityEngine.Random.Range(0.2f,0.3f),scale.y,scale.z);
		}
		else if(countBottleWin>5){
			spawnVector = new Vector3(spawnVector.x, (UnityEngine.Random.Range(0,4))/10f, spawnVector.z);
			scale = new Vector3 (UnityEngine.Random.Range(0.2f,0.35f),scale.y,scale.z);
		}
		else if(countBottleWin>3){
			spawnVector = new Vector3(spawnVector.x, (UnityEngine.Random.Range(0,2))/10f, spawnVector.z);
			scale = new Vector3 (UnityEngine.Random.Range(0.3f,0.4f),scale.y,scale.z);
		}

		platform.transform.position = spawnVector;
		platform.transform.localScale = scale;
	}

	/// <summary>
	/// Ends the round: a fresh bottle and platform are placed, and the share score label replaces
	/// the live one. The share panel and back button stay hidden until CreateTexture finishes its
	/// capture.
	/// </summary>
	public void CheckLoose(){

		AddBottle ();
		SFun.getChildGameObject (GetComponent<ScreenController>().gameMenu, "count").SetActive (false);
		SFun.getChildGameObject (GetComponent<ScreenController>().gameMenu, "count_share").SetActive (true);
		GetComponent<ScreenController>().shareMenu.SetActive(false);
		SFun.getChildGameObject (GetComponent<ScreenController>().gameMenu, "back").SetActive (false);
		StartCoroutine(CreateTexture ());
		endGame = true;
		countText.text = countBottleWin.ToString();
		countTextShare.text = countBottleWin.ToString();
	}

	/// <summary>
	/// Adds a point, refreshes both labels and spawns the next bottle with a platform placed for
	/// the new score.
	/// </summary>
	public void CheckWin(){
		countBottleWin += 1;
		countText.text = countBottleWin.ToString();
		countTextShare.text = countBottleWin.ToString();
		AddBottle ();
		SoundManager.instance.Play ("suc_1", false, true);
	}

	/// <summary>
	/// Same sequence as the unlocked path in setBottle, but without changing screen.
	/// </summary>
	public void Repeat(){
		Reset ();
		AddBottle ();
		StartCoroutine(startGame());
	}

	/// <summary>
	/// endGame stays true for 0.5 s after a round starts, so swipes in that window are ignored.
	/// </summary>
	IEnumerator startGame(){
		yield return new WaitForSeconds (0.5f);
		endGame = false;
	}

	void ResetLevel(){
		// Entries whose bottle was already destroyed read as null and are skipped.
		for (int i = allBottles.Count - 1; i >= 0; i--) {
			if (allBottles [i].bottle != null) {
				Destroy (allBottles [i].bottle);
			}
		}
		allBottles.Clear ();
		endGame = true;
	}

	/// <summary>
	/// Zeroes the score, restores the live count label, hides sharing and destroys all bottles;
	/// Start, Back, StartGame and Repeat call it.
	/// </summary>
	public void Reset(){
		countBottleWin = 0;
		GetComponent<ScreenController>().shareMenu.SetActive(false);
		SFun.getChildGameObject (GetComponent<ScreenController>().gameMenu, "count").SetActive (true);
		SFun.getChildGameObject (GetComponent<ScreenController>().gameMenu, "count_share").SetActive (false);
		ResetLevel ();
		countText.text = "0";
		countTextShare.text = "0";
	}

	public void Share(){
		string sw = "#seltemex https://share.example/app";

		// The message is the localized share text, score, app name and tag. The file name is
		// milliseconds since start with the decimal point removed, so a Time.time of 12.3456 gives
		// "img_123456". tex is set only by CreateTexture.
		GetComponent<Share> ().OnShareTextWithImage(LanguageController.GetString ("share")+countBottleWin+LanguageController.GetString ("app_name")+sw, tex, "img_"+(Time.time*1000).ToString ().Replace(".",string.Empty));
	}

	private IEnumerator CreateTexture()
	{
		// ReadPixels needs the frame fully rendered, hence the end-of-frame wait.
		yield return new WaitForEndOfFrame ();
		float shareWidth = Screen.width;
		float shareHeight = Screen.height*0.9f;
		// Frees the previous capture before allocating a new one.
		Destroy (tex);
		tex = new Texture2D(
			(int)shareWidth,
			(int)shareHeight,
			TextureFormat.RGB24, false);
		// ReadPixels uses a bottom-left origin, so starting at 10% of the height keeps the top
		// 90%. On a 1080x1920 screen this copies 1080x1728 pixels starting at y 192.
		tex.ReadPixels(new Rect(0, Screen.height*0.1f, shareWidth, shareHeight), 0, 0);
		tex.Apply();

		// The back button and share panel reappear only after tex is filled.
		SFun.getChildGameObject (GetComponent<ScreenController>().gameMenu, "back").SetActive (true);
		GetComponent<ScreenController>().shareMenu.SetActive(true);
	}

	/// <summary>
	/// Pairs a spawned bottle with its spin rate in turns per second.
	/// </summary>
	class Bottle
	{
		public GameObject bottle;
		public float speed;
	}

	/// <summary>
	/// Per-bottle-type tables, holding one value per platform height step in each list.
	/// </summary>
	class BottlePref
	{
		public List<float> rotationSpeed;
		public List<float> flipSpeed;

		public void SetPref(List<float> rotationSpeed, List<float> flipSpeed){
			this.rotationSpeed = rotationSpeed;
			this.flipSpeed = flipSpeed;
		}
	}

}
