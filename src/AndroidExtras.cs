/*
 * Bridges scene code to the UnityAndroidExtras singleton. It initializes it in Start, forwards
 * toast and alert requests to it, and logs alert button clicks while this component is enabled.
 */
using UnityEngine;

public class AndroidExtras : MonoBehaviour {

	void OnEnable()
	{
		UnityAndroidExtras.onAlertViewButtonClicked += onAlertButtonClicked;
		UnityAndroidExtras.onAlertViewNegativeButtonClicked += onAlertNegativeButtonClicked;
	}
	
	void OnDisable()
	{
		// Removing the same handlers keeps the static events from holding and calling this
		// component after it is disabled or destroyed.
		UnityAndroidExtras.onAlertViewButtonClicked -= onAlertButtonClicked;
		UnityAndroidExtras.onAlertViewNegativeButtonClicked -= onAlertNegativeButtonClicked;
	}


	void Start () {
		UnityAndroidExtras.instance.Init();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void showToast(string text){
		UnityAndroidExtras.instance.makeToast (text, 1);
	}
	public void showAlertDialog(string alertText, string okText){
		UnityAndroidExtras.instance.alert (alertText, okText);
	}
	public void showAlertDialog(string alertText, string okText, string cancelText){
		UnityAndroidExtras.instance.alert (alertText, okText, cancelText);
	}
	public void onAlertButtonClicked()
	{
		Debug.Log( "positive clicked" );
	}
	public void onAlertNegativeButtonClicked()
	{
		Debug.Log( "negative clicked" );
	}
}
