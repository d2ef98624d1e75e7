/*
 * Plays wiper sounds through the car controller's wiperSound source, swapping between the up and
 * down clips. It stops the wiper animation once the wipers are off, and takes the controller from
 * GameVariables in Start.
 */
using UnityEngine;

public class WiperControl : MonoBehaviour {
	public AudioClip wiperUp;
	public AudioClip wiperDown;
	RCC_CarControllerV3 carScript;
	// Use this for initialization
	void Start () {
		carScript = GameVariables.carController;
	}

	public void offWiper(){
		if (!carScript._wiperOnOff) {
			carScript._wiperAnim.Stop("wiper");
		}
	}

	public void playUp(){
		carScript.wiperSound.Stop();
		carScript.wiperSound.clip = wiperUp;
		carScript.wiperSound.Play();
	}

	public void playDown(){
		carScript.wiperSound.Stop();
		carScript.wiperSound.clip = wiperDown;
		carScript.wiperSound.Play();
	}
}
