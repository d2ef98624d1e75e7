/*
 * Drives the garage scene: the player browses trucks, buys trucks, upgrades and paint colours with
 * in-game cash, claims one-time gifts, watches rewarded ads, makes in-app purchases and leaves for
 * another scene. Player cash, gift locks and per-vehicle stats are read from save files at Awake
 * into fields, and every change is written back at once. Purchases with in-game cash take two
 * steps: a click handler prices the item into _handlerValue and _handlerPrice, and the confirm
 * button later runs IsEnableHandler with those values. Ad and store results arrive through events
 * subscribed in OnEnable, and Update polls the store until it initializes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using EasyMobile;

using UnityEngine.Purchasing;

public class GarageMenu : MonoBehaviour {

	//Private Variables
	AsyncOperation _async;

	public AudioClip _bgMusic;
	private GameObject _bgMusicObj;

	/// <summary>
	/// Indexed by _indexTruck, the position in this array; each entry's _truckIndex is the number
	/// used in that vehicle's save file name, and the two can differ.
	/// </summary>
	public TruckSelection[] _trucks;

	/// <summary>
	/// Holds only the truck currently shown; it is refilled from disk by GetTruck whenever the
	/// truck changes or a purchase completes.
	/// </summary>
	private VehicleProperty _truck;
	/// <summary>
	/// _handlerValue selects what IsEnableHandler buys: 0 speed, 1 power, 2 braking, 3 the truck, 4
	/// the highlighted colour; it starts at -1 so nothing matches before a price is set.
	/// </summary>
	private int _indexTruck, _playerCash, _giftNumber, _onColorNow, _handlerValue, _handlerPrice;
	/// <summary>
	/// One flag per gift (0, 1 and 2, in the order OnClickGift uses them); true means already
	/// claimed.
	/// </summary>
	private bool[] _giftsLocks;

	/// <summary>
	/// _beforePurchased becomes true once Update has synced owned store products; adsControl makes
	/// the first Play click show an interstitial instead of leaving.
	/// </summary>
	private bool _beforePurchased, adsControl;
	private Coroutine _threeDotsRoutine;
	//Define the Instance of Deactivate
	public DeactivateItemGarage _deactivateInstance;

	//Public Variables
	public UIWidget _widgetLoading;
	public UIProgressBar _progressBarLoading;

	public UILabel _txtPlayerCash;
	public UILabel _txtLittleInfo; 

	public UIButton _buttonLeftArrow;
	public UIButton _buttonRightArrow;

	public UILabel[] _txtTruckValues;
	public UIProgressBar[] _progressTruckValues;
	public Transform[] _transformSticks;

	public GameObject _borderColors;

	public UILabel _txtColorPrice;

	public UILabel _txtTruckPrice;
	public UILabel _txtSpeedUpgrade;
	public UILabel _txtPowerUpgrade;
	public UILabel _txtBrakingUpgrade;

	public UISprite _spriteBG;
	public UIWidget _widgetRetrieving;
	public UIWidget _widgetRetrievingFail;
	public UILabel _txtThreeDots;

	public UIWidget _widgetIAPHandles;
	public UILabel _txtIAPHandles;
	public UILabel[] _txtIAPs;
	public UILabel _txtWarningPop;
	public UILabel _txtIsEnablePop;

	public TweenAlpha _tweenBG;
	public TweenPosition _tweenGift;
	public TweenPosition _tweenIAP;
	public TweenPosition _tweenWarning;
	public TweenPosition _tweenIsEnable;

	public AudioClip _audioSuccesPurchase;

	public GameObject _buttonPlay;
	public GameObject _buttonPaint;
	public UISprite[] _spriteLocksColorI;

	/// <summary>
	/// Save data must be loaded before the music object is looked up or created.
	/// </summary>
	void Awake() {
		SetVariablesOnStart ();
		CreateBGMusic ();
	}

	void Start() {
		// Records the current positions as each tween's start, so PlayReverse returns the panels
		// to where they were placed in the scene.
		_tweenIsEnable.SetStartToCurrentValue();
		_tweenWarning.SetStartToCurrentValue ();
		_tweenGift.SetStartToCurrentValue ();
		_tweenIAP.SetStartToCurrentValue ();
	}

	/// <summary>
	/// Loads saved state and builds the first view; GameData.bytes and PlayerData.bytes must
	/// already exist, and the saved SelectedVehicle must be a valid position in _trucks.
	/// </summary>
	void SetVariablesOnStart() {
		adsControl = false;

		_onColorNow = 0;
		_handlerValue = -1;
		_handlerPrice = 0;

		//While purchaseProcess is false...we still searching for In-app Purchase Controls
		_beforePurchased = false;
		//3 Gift Options, but when one of them are clicked it is just 1
		_giftNumber = 3;
		// Replaced by the array read from GameData.bytes just below, so its length follows the
		// saved data.
		_giftsLocks = new bool[3];

		_truck = new VehicleProperty ();

		using(ES2Reader reader = ES2Reader.Create("GameData.bytes"))
		{
			_giftsLocks = reader.ReadArray<bool> ();
		}

		using(ES2Reader reader = ES2Reader.Create("PlayerData.bytes"))
		{
			_playerCash = reader.Read<int>("Cash");
			_indexTruck = reader.Read<int>("SelectedVehicle");
		}

		_txtPlayerCash.text = _playerCash.ToString ("n0");
		// The saved selection is a position in _trucks, while GetTruck below needs that entry's
		// file number.
		NGUITools.SetActive (_trucks [_indexTruck]._truck, true);

		SetArrows ();
		GetTruck (_trucks [_indexTruck]._truckIndex);

		SetTruckValues ();

		//If player removed Ads...In-App button deactivated
		if (AdManager.IsAdRemoved ()) {
			// Index 4 is the remove-ads control and index 3 the cash-doubler control, the same
			// indices PurchaseCompletedHandler and Update pass.
			_deactivateInstance.DeactivateObject (4);
		}

		if (ES2.Load<bool>("CashDoubler")) {
			_deactivateInstance.DeactivateObject (3);
		}

		// Each claimed gift lowers the count shown in _txtLittleInfo and hides that gift's button.
		// For example, two claimed gifts leave _giftNumber at 1.
		for (int i = 0; i < _giftsLocks.Length; i++) {
			if (_giftsLocks [i]) {
				_giftNumber--;
				_deactivateInstance.DeactivateObject (i);
			}
		}

		// Must follow GetTruck, because the lock icons read the loaded truck's colour flags.
		SetColorLockI ();
	}

	void OnEnable() {
		// Subscriptions are removed in OnDisable, so handlers only run while this menu is enabled.
		AdManager.RewardedAdCompleted += RewardedAdCompletedHandler;
		IAPManager.PurchaseCompleted += PurchaseCompletedHandler;
		IAPManager.PurchaseFailed += PurchaseFailedHandler;
	}

	#region Event Controller

	/// <summary>
	/// Every click handler returns early while more than one touch is active, so a multi-finger tap
	/// triggers nothing.
	/// </summary>
	public void OnClickButtons(GameObject _gameobject){
		if (UICamera.activeTouches.Count > 1) return;

		switch (_gameobject.name) {
		case "BPlay":
			// The first Play click only shows an interstitial; a second click loads scene 2 and
			// destroys the music object.
			if (!adsControl) {
				AdsManagement.Instance.ShowInterstitial ();
				adsControl = true;
			} else {
				ClickAsync2 (2);
			}
			break;
		case "BBack":
			// Scene 0 is loaded without destroying the music object, so the music keeps playing.
			ClickAsync (0);
			break;

		case "ArrowLeft":
			ChangeTruck (false);
			break;
		case "ArrowRight":
			ChangeTruck (true);
			break;

		case "BGifts":
			_tweenBG.PlayForward ();
			_tweenGift.PlayForward ();
			break;
		case "BGiftBack":
			_tweenBG.PlayReverse ();
			_tweenGift.PlayReverse ();
			break;

		case "BIAPs":
			_tweenBG.PlayForward ();
			// The IAP panel is not opened here; RetrievingData opens it only after all prices have
			// loaded.
			RetrievingData ();
			break;
		case "BIAPBack":
			_tweenBG.PlayReverse ();
			_tweenIAP.PlayReverse ();
			break;

		case "BIAPHandlesBack":
			// Undoes the depth raise made when the result popup opened.
			_spriteBG.depth = 10;
			_widgetIAPHandles.alpha = 0;
			break;

		case "BRetrievingFailBack":
			_tweenBG.PlayReverse ();
			_widgetRetrievingFail.alpha = 0;
			break;

		default:
			break;
		}
	}

	public void OnClickIAP(GameObject _gameobject){
		if (UICamera.activeTouches.Count > 1) return;

		switch (_gameobject.name) {

		// Each button name maps to a store product name; the result comes back through
		// PurchaseCompletedHandler or PurchaseFailedHandler.
		case "100tCash":
			IAPManager.Purchase ("100 000 Cash");
			break;

		case "200tCash":
			IAPManager.Purchase ("200 000 Cash");
			break;

		case "300tCash":
			IAPManager.Purchase ("300 000 Cash");
			break;

		case "650tCash":
			IAPManager.Purchase("650 000 Cash");
			break;

		case "DoubleCash":
			IAPManager.Purchase ("Cash Doubler");
			break;

		case "RemoveAds":
			IAPManager.Purchase ("Remove Ads");
			break;

		default:
			break;

		}

	}

	/// <summary>
	/// Social and rate gifts give cash at once, mark the gift claimed in GameData.bytes and hide
	/// its button; IGiftsClick then saves the cash, opens the link and shows the popup after a
	/// second.
	/// </summary>
	public void OnClickGift(GameObject _gameobject){
		if (UICamera.activeTouches.Count > 1) return;

		int _giftCash = 0;

		_txtIAPHandles.fontSize = 24;

		switch (_gameobject.name) {

		case "ButtonFB":
			_giftCash = 1000;
			// Cash is added before the coroutine starts, because IGiftsClick writes _playerCash to
			// disk first.
			_playerCash += _giftCash;
			StartCoroutine (IGiftsClick ("https://www.facebook.com/examplestudio/"));

			_giftsLocks [0] = true;

			using (ES2Writer writer = ES2Writer.Create ("GameData.bytes")) {
				writer.Write<bool>(_giftsLocks);
				writer.Save (false);
			}

			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE WON [88BB33]" + _giftCash.ToString ("n0") + "[-] CASH";

			_deactivateInstance.DeactivateObject (0);
			_giftNumber--;

			break;

		case "ButtonYT":
			_giftCash = 1000;
			_playerCash += _giftCash;
			StartCoroutine(IGiftsClick("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID"));

			_giftsLocks [1] = true;

			using (ES2Writer writer = ES2Writer.Create ("GameData.bytes")) {
				writer.Write<bool>(_giftsLocks);
				writer.Save (false);
			}

			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE WON [88BB33]" + _giftCash.ToString ("n0") + "[-] CASH";

			_deactivateInstance.DeactivateObject (1);
			_giftNumber--;

			break;

		case "ButtonRate":
			_giftCash = 3000;
			_playerCash += _giftCash;
			StartCoroutine(IGiftsClick("market://details?id=com.example.rts2"));

			_giftsLocks [2] = true;
			using (ES2Writer writer = ES2Writer.Create ("GameData.bytes")) {
				writer.Write<bool>(_giftsLocks);
				writer.Save (false);
			}

			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE WON [88BB33]" + _giftCash.ToString ("n0") + "[-] CASH";

			_deactivateInstance.DeactivateObject (2);
			_giftNumber--;

			break;

		case "ButtonWatch":
			// No cash is added here; the reward is granted in RewardedAdCompletedHandler.
			AdManager.ShowRewardedAd ();
			break;

		default:
			break;

		}

	}

	/// <summary>
	/// Prices the clicked upgrade and opens either the confirm popup or the not-enough-cash popup;
	/// the chosen stat and price wait in fields for IsEnableHandler.
	/// </summary>
	public void OnClickUpgrades(GameObject _gameObject){
		if (UICamera.activeTouches.Count > 1) return;

		string _upgrdName = string.Empty;

		switch (_gameObject.name) {

		case "BSpeed":
			_handlerValue = 0;
			// Price doubles per level already bought: 2^level × (_upgradeConstant × 500). With
			// level 2 and constant 3 that is 4 × 1500 = 6,000.
			_handlerPrice = (int)(Mathf.Pow (2, _truck._speedUpgrade)) * (_truck._upgradeConstant * 500);
			_upgrdName = "SPEED";
			break;

		case "BPower":
			_handlerValue = 1;
			_handlerPrice = (int)(Mathf.Pow (2, _truck._powerUpgrade)) * (_truck._upgradeConstant * 500);
			_upgrdName = "POWER";
			break;

		case "BBraking":
			_handlerValue = 2;
			_handlerPrice = (int)(Mathf.Pow (2, _truck._brakeUpgrade)) * (_truck._upgradeConstant * 500);
			_upgrdName = "BRAKING";
			break;

		default:
			break;

		}

		// With 4,000 cash and a 6,000 price, the warning asks for 2,000 more.
		if (_playerCash < _handlerPrice) {	
			string _cashString = (_handlerPrice - _playerCash).ToString ("n0");
			_txtWarningPop.text = "YOU STILL NEED [88BB33]" + _cashString + "[-] MORE CASH TO GET THIS.\nDO YOU WANT TO BUY MORE CASH?";

			_tweenBG.PlayForward ();
			_tweenWarning.PlayForward ();
		} else {
			_txtIsEnablePop.text = "DO YOU WANT TO UPGRADE " + _upgrdName + " FOR [88BB33]" + _handlerPrice.ToString ("n0") + "[-] CASH?";

			_tweenBG.PlayForward ();
			_tweenIsEnable.PlayForward ();
		}

	}

	/// <summary>
	/// Selecting a colour only moves the highlight and previews it; buying it is the BPaint path in
	/// OnClickBuyItem.
	/// </summary>
	public void OnClickColor(GameObject _gameObject){
		if (UICamera.activeTouches.Count > 1) return;

		switch (_gameObject.name) {

		case "ColorWhite":
			ChangeColorBorder (0);
			break;

		case "ColorYellow":
			ChangeColorBorder (1);
			break;

		case "ColorBlue":
			ChangeColorBorder(2);
			break;

		case "ColorRed":
			ChangeColorBorder (3);
			break;

		case "ColorGreen":
			ChangeColorBorder (4);
			break;

		case "ColorPurple":
			ChangeColorBorder (5);
			break;

		case "ColorGray":
			ChangeColorBorder (6);
			break;

		case "ColorBlack":
			ChangeColorBorder (7);
			break;

		default:
			break;

		}
	}

	/// <summary>
	/// Sets _handlerValue and _handlerPrice for IsEnableHandler, then shows the confirm or warning
	/// popup depending on cash.
	/// </summary>
	public void OnClickBuyItem(GameObject _gameObject){
		if (UICamera.activeTouches.Count > 1) return;

		switch (_gameObject.name) {
		case "BBuyTruckGameMoney":
			_handlerValue = 3;
			_handlerPrice = _truck._price;
			if (_playerCash < _truck._price) {
				string _cashString = (_truck._price - _playerCash).ToString ("n0");
				_txtWarningPop.text = "YOU STILL NEED [88BB33]" + _cashString + "[-] MORE CASH TO GET THIS.\\nDO YOU WANT TO BUY MORE CASH?";

				_tweenBG.PlayForward ();
				_tweenWarning.PlayForward ();				
			} else {
				_txtIsEnablePop.text = "DO YOU WANT TO BUY THIS TRUCK FOR [88BB33]" + _truck._price.ToString ("n0") + "[-] CASH?";

				_tweenBG.PlayForward ();
				_tweenIsEnable.PlayForward ();
			}
			break;
		case "BPaint":
			_handlerValue = 4;
			// Colour price tiers follow the colour index: 0–2 cost 500, 3–4 cost 1,000, 5–7 cost
			// 2,000, matching the labels in SetColorLocks.
			if (_onColorNow <= 2)
				_handlerPrice = 500;
			else if (_onColorNow <= 4)
				_handlerPrice = 1000;
			else
				_handlerPrice = 2000;

			if (_playerCash < _handlerPrice) {
				string _cashString = (_handlerPrice - _playerCash).ToString ("n0");
				_txtWarningPop.text = "YOU STILL NEED [88BB33]" + _cashString + "[-] MORE CASH TO GET THIS.\\nDO YOU WANT TO BUY MORE CASH?";

				_tweenBG.PlayForward ();
				_tweenWarning.PlayForward ();
			} else {
				_txtIsEnablePop.text = "DO YOU WANT TO UNLOCK THIS COLOR FOR [88BB33]" + _handlerPrice.ToString ("n0") + "[-] CASH?";

				_tweenBG.PlayForward ();
				_tweenIsEnable.PlayForward ();
			}
			break;

		default:
			break;
		}
	}

	public void OnClickPopEvents(GameObject _gameObject){
		if (UICamera.activeTouches.Count > 1) return;

		switch (_gameObject.name) {
		
		case "BYesIsEnable":
			IsEnableHandler ();
			break;
		case "BNoIsEnable":
			_tweenBG.PlayReverse ();
			_tweenIsEnable.PlayReverse ();
			break;

		case "BYesWarning":
			// Answering yes to the warning swaps it for the IAP panel directly, without
			// RetrievingData, so prices show whatever the labels last held.
			_tweenWarning.PlayReverse ();
			_tweenIAP.PlayForward ();
			break;
		case "BNoWarning":
			_tweenBG.PlayReverse ();
			_tweenWarning.PlayReverse ();
			break;

		default:
			break;	
		}
	}
	#endregion

	/// <summary>
	/// Completes the confirmed purchase from _handlerValue and _handlerPrice: it deducts cash,
	/// updates and saves the vehicle file, then saves cash and reloads the truck from disk so the
	/// display matches what was written.
	/// </summary>
	void IsEnableHandler(){
		_playerCash -= _handlerPrice;

		switch (_handlerValue) {
		case 0:
			_truck._speedUpgrade++;
			// Each upgrade level adds 5 to the stat. All six stat and level keys are rewritten
			// together, so the file stays consistent with _truck.
			_truck._speed += 5;

			using (ES2Writer writer = ES2Writer.Create("Vehicle" + _trucks [_indexTruck]._truckIndex + ".bytes")) {
				writer.Write<int> (_truck._speed,"Speed");
				writer.Write<int> (_truck._power,"Power");
				writer.Write<int> (_truck._brake,"Brake");
				writer.Write<int> (_truck._speedUpgrade,"SpeedUpgrade");
				writer.Write<int> (_truck._powerUpgrade,"PowerUpgrade");
				writer.Write<int> (_truck._brakeUpgrade,"BrakeUpgrade");
				writer.Save ();
			}
			break;
		case 1:
			_truck._powerUpgrade++;
			_truck._power += 5;

			using (ES2Writer writer = ES2Writer.Create("Vehicle" + _trucks [_indexTruck]._truckIndex + ".bytes")) {
				writer.Write<int> (_truck._speed,"Speed");
				writer.Write<int> (_truck._power,"Power");
				writer.Write<int> (_truck._brake,"Brake");
				writer.Write<int> (_truck._speedUpgrade,"SpeedUpgrade");
				writer.Write<int> (_truck._powerUpgrade,"PowerUpgrade");
				writer.Write<int> (_truck._brakeUpgrade,"BrakeUpgrade");
				writer.Save ();
			}
			break;
		case 2:
			_truck._brakeUpgrade++;
			_truck._brake += 5;

			using (ES2Writer writer = ES2Writer.Create("Vehicle" + _trucks [_indexTruck]._truckIndex + ".bytes")) {
				writer.Write<int> (_truck._speed,"Speed");
				writer.Write<int> (_truck._power,"Power");
				writer.Write<int> (_truck._brake,"Brake");
				writer.Write<int> (_truck._speedUpgrade,"SpeedUpgrade");
				writer.Write<int> (_truck._powerUpgrade,"PowerUpgrade");
				writer.Write<int> (_truck._brakeUpgrade,"BrakeUpgrade");
				writer.Save ();
			}
			break;
		case 3:
			_truck._unlocked = true;
			using(ES2Writer writer = ES2Writer.Create("Vehicle" + _trucks [_indexTruck]._truckIndex + ".bytes"))
			{
				writer.Write<bool>(_truck._unlocked,"Unlocked");
				writer.Save();
			}
			// The bought truck also becomes the saved selection.
			_deactivateInstance.ChangeTruckLock (0);
			using(ES2Writer writer = ES2Writer.Create("PlayerData.bytes"))
			{
				writer.Write<int>(_indexTruck, "SelectedVehicle");
				writer.Save();
			}
			break;
		case 4:
			// A false colour flag means unlocked, matching the checks in ChangeColorBorder and
			// SetColorLocks.
			_truck._colors[_onColorNow] = false;
			using (ES2Writer writer = ES2Writer.Create("Vehicle" + _trucks [_indexTruck]._truckIndex + ".bytes")) {
				writer.Write<int> (_onColorNow,"SelectedColor");
				writer.Write<bool> (_truck._colors,"Colors");
				writer.Save ();
			}
			SetColorLocks (_onColorNow);
			SetColorLockI ();
			break;

		default:
			break;
		}

		_tweenBG.PlayReverse ();
		_tweenIsEnable.PlayReverse ();

		NGUITools.PlaySound (_audioSuccesPurchase, 1f, 1f);

		using (ES2Writer writer = ES2Writer.Create("PlayerData.bytes"))
		{
			writer.Write<int>(_playerCash, "Cash");
			writer.Save();
		}

		_txtPlayerCash.text = _playerCash.ToString ("n0");
		// Reloading from disk refreshes the upgrade prices and the locked or maxed buttons in
		// SetTruckValues.
		GetTruck (_trucks[_indexTruck]._truckIndex);
		SetTruckValues ();
	}

	#region IAP Functions

	/// <summary>
	/// Shows the retrieving window with animated dots. If the store is not initialized, it switches
	/// straight to the fail window; otherwise getIAPLocalizedData fills in prices and opens the
	/// panel.
	/// </summary>
	void RetrievingData ()
	{
		_widgetRetrieving.alpha = 1;
		_threeDotsRoutine = StartCoroutine(IThreeDots());

		bool _isInitialized = IAPManager.IsInitialized ();

		if (!_isInitialized) {
			//Control that loop end and Retrieving Window close
			StopCoroutine(_threeDotsRoutine);

			_widgetRetrieving.alpha = 0;
			_widgetRetrievingFail.alpha = 1;
			return;
		}else {
			StartCoroutine (getIAPLocalizedData ());
		}

	}

	IEnumerator getIAPLocalizedData() {

		int numberOfControls = 0;

		IAPProduct[] products = EM_Settings.InAppPurchasing.Products;

		// Reads the first six products configured in the EasyMobile settings, one per frame; their
		// order must match _txtIAPs, and fewer than six configured products would throw.
		for (int i = 0; i < 6; i++) {

			ProductMetadata data = IAPManager.GetProductLocalizedData(products[i].Name);

			if (data != null) {
				// The label shows the currency code followed directly by the localized price.
				_txtIAPs [i].text = data.isoCurrencyCode + string.Empty + data.localizedPrice;

				numberOfControls++;
			} 

			yield return null;
		}

		// The panel opens only if all six prices were returned; any missing one shows the fail
		// window instead.
		if (numberOfControls == 6) {
			StopCoroutine (_threeDotsRoutine);

			if (AdManager.IsAdRemoved ()) {
				_deactivateInstance.DeactivateObject (4);
			}
			if (ES2.Load<bool> ("CashDoubler")) {
				_deactivateInstance.DeactivateObject (3);
			}

			_widgetRetrieving.alpha = 0;
			_tweenIAP.PlayForward ();
		} else {
			//Control that loop end and Retrieving Window close
			StopCoroutine(_threeDotsRoutine);

			_widgetRetrieving.alpha = 0;
			_widgetRetrievingFail.alpha = 1;
		}

	}

	/// <summary>
	/// Cycles the label through "", ".", "..", "..." every 0.2 seconds until stopped; resetting to
	/// -1 makes the increment below return to 0.
	/// </summary>
	IEnumerator IThreeDots() {	
		int dotnumber = 0;

		while (true) {
			if (dotnumber == 0)
				_txtThreeDots.text = string.Empty;
			else if (dotnumber == 1)
				_txtThreeDots.text = ".";
			else if (dotnumber == 2)
				_txtThreeDots.text = "..";
			else {
				_txtThreeDots.text = "...";
				dotnumber = -1;
			}

			dotnumber++;
			yield return new WaitForSeconds (.2f);
		}
	}

	/// <summary>
	/// Runs every frame: it shows the watch-video control while a rewarded ad is ready and counts
	/// that ad as one more available gift.
	/// </summary>
	void Update () {
		_deactivateInstance.ChangeWatchVideo (AdManager.IsRewardedAdReady());

		_txtLittleInfo.text = AdManager.IsRewardedAdReady () ? (_giftNumber + 1).ToString () : _giftNumber.ToString ();
			
		//if purchaseProcess == true, so stop Update function!
		if (_beforePurchased) return;

		bool _isInitialized = IAPManager.IsInitialized ();

		if (_isInitialized) {		
			// Owned non-consumables are saved locally, so the buttons stay hidden even when the
			// store is not ready on later visits.
			if (IAPManager.IsProductOwned ("Cash Doubler")) {
				ES2.Save<bool> (true, "CashDoubler");
			}
			if (IAPManager.IsProductOwned ("Remove Ads")) {
				AdManager.RemoveAds ();
			}

			//If player removed Ads...In-App button deactivated
			if (AdManager.IsAdRemoved ()) {
				_deactivateInstance.DeactivateObject (4);
			}
			if (ES2.Load<bool> ("CashDoubler")) {
				_deactivateInstance.DeactivateObject (3);
			}

			_beforePurchased = true;
		}

	}

	#endregion

	#region Truck Controls
	/// <summary>
	/// Disables the left arrow on the first truck and the right arrow on the last. With one truck
	/// both are disabled.
	/// </summary>
	void SetArrows(){
		//to activate or deactivate the arrow buttons
		//								    if true ? then : else
		_buttonLeftArrow.isEnabled = _indexTruck == 0 ? false : true;
		_buttonRightArrow.isEnabled = _indexTruck == _trucks.Length - 1 ? false : true;
	}

	/// <summary>
	/// Loads every stored field of vehicle file i into _truck; i is a file number (_truckIndex),
	/// not a position in _trucks.
	/// </summary>
	void GetTruck(int i){
		using(ES2Reader reader = ES2Reader.Create("Vehicle" + i + ".bytes"))
		{
			_truck._unlocked = reader.Read<bool>("Unlocked");
			_truck._price = reader.Read<int>("Price");
			_truck._inGameMoney = reader.Read<bool>("InGameMoney");
			_truck._selectedColor = reader.Read<int>("SelectedColor");

			_truck._speed = reader.Read<int>("Speed");
			_truck._power = reader.Read<int>("Power");
			_truck._brake = reader.Read<int>("Brake");
			_truck._gear = reader.Read<int>("Gear");
			_truck._speedUpgrade = reader.Read<int>("SpeedUpgrade");
			_truck._powerUpgrade = reader.Read<int>("PowerUpgrade");
			_truck._brakeUpgrade = reader.Read<int>("BrakeUpgrade");
			_truck._maxSpeed = reader.Read<int>("MaxSpeed");
			_truck._maxPower = reader.Read<int>("MaxPower");
			_truck._maxBrake = reader.Read<int>("MaxBrake");
			_truck._upgradeConstant = reader.Read<int>("UpgradeC");

			_truck._colors = reader.ReadArray <bool> ("Colors");
		}
	}

	/// <summary>
	/// Fills the four stat rows; stats divide by 100 for the bar, and gear divides by 15.
	/// </summary>
	void SetTruckValues(){
		float _transformNumber = 0.0f;

		ChangeColorBorder (_truck._selectedColor);

		_txtTruckValues [0].text = _truck._speed.ToString ();
		_progressTruckValues [0].value = _truck._speed / 100.0f;
		// Speed 50, max level 5 and level 2 give (50 + 3×5) × 4.2 − 210 = 63, so the marker
		// position includes the levels still unbought.
		_transformNumber = (_truck._speed + ((_truck._maxSpeed - _truck._speedUpgrade) * 5)) * 4.2f - 210;
		_transformSticks [0].localPosition = new Vector3 (_transformNumber, 0.0f, 0.0f);

		_txtTruckValues [1].text = _truck._power.ToString ();
		_progressTruckValues [1].value = _truck._power / 100.0f;
		_transformNumber = (_truck._power+ ((_truck._maxPower - _truck._powerUpgrade) * 5)) * 4.2f - 210;
		_transformSticks [1].localPosition = new Vector3 (_transformNumber, 0.0f, 0.0f);

		_txtTruckValues [2].text = _truck._brake.ToString ();
		_progressTruckValues [2].value = _truck._brake / 100.0f;
		_transformNumber = (_truck._brake + ((_truck._maxBrake - _truck._brakeUpgrade) * 5)) * 4.2f - 210;
		_transformSticks [2].localPosition = new Vector3 (_transformNumber, 0.0f, 0.0f);

		_txtTruckValues [3].text = _truck._gear.ToString ();
		_progressTruckValues [3].value = _truck._gear / 15.0f;
		// Gear 0 places the stick at −210 and gear 15 at 210.
		_transformNumber = (_truck._gear) * 28 - 210;
		_transformSticks [3].localPosition = new Vector3 (_transformNumber, 0.0f, 0.0f);

		SetTruckUpgrades ();
	}

	/// <summary>
	/// A stat at its max level hides its upgrade button (objects 5–7); otherwise it shows the next
	/// price and keeps the button active (objects 0–2). The price formula matches OnClickUpgrades.
	/// </summary>
	void SetTruckUpgrades(){

		if (_truck._speedUpgrade == _truck._maxSpeed)
			_deactivateInstance.DeactivateObject (5);
		else {
			_txtSpeedUpgrade.text = (Mathf.Pow (2, _truck._speedUpgrade) * (_truck._upgradeConstant * 500)).ToString ();
			_deactivateInstance.ActivateObject (0);
		}

		if (_truck._powerUpgrade == _truck._maxPower)
			_deactivateInstance.DeactivateObject (6);
		else {
			_txtPowerUpgrade.text = (Mathf.Pow (2, _truck._powerUpgrade) * (_truck._upgradeConstant * 500)).ToString();
			_deactivateInstance.ActivateObject (1);
		}

		if (_truck._brakeUpgrade == _truck._maxBrake)
			_deactivateInstance.DeactivateObject (7);
		else {
			_txtBrakingUpgrade.text = (Mathf.Pow (2, _truck._brakeUpgrade) * (_truck._upgradeConstant * 500)).ToString ();
			_deactivateInstance.ActivateObject (2);
		}

	}

	/// <summary>
	/// Hides the current model, steps the index without going past either end, reloads and shows
	/// the new truck, then sets the lock state. Only unlocked trucks become the saved selection;
	/// trucks sold for in-game cash show their price, and the code does nothing for other trucks.
	/// </summary>
	public void ChangeTruck(bool _direction){
		NGUITools.SetActive (_trucks [_indexTruck]._truck, false);

		if (_direction) {
			if (_indexTruck < _trucks.Length - 1)
				_indexTruck++;
		} else {
			if (_indexTruck > 0)
				_indexTruck--;
		}

		SetArrows ();
		GetTruck (_trucks[_indexTruck]._truckIndex);
		SetTruckValues ();

		NGUITools.SetActive (_trucks [_indexTruck]._truck, true);

		if (_truck._unlocked) {
			_deactivateInstance.ChangeTruckLock (0);
			SetColorLockI ();

			using (ES2Writer writer = ES2Writer.Create("PlayerData.bytes"))
			{
				writer.Write<int>(_indexTruck, "SelectedVehicle");
				writer.Save();
			}
		} else if (_truck._inGameMoney) {
			_txtTruckPrice.text = _truck._price.ToString ("n0");
			_deactivateInstance.ChangeTruckLock (1);
		} else {
		}

	}

	/// <summary>
	/// Slides the highlight to colour slots spaced 88 units apart, from −308 for index 0 to 308 for
	/// index 7; any other index moves it to 0. It also previews the colour on the model.
	/// </summary>
	void ChangeColorBorder(int index){
		Vector3 _position = Vector3.zero;

		switch (index) {
		case 0:
			_position = new Vector3 (-308, 0.0f, 0.0f);
			break;
		case 1:
			_position = new Vector3 (-220, 0.0f, 0.0f);
			break;
		case 2:
			_position = new Vector3 (-132, 0.0f, 0.0f);
			break;
		case 3:
			_position = new Vector3 (-44, 0.0f, 0.0f);
			break;
		case 4:
			_position = new Vector3 (44, 0.0f, 0.0f);
			break;
		case 5:
			_position = new Vector3 (132, 0.0f, 0.0f);
			break;
		case 6:
			_position = new Vector3 (220, 0.0f, 0.0f);
			break;
		case 7:
			_position = new Vector3 (308, 0.0f, 0.0f);
			break;
		default:
			break;	
		}

		TweenPosition.Begin (_borderColors, 0.05f, _position);
		_onColorNow = index;

		SetColorLocks (index);
		_trucks [_indexTruck].ChangeColor (index);

		//If Locked will not saved.
		if (!_truck._colors [index]) {
			using (ES2Writer writer = ES2Writer.Create ("Vehicle" + _trucks [_indexTruck]._truckIndex + ".bytes")) {
				writer.Write<int> (_onColorNow, "SelectedColor");
				writer.Save ();
			}
		}
	}

	/// <summary>
	/// A locked colour shows its price and swaps Play for Paint, so the player cannot leave with a
	/// locked colour highlighted.
	/// </summary>
	void SetColorLocks(int _index){
		if (_truck._colors [_index]) {
			if (_index <= 2)
				_txtColorPrice.text = "500";
			else if (_index <= 4)
				_txtColorPrice.text = "1000";
			else
				_txtColorPrice.text = "2000";

			NGUITools.SetActive (_buttonPlay, false);
			NGUITools.SetActive (_buttonPaint, true);
		} else {
			NGUITools.SetActive (_buttonPaint, false);
			NGUITools.SetActive (_buttonPlay, true);
		}	
	}

	/// <summary>
	/// Lock sprite i tracks colour i + 1, so colour 0 has no lock icon; the sprite array must be
	/// one shorter than or equal to the colour array minus one.
	/// </summary>
	void SetColorLockI(){
		for (int i = 0; i < _spriteLocksColorI.Length; i++) {
			_spriteLocksColorI [i].enabled = _truck._colors [i + 1];
		}
	}

	#endregion

	#region In-App Purchase and Reward Ad Controls
	/// <summary>
	/// Consumable packs add cash; Cash Doubler and Remove Ads store their flag and hide their
	/// buttons. Every result shows the popup and saves cash.
	/// </summary>
	void PurchaseCompletedHandler (IAPProduct product) {
		int _cash = 0;

		_txtIAPHandles.fontSize = 22;

		switch (product.Name) {

		case "100 000 Cash":
			_cash = 100000;
			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]" + _cash.ToString("n0") + "[-] CASH";
			_playerCash += _cash;
			break;

		case "200 000 Cash":
			_cash = 200000;
			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]" + _cash.ToString("n0") + "[-] CASH";
			_playerCash += _cash;
			break;

		case "300 000 Cash":
			_cash = 300000;
			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]" + _cash.ToString("n0") + "[-] CASH";
			_playerCash += _cash;
			break;

		case "650 000 Cash":
			_cash = 650000;
			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]" + _cash.ToString("n0") + "[-] CASH";
			_playerCash += _cash;
			break;

		case "Cash Doubler":
			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]CASH DOUBLER[-]";
			_deactivateInstance.DeactivateObject (3);
			ES2.Save<bool>(true,"CashDoubler");
			break;

		case "Remove Ads":
			_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]REMOVE ADS[-]";
			_deactivateInstance.DeactivateObject (4);
			AdManager.RemoveAds ();
			break;
			
		default:
			break;
		}

		NGUITools.PlaySound (_audioSuccesPurchase, 1f, 1f);

		//complicated but....FOR BG TOUCH STILL WORKING
		_spriteBG.depth = 15;
		_widgetIAPHandles.alpha = 1;

		using (ES2Writer writer = ES2Writer.Create("PlayerData.bytes"))
		{
			writer.Write<int>(_playerCash, "Cash");
			writer.Save();
		}

		_txtPlayerCash.text = _playerCash.ToString ("n0");
	}

	void PurchaseFailedHandler (IAPProduct product) {

		_txtIAPHandles.fontSize = 24;

		_txtIAPHandles.text = "PURCHASE FAILED. PLEASE TRY AGAIN.";

		_spriteBG.depth = 15;
		_widgetIAPHandles.alpha = 1;
	}

	/// <summary>
	/// Each completed rewarded ad adds 500 cash, saves it, shows the popup and requests the next
	/// ad, so the watch option can return.
	/// </summary>
	void RewardedAdCompletedHandler (RewardedAdNetwork network, AdLocation location) {
		_txtIAPHandles.fontSize = 24;
		int _reward = 500;
		_txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE WON [88BB33]" + _reward.ToString("n0") + "[-] CASH";
		_playerCash += 500;

		using(ES2Writer writer = ES2Writer.Create ("PlayerData.bytes"))
		{
			writer.Write<int> (_playerCash,"Cash");
			writer.Save ();
		}	

		NGUITools.PlaySound (_audioSuccesPurchase, 1f, 1f);

		_txtPlayerCash.text = _playerCash.ToString("n0");

		//complicated but....FOR BG TOUCH STILL WORKING
		_spriteBG.depth = 15;
		_widgetIAPHandles.alpha = 1;

		AdManager.LoadRewardedAd ();
	}
	#endregion

	#region Music

	/// <summary>
	/// Reuses a music object named BGMUSIC if one exists, so returning to this scene does not start
	/// a second copy; a new one survives scene loads.
	/// </summary>
	void CreateBGMusic(){
		_bgMusicObj = GameObject.Find ("BGMUSIC");

		if (_bgMusicObj == null) {

			GameObject _Music = new GameObject ("BGMUSIC");
			_Music.transform.position = Vector3.zero;
			_Music.transform.rotation = Quaternion.identity;

			_Music.AddComponent<AudioSource> ();
			_Music.GetComponent<AudioSource> ().priority = 128;
			_Music.GetComponent<AudioSource> ().volume = 0.1f;
			_Music.GetComponent<AudioSource> ().clip = _bgMusic;
			_Music.GetComponent<AudioSource> ().loop = true;
			_Music.GetComponent<AudioSource> ().spatialBlend = 0;
			_Music.GetComponent<AudioSource> ().Play ();

			_bgMusicObj = _Music;

			DontDestroyOnLoad (_bgMusicObj);
		}
	}
		
	#endregion

	#region Gift and Scene Change Fuctions

	//Click new object async with widget. This function 1 click
	void ClickAsync(int level)	{
		_widgetLoading.alpha = 1.0f;

		StartCoroutine(LoadLevelWithBar(level));
	}

	/// <summary>
	/// Destroys the persistent music before loading, unlike ClickAsync.
	/// </summary>
	void ClickAsync2(int level) {
		//2 Click new object async with widget. This function 2 click
		Destroy (_bgMusicObj);
		_widgetLoading.alpha = 1.0f;

		StartCoroutine(LoadLevelWithBar(level));
	}

	/// <summary>
	/// Copies the load progress into the bar once per frame until the scene finishes loading.
	/// </summary>
	IEnumerator LoadLevelWithBar(int level)	{

		_async = SceneManager.LoadSceneAsync(level);

		while (!_async.isDone) {
			_progressBarLoading.value = _async.progress;
			yield return null;
		}
	}

	/// <summary>
	/// Saves cash before opening the link, so the reward is kept even if the app is paused or
	/// closed once the link opens.
	/// </summary>
	IEnumerator IGiftsClick(string _url) {

		using (ES2Writer writer = ES2Writer.Create("PlayerData.bytes"))
		{
			writer.Write<int>(_playerCash, "Cash");
			writer.Save();
		}

		Application.OpenURL (_url);
		yield return new WaitForSeconds (1f);

		NGUITools.PlaySound(_audioSuccesPurchase, 1f, 1f);

		_spriteBG.depth = 15;
		_widgetIAPHandles.alpha = 1;

		_txtPlayerCash.text = _playerCash.ToString ("n0");

	}
	#endregion

	/// <summary>
	/// Unsubscribes the same three handlers added in OnEnable.
	/// </summary>
	void OnDisable(){
		AdManager.RewardedAdCompleted -= RewardedAdCompletedHandler;
		IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
		IAPManager.PurchaseFailed -= PurchaseFailedHandler;
	}
}
