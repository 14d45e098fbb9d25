/*
 * Groups a train's settings into nested data classes with no logic: speed thresholds and speeds,
 * stopping values and an emergency-brake value at slow, middle and high levels, cabin object
 * references, and selected indices with audio sources. Engine, Stop, Brake and Prefs carry
 * System.Serializable so Unity shows and saves them as inspector fields; Cabin does not.
 */
using UnityEngine;
using UnityEngine.UI;

public class Train {

	//===============SPEED=============
	[System.Serializable]
	public class Engine{
		public float slowSpeedLimit;
		public float middleSpeedLimit;
		public float highSpeedLimit;

		public float slowSpeed;
		public float middleSpeed;
		public float highSpeed;
	}
	//===============SPEED=============

	//===============STOP=============
	[System.Serializable]
	public class Stop{
		public float slowStop;
		public float middleStop;
		public float highStop;
	}
	//===============STOP=============

	//===============BRAKE============
	[System.Serializable]
	public class Brake{
		public float emergencyStop;
	}
	//===============BRAKE============


	public class Cabin{
		public GameObject cabin;
		public GameObject emergencyStop;
		public GameObject beep;
		public GameObject speedArrow;
		public GameObject tahoArrow;
		public GameObject doors;
		public GameObject lampDoor;
		public GameObject lampStop;
		public GameObject lampStation;
		public Slider speedSlider;
	}

	[System.Serializable]
	public class Prefs{
		public int currentEngine;
		public int currentStop;
		public int currentBrake;

		public AudioSource currentBeep;
		public AudioSource currentRoad;
	}
}
