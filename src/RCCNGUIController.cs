/*
 * Turns an NGUI press into a smoothed input from 0 to 1. While pressed, input rises by the
 * sensitivity rate per second; once released, it falls by the gravity rate. Both rates are read
 * from RCC_Settings on every frame.
 */
using UnityEngine;

[AddComponentMenu("BoneCracker Games/Realistic Car Controller/Mobile/NGUI Button")]
public class RCCNGUIController : MonoBehaviour {

	private float sensitivity { get { return RCC_Settings.Instance.UIButtonSensitivity; } }
	private float gravity { get {return RCC_Settings.Instance.UIButtonGravity;} }
	internal float input;
	public bool pressing = false;

	/// <summary>
	/// Trigged when clicked.
	/// </summary>
	/// <param name="isPressed">Status</param>
	void OnPress (bool isPressed)
	{
		if (isPressed)
			pressing = true;
		else
			pressing = false;
	}

	/// <summary>
	/// Update it.
	/// </summary>
	void Update()
	{
		if (pressing)
			input += Time.deltaTime * sensitivity;
		else
			input -= Time.deltaTime * gravity;
		
		// Clamping keeps input within 0 to 1, so a rate of 2 reaches full input in half a second
		// and stays there.
		if (input < 0f) input = 0f;
		if (input > 1f) input = 1f;
	}
	
	void OnDisable()
	{
		// Clearing both fields means a re-enabled button starts from a released, zero state.
		input = 0f;
		pressing = false;
	}	

}
