using UnityEngine;
using UnityEngine.UI;

public class Bottle : MonoBehaviour {

	Vector3 screenPoint;
	Vector3 offset;


	int boxCollisions = 0;

	/// <summary>
	/// Every collision raises the count, but only contact with a "Wood"-tagged object frees the
	/// rigidbody and plays the impact sound.
	/// </summary>
	void OnCollisionEnter(Collision  col)
	{
		boxCollisions++;

		if (col.gameObject.CompareTag ("Wood")) {
			if (boxCollisions >= 1) {
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			}
			// The choose value selects the sound: 1 or 4 glass, 5 or 6 metal, anything else
			// plastic.
			if (MainController.GetInstance ().choose == 1 || MainController.GetInstance ().choose == 4) {
				SoundManager.instance.Play ("bott_glass", false, true);
			} else if (MainController.GetInstance ().choose == 5 || MainController.GetInstance ().choose == 6) {
				SoundManager.instance.Play ("bott_metal", false, true);
			} else {
				SoundManager.instance.Play ("bott_plastic", false, true);
			}

		}

	}

	void Start () {
	}
	
	void FixedUpdate () {
	
		// Falling below -1.2 counts as a loss.
		if (transform.position.y < -1.2f && gameObject != null) {
			MainController.GetInstance().CheckLoose();
			Destroy (gameObject);
			enabled = false;
		}
		// Constraints only become None after touching wood, so a bottle that settles there (speed
		// at most 0.01) counts as a win. Destroy waits for the end of the frame, so disabling it keeps
		// the check from running again in the frame's further fixed steps.
		if (GetComponent<Rigidbody>().constraints == RigidbodyConstraints.None && GetComponent<Rigidbody>().velocity.magnitude <= 0.01f) {
			MainController.GetInstance ().CheckWin ();
			Destroy (gameObject);
			enabled = false;
		}
	}
}
