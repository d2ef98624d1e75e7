/*
 * Drives an NGUI dashboard from the RCC_DashboardInputs on the same object. Start sets up the tint
 * colors, caches the inputs and starts a coroutine that runs for as long as the component does.
 * Every 0.04 seconds, about 25 times a second, the coroutine writes distance, fuel, RPM, speed,
 * gear and indicator state to whichever widgets are assigned, and unassigned widgets are skipped.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RCC_DashboardInputs))]
public class RCCNGUIDashboardDisplay : MonoBehaviour {

	private RCC_DashboardInputs inputs;

	public UISprite RPMLabel;
	public UISprite FuelLabel;
	public UILabel FuelInfo;
	public UILabel KMHLabel;
	public UILabel GearLabel;
	public UILabel DistanceTravelled;

	public UISprite leftIndicator;
	public UISprite rightIndicator;

	private Color _R;
	private Color _G;
	private Color _Y = Color.white;
	
	void Start () {

		_R = new Color(0.6796875f, 0.00390625f, 0.00390625f);
		_G = new Color(0.00390625f, 0.6796875f, 0.1484375f);
		_Y = new Color(0.74609375f, 0.734375f, 0.24609375f);
		
		inputs = GetComponent<RCC_DashboardInputs>();
		
		StartCoroutine("LateDisplay");
		
	}

	/// <summary>
	/// Late displaying.
	/// </summary>
	/// <returns>The display.</returns>
	IEnumerator LateDisplay () {

		while(true){

			// The wait comes before the updates, so the first refresh happens 0.04 seconds after
			// Start.
			yield return new WaitForSeconds (.04f);

			if(DistanceTravelled)
				DistanceTravelled.text = inputs.DistanceTravelled.ToString("0");
			
			if(FuelLabel){

				FuelLabel.fillAmount = inputs.Fuel;

				// Fuel above 0.5 shows green, 0.3 to 0.5 shows yellow, and below 0.3 shows red, so
				// 0.4 is yellow.
				if(FuelLabel.fillAmount <= 1f && FuelLabel.fillAmount > 0.5f)
					FuelLabel.color = _G;
				else if(FuelLabel.fillAmount <= 0.5f && FuelLabel.fillAmount >= 0.3f)
					FuelLabel.color = _Y;
				else
					FuelLabel.color = _R;

			}
			
			if(FuelInfo){
				// Litres are the fuel fraction times 350, so 0.4 displays "140 L".
				FuelInfo.text = (inputs.Fuel * 350).ToString("0") + " L";
			}
			
			if(RPMLabel){
				
				RPMLabel.fillAmount = inputs.RPM / inputs.maxEngineRPM;

				// RPM is shown as a fraction of the maximum. 3000 of 6000 gives 0.5, which is
				// yellow; below 0.5 is green and 0.8 or more is red.
				if(RPMLabel.fillAmount < 0.5f && RPMLabel.fillAmount >= 0f)
					RPMLabel.color = _G;
				else if(RPMLabel.fillAmount < 0.8f && RPMLabel.fillAmount >= 0.5f)
					RPMLabel.color = _Y;
				else
					RPMLabel.color = _R;

			}
			
			if(KMHLabel){
				
				// Other units scale km/h by 0.62, so 100 km/h shows 62.
				if(RCC_Settings.Instance.units == RCC_Settings.Units.KMH)
					KMHLabel.text = inputs.KMH.ToString("0");
				else
					KMHLabel.text = (inputs.KMH * 0.62f).ToString("0");

			}
			
			if(GearLabel){

				// N takes priority. Otherwise a forward direction shows the gear index plus one,
				// so gear 0 reads "1", and any other direction shows "R".
				if(!inputs.NGear)
					GearLabel.text = inputs.direction == 1 ? (inputs.Gear + 1f).ToString("0") : "R";
				else
					GearLabel.text = "N";
			}

			if(leftIndicator && rightIndicator){

				switch(inputs.indicators){

				case RCC_CarControllerV3.IndicatorsOn.Left:

					rightIndicator.color = new Color(1f, 1f, 1f, 0.5f);

					// The active lamp is orange while indicatorTimer is below 0.3 and dimmed to
					// half-alpha white after that, so it blinks as the timer cycles. The other
					// lamp is held dim.
					if(inputs.indicatorTimer >= .3f)
						leftIndicator.color = new Color(1f, 1f, 1f, 0.5f);
					else
						leftIndicator.color = new Color(1f, .5f, 0f);
					
					break;

				case RCC_CarControllerV3.IndicatorsOn.Right:

					leftIndicator.color = new Color(1f, 1f, 1f, 0.5f);

					if(inputs.indicatorTimer >= .3f)
						rightIndicator.color = new Color(1f, 1f, 1f, 0.5f);
					else
						rightIndicator.color = new Color(1f, .5f, 0f);

					break;

				case RCC_CarControllerV3.IndicatorsOn.All:

					if(inputs.indicatorTimer >= .3f){
						rightIndicator.color = new Color(1f, 1f, 1f, 0.5f);
						leftIndicator.color = new Color(1f, 1f, 1f, 0.5f);
					}else{
						rightIndicator.color = new Color(1f, .5f, 0f);
						leftIndicator.color = new Color(1f, .5f, 0f);
					}
					
					break;

				case RCC_CarControllerV3.IndicatorsOn.Off:

					leftIndicator.color = new Color(1f, 1f, 1f, 0.5f);
					rightIndicator.color = new Color(1f, 1f, 1f, 0.5f);
					
					break;

				}

			}
					
		}
		
	}
	
}
