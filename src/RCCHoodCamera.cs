/*
 * Unity component whose Start and Update are empty, so attaching it changes nothing.
 */
using UnityEngine;

public class RCCHoodCamera : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
	
	}

}
