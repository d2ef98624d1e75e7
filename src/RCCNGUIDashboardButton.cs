/*
 * Dashboard button that acts on the car controller taken from GameVariables in Awake, according to
 * its configured type. It can toggle the engine, cycle the headlights, set the indicators or
 * hazards, switch the wipers, sound the horn, and step gears from a child slider. Awake runs
 * before Start, so the controller is cached before the slider is looked up. OnClicked, the horn
 * pair and ChangeGear are the public entry points for UI events.
 */
using UnityEngine;

public class RCCNGUIDashboardButton : MonoBehaviour {

	public ButtonType _buttonType = ButtonType.Start;
	public enum ButtonType{Start, Headlights, LeftIndicator, RightIndicator, Hazard, Gear, Wipers}

	UISlider gearSlider;
	RCC_CarControllerV3 carController;

	int gearDirection = 0;

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	void Start () {

		if(GetComponentInChildren<UISlider>())
			gearSlider = GetComponentInChildren<UISlider>();

	}

	void Awake () {
		carController = GameVariables.carController;
	}

	public void OnClicked(){

		switch (_buttonType) {

		case ButtonType.Start:
			
			if(carController.canControl)
				carController. KillOrStartEngine ();
			
			break;

		case ButtonType.Headlights:
			
			if (carController.canControl) {
				
				// Successive clicks cycle the lights. Off goes to low beam through the else
				// branch, low goes to low plus high, and high goes back to off because the else
				// branch clears both.
				if (!carController.highBeamHeadLightsOn && carController.lowBeamHeadLightsOn) {
					
					carController.highBeamHeadLightsOn = true;
					carController.lowBeamHeadLightsOn = true;
					
				} else {
					
					if (!carController.lowBeamHeadLightsOn)
						carController.lowBeamHeadLightsOn = true;
					
					if (carController.highBeamHeadLightsOn){
						carController.lowBeamHeadLightsOn = false;
						carController.highBeamHeadLightsOn = false;
					}
					
				}
				
			}
			
			break;
		
		case ButtonType.LeftIndicator:
			
			if(carController.canControl){
				
				// Pressing the active indicator again turns it off, while pressing another
				// switches straight to it. The right and hazard cases follow the same rule.
				if (carController.indicatorsOn != RCC_CarControllerV3.IndicatorsOn.Left)
					carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Left;
				
				else
					carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
			}
			
			break;

		case ButtonType.RightIndicator:

			if(carController.canControl){

				if (carController.indicatorsOn != RCC_CarControllerV3.IndicatorsOn.Right)
					carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Right;

				else
					carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
			}

			break;

		case ButtonType.Hazard:

			if(carController.canControl){

				if (carController.indicatorsOn != RCC_CarControllerV3.IndicatorsOn.All)
					carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.All;

				else
					carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;

			}

			break;

		case ButtonType.Wipers:

			// The flag flips on every click, but OnWiper is only called when the wipers are turned
			// on.
			carController._wiperOnOff = !carController._wiperOnOff;

			if(carController._wiperOnOff)
				carController.OnWiper();

			break;

		}

	}

	public void OnClickHorn(){

		carController.Horn(true);

	}

	public void OffClickHorn(){

		carController.Horn(false);

	}

	public void ChangeGear(){

		// The slider value is truncated to an int. Repeated events at the same integer position
		// are ignored, so the controller only acts when that value changes.
		if(gearDirection == (int)gearSlider.value)
			return;
		else
			gearDirection = (int)gearSlider.value;

		if(carController.canControl){

			carController.semiAutomaticGear = true;

			// semiAutomaticGear is set first. A slider value of 1 passes -1 to the ChangingGear
			// coroutine; every other value passes 0.
			if(gearDirection == 1)
				carController.StartCoroutine("ChangingGear", -1);
			else
				carController.StartCoroutine("ChangingGear", 0);
			
		}

	}

	void OnDisable(){

		// Only a gear button clears semiAutomaticGear when it is disabled, and only if the car can
		// be controlled.
		if(_buttonType == ButtonType.Gear && carController.canControl)
			carController.semiAutomaticGear = false;

	}
	
}
