/*
 * Turns one press and release into a direction held in static fields. Every Update first resets it
 * to None, so a swipe lasts only the frame of the release.
 */
using UnityEngine;

public enum Swipe { None, Up, Down, Left, Right };

public class SwipeManager : MonoBehaviour {

	public static Swipe swipeDirection;
	public static Vector2 currentSwipe;

	Vector3 pressPosition;

	void Update () {
		swipeDirection = Swipe.None;
		if (Input.GetMouseButtonDown (0)) {
			pressPosition = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp (0)) {
			Vector3 move = Input.mousePosition - pressPosition;
			if (move.magnitude == 0) {
				return;
			}
			currentSwipe = new Vector2 (move.x, move.y).normalized;
			// Ties go vertical: a (300, 300) move is Up.
			if (Mathf.Abs (currentSwipe.y) >= Mathf.Abs (currentSwipe.x)) {
				swipeDirection = currentSwipe.y > 0 ? Swipe.Up : Swipe.Down;
			} else {
				swipeDirection = currentSwipe.x > 0 ? Swipe.Right : Swipe.Left;
			}
		}
	}
}
