/*
 * Drives the garage screen's NGUI widgets between their available and done states. Social,
 * purchase and upgrade entries are switched off and marked with a check sprite, and upgrades can
 * be switched back on. The watch-video entry toggles, and the truck lock hides the stats and
 * blocks Play. The object holds only widget references set in the Inspector, and callers pick the
 * entry by an integer code.
 */
using UnityEngine;

[System.Serializable]
public class DeactivateItemGarage
{
	//social buttons
	public UIButton _buttonFacebook;
	public UISprite _spriteFacebook;
	public UISprite _okayFacebook;
	public UIButton _buttonYoutube;
	public UISprite _spriteYoutube;
	public UISprite _okayYoutube;
	public UIButton _buttonRate;
	public UISprite _spriteRate;
	public UISprite _okayRate;

	//video watching
	public UIButton _buttonWatch;
	public UISprite _spriteWatch;
	public UILabel _labelWatch;

	//purchases
	public UIButton _buttonCashDoubler;
	public UISprite _okayCashDoubler;
	public UILabel _labelCashDoubler;
	public UIButton _buttonRemoveAds;
	public UISprite _okayRemoveAds;
	public UILabel _labelRemoveAds;

	
	public GameObject _lockTruck;
	public GameObject _topValues;
	public UIButton _buttonPlay;

	//speed
	public UILabel _txtUpgradeSpeed;
	public UISprite _spriteOkSpeed;
	public GameObject _closeSpeed;
	public UIButton _buttonSpeed;
	//power
	public UILabel _txtUpgradePower;
	public UISprite _spriteOkPower;
	public GameObject _closePower;
	public UIButton _buttonPower;
	//braking
	public UILabel _txtUpgradeBraking;
	public UISprite _spriteOkBraking;
	public GameObject _closeBraking;
	public UIButton _buttonBraking;



	/// <summary>
	/// Codes: 0 Facebook, 1 YouTube, 2 rate, 3 cash doubler, 4 remove ads, 5 speed, 6 power, 7
	/// braking; any other value changes nothing. Each case disables the button and shows its check
	/// sprite.
	/// </summary>
	public void DeactivateObject(int objectType)
	{
		switch (objectType)
		{
			case 0:
				_buttonFacebook.isEnabled = false;
				// Sets the tint to white, the untinted colour, which is also the disabled look
				// used in ChangeWatchVideo.
				_spriteFacebook.color = Color.white;
				_okayFacebook.enabled = true;
				break;

			case 1:
				_buttonYoutube.isEnabled = false;
				_spriteYoutube.color = Color.white;
				_okayYoutube.enabled = true;
				break;
			case 2:
				_buttonRate.isEnabled = false;
				_spriteRate.color = Color.white;
				_okayRate.enabled = true;
				break;
			case 3:
				_buttonCashDoubler.isEnabled = false;
				_okayCashDoubler.enabled = true;
				_labelCashDoubler.text = "Purchased";
				break;
			case 4:
				_buttonRemoveAds.isEnabled = false;
				_okayRemoveAds.enabled = true;
				_labelRemoveAds.text = "Purchased";
				break;
			case 5:
				_buttonSpeed.isEnabled = false;
				// Hides the upgrade's close object; ActivateObject shows it again.
				NGUITools.SetActive(_closeSpeed, false);
				_txtUpgradeSpeed.text = "MAX SPEED";
				_spriteOkSpeed.enabled = true;
				break;
			case 6:
				_buttonPower.isEnabled = false;
				NGUITools.SetActive(_closePower, false);
				_txtUpgradePower.text = "MAX POWER";
				_spriteOkPower.enabled = true;
				break;
			case 7:
				_buttonBraking.isEnabled = false;
				NGUITools.SetActive(_closeBraking, false);
				_txtUpgradeBraking.text = "MAX BRAKING";
				_spriteOkBraking.enabled = true;
				break;
		}
	}

	/// <summary>
	/// Reverses the upgrade cases of DeactivateObject, but with its own numbering: 0 speed, 1 power
	/// and 2 braking here match 5, 6 and 7 there. Other codes do nothing.
	/// </summary>
	public void ActivateObject(int objectType)
	{
		switch (objectType)
		{
			case 0://speed
				_spriteOkSpeed.enabled = false;
				_txtUpgradeSpeed.text = "SPEED";
				_buttonSpeed.isEnabled = true;
				NGUITools.SetActive(_closeSpeed, true);
				break;
			case 1://power
				_spriteOkPower.enabled = false;
				_txtUpgradePower.text = "POWER";
				_buttonPower.isEnabled = true;
				NGUITools.SetActive(_closePower, true);
				break;
			case 2://braking
				_spriteOkBraking.enabled = false;
				_txtUpgradeBraking.text = "BRAKING";
				_buttonBraking.isEnabled = true;
				NGUITools.SetActive(_closeBraking, true);
				break;
		}
	}

	public void ChangeWatchVideo(bool _onOff)
	{
		if (_onOff)
		{
			// A light blue tint (126, 204, 255 on the 0-255 scale) marks the button as usable
			// while the label is hidden.
			_spriteWatch.color = new Color(126f/255f, 204f/255f, 1f);
			_labelWatch.enabled = false;
			_buttonWatch.isEnabled = true;
		}
		else
		{
			_buttonWatch.isEnabled = false;
			_spriteWatch.color = Color.white;
			_labelWatch.enabled = true;
		}
	}

	/// <summary>
	/// 0 unlocks by hiding the lock, showing the top values and enabling Play; 1 does the opposite.
	/// Other values leave the screen as it is.
	/// </summary>
	public void ChangeTruckLock(int lockType)
	{
		switch (lockType)
		{
			case 0:
				NGUITools.SetActive(_lockTruck, false);
				NGUITools.SetActive(_topValues, true);
				_buttonPlay.isEnabled = true;
				break;
			case 1:
				_buttonPlay.isEnabled = false;
				NGUITools.SetActive(_topValues, false);
				NGUITools.SetActive(_lockTruck, true);
				break;
		}
	}
}
