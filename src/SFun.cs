/*
 * Static helpers: a depth-first search for a named descendant, hidden or not, and a coroutine that
 * reports network reachability to a callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class SFun {

	/// <summary>
	/// Finds a descendant by name, hidden ones included.
	/// </summary>
	public static GameObject getChildGameObject(GameObject parent, string name){
		// Each child is tested before its own subtree, and the parent itself is never matched; no
		// match gives null.
		foreach (Transform child in parent.transform) {
			if (child.gameObject.name == name) {
				return child.gameObject;
			}
			GameObject found = getChildGameObject (child.gameObject, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	public static IEnumerator checkInternetConnection(Action<bool> action){
		action (Application.internetReachability != NetworkReachability.NotReachable);
		yield break;
	}
}
