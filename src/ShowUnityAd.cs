/*
 * Plays a rewarded Unity Ads video that unlocks a bottle. Connectivity is checked once at Start
 * into a static flag, and WatchVideo refuses when it is false. showAd maps the ad result to 1
 * finished, 2 skipped or 0 failed. Only a result of 1 saves the "choose" key for MainController's
 * current choice and refreshes the lock icons, while failures show a toast on device or a log line
 * in the editor.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ShowUnityAd : MonoBehaviour
{

	public string unityAdId;
	public bool isDebug;


	// The delegate for the callback.
	public delegate void UnityAdsCallback<T> (T value);

	private static Action<bool> cp;

	public static bool isInternetConnected = false;

	void Start()
	{
		StartCoroutine(SFun.checkInternetConnection((isConnected) => { isInternetConnected = isConnected; }));
	}

	public void alertButtonYes() {
		WatchVideo();	
	}


	public void alertButtonNo() {
	}



	public void WatchVideo(){
		
		if (isInternetConnected)
		{
			// A skipped video (2) falls through to the empty branch, so the bottle stays locked.
			showAd(result => {
			if (result == 1)
			{
					PlayerPrefs.SetInt("choose"+MainController.GetInstance().choose, 1);

				ScreenController.instance.UpdateLock();
			}
			else if(result == 0) {
				if (Application.isEditor)
				{
						Debug.Log("Unity AD Load failed");
				} else {
					GetComponent<AndroidExtras>().showToast(LanguageController.GetString("unity_failed"));
				}
			} else {
			}
		});
		} else {
			if (Application.isEditor)
			{
					Debug.Log("Unity AD Load failed");
			} else {
				GetComponent<AndroidExtras>().showToast(LanguageController.GetString("unity_failed"));
			}
		}
	}


	void Awake()
	{
		// Initialize Advertisement using your ID.
		if (Advertisement.isSupported)
		{
			Advertisement.Initialize(unityAdId, isDebug);
		}
		else {
			Debug.Log("Platform not supported");
		}
	}

	/// <summary>
	/// Shows the ad.
	/// </summary>
	/// 
	public void showAd(UnityAdsCallback<int> onVideoPlayed)
	{
		string myPlacementId = "rewardedVideo";

		var options = new ShowOptions
		{
			resultCallback = result =>
			{
				switch (result)
				{
					case ShowResult.Finished:
						onVideoPlayed(1);
						break;
					case ShowResult.Skipped:
						onVideoPlayed(2);
						break;
					case ShowResult.Failed:
						onVideoPlayed(0);
						break;
				}
			},
		};

		// When the placement is not ready, onVideoPlayed is never invoked and the user sees only
		// the toast.
		if (Advertisement.IsReady(myPlacementId))
		{
			Advertisement.Show(myPlacementId, options);
		}
		else {
			GetComponent<AndroidExtras>().showToast(LanguageController.GetString("unity_failed"));
		}
	}

	private static void resultCallback(bool isConnected){
		isInternetConnected = isConnected;
	}

}
