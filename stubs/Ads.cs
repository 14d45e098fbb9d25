// Stand-ins for the Unity Ads SDK (UnityEngine.Advertisements) and the AdMob interstitial service
// (AdmobController): no ad is fetched; each prints what the player would see.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		// The viewer watches to the end, unless a test sets another result for the next show.
		public static ShowResult nextResult = ShowResult.Finished;
		static string gameId;

		public static bool isSupported {
			get { return true; }
		}

		public static void Initialize (string appId, bool testMode) {
			gameId = appId;
			Console.WriteLine ("unity ads: initialised " + appId + (testMode ? " in test mode" : ""));
		}

		public static bool IsReady (string placementId) {
			return !string.IsNullOrEmpty (gameId);
		}

		public static void Show (string placementId, ShowOptions options) {
			ShowResult result = nextResult;
			nextResult = ShowResult.Finished;
			Console.WriteLine ("unity ads: " + placementId + " plays: " + result);
			options.resultCallback (result);
		}
	}
}

public class AdmobController : MonoBehaviour {

	public void Init (bool isTest) {
		Console.WriteLine ("admob: initialised");
	}

	public void Show (float delay) {
		Console.WriteLine ("admob: interstitial shown");
	}
}
