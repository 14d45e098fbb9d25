// Stand-ins for the Android extras plug-in (UnityAndroidExtras) and Unity's bridge to Android's
// Java (AndroidJavaClass, AndroidJavaObject): nothing reaches Android; each prints what it would do.
using System;
using System.Collections.Generic;
using System.Linq;

public class UnityAndroidExtras {
	public static UnityAndroidExtras instance = new UnityAndroidExtras ();
	public static event Action onAlertViewButtonClicked;
	public static event Action onAlertViewNegativeButtonClicked;

	public void Init () {
		Console.WriteLine ("android extras: initialised");
	}

	public void makeToast (string text, int duration) {
		Console.WriteLine ("toast: " + text);
	}

	public void alert (string text, string ok) {
		Console.WriteLine ("alert: " + text + " [" + ok + "]");
	}

	public void alert (string text, string ok, string cancel) {
		Console.WriteLine ("alert: " + text + " [" + ok + "] [" + cancel + "]");
	}

	// The user presses the dialog's buttons.
	public static void PressOk () {
		onAlertViewButtonClicked?.Invoke ();
	}

	public static void PressCancel () {
		onAlertViewNegativeButtonClicked?.Invoke ();
	}
}

// Records the calls made on it; a Java object stands for the chain of calls that made it.
public class AndroidJavaObject {
	protected readonly string name;
	readonly List<string> calls = new List<string> ();

	public AndroidJavaObject (string className, params object[] args) {
		name = className + (args.Length > 0 ? Args (args) : "");
	}

	protected static string Args (object[] args) {
		return "(" + string.Join (", ", args) + ")";
	}

	public T Call<T> (string method, params object[] args) {
		calls.Add (method + Args (args));
		return (T)(object)this;
	}

	public void Call (string method, params object[] args) {
		Console.WriteLine ("android: " + this + "." + method + Args (args));
	}

	public override string ToString () {
		return name + string.Concat (calls.Select (c => "." + c));
	}
}

public class AndroidJavaClass : AndroidJavaObject {

	public AndroidJavaClass (string className) : base (className) {
	}

	public T GetStatic<T> (string field) {
		return Make<T> (name + "." + field);
	}

	public T CallStatic<T> (string method, params object[] args) {
		return Make<T> (name + "." + method + Args (args));
	}

	static T Make<T> (string made) {
		return (T)(typeof (T) == typeof (string) ? made : (object)new AndroidJavaObject (made));
	}
}
