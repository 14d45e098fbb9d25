/*
 * Writes the image to persistent storage before building the intent, so the file URI points at a
 * finished PNG. The send intent then goes through a chooser titled Share, which is started from
 * Unity's current activity over the Java bridge.
 */
using UnityEngine;
using System.IO;

public class Share : MonoBehaviour {

	/// <summary>
	/// Saves the image as name.png and hands it with the text to Android's share sheet.
	/// </summary>
	public void OnShareTextWithImage(string text, Texture2D image, string name){
		string path = Path.Combine (Application.persistentDataPath, name + ".png");
		// An existing file with this name is overwritten.
		File.WriteAllBytes (path, image.EncodeToPNG ());

		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent");
		intent.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intent.Call<AndroidJavaObject> ("setType", "image/png");
		intent.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), text);
		AndroidJavaObject uri = new AndroidJavaClass ("android.net.Uri").CallStatic<AndroidJavaObject> ("parse", "file://" + path);
		intent.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uri);
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intent, "Share");
		AndroidJavaObject activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");
		activity.Call ("startActivity", chooser);
	}
}
