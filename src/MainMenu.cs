/*
 * Runs a game's main menu. Awake loads saved settings, claimed-gift flags, cash and experience
 * from Easy Save files, applies the audio and quality settings, and greys out buttons through
 * DeactivateItem for gifts already claimed or products already owned. Button handlers pick their
 * action from the clicked object's name: they slide panels with NGUI tweens, cycle settings, start
 * purchases, open reward links or begin an async scene load. Purchase and rewarded-ad events are
 * subscribed in OnEnable and removed in OnDisable. Those handlers add to _playerCash, write it to
 * PlayerData.bytes and show a shared result popup. Update refreshes the watch-video button every
 * frame and syncs the two non-consumable products once the store has initialized.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using EasyMobile;

public class MainMenu : MonoBehaviour
{
    private AsyncOperation      _async;                 // For Async Loading Level
    public AudioClip            _bgMusic;
    private GameObject          _bgMusicObj;
    /// <summary>
    /// In-memory cash total. Every handler that adds to it then writes it under the "Cash" tag of
    /// PlayerData.bytes and refreshes _txtPlayerCash.
    /// </summary>
    private int                 _playerCash;
    /// <summary>
    /// One flag per gift, where true means claimed. Indices 0 to 2 match the gift codes of
    /// DeactivateItem.DeactivateObject.
    /// </summary>
    private bool[]              _giftsLocks;
    /// <summary>
    /// Quality index; the settings button keeps it and _controllerValue in the range 0 to 2.
    /// </summary>
    private int                 _gfxValue;
    private int                 _controllerValue;
    /// <summary>
    /// Becomes true once Update has synced store ownership. After that, Update skips the store
    /// checks on every later frame.
    /// </summary>
    private bool                _beforePurchased;       // Control for IAPs
    /// <summary>
    /// True only when a result popup raised the backdrop itself. The popup's back button then hides
    /// the backdrop again; a backdrop already shown by an open panel stays visible.
    /// </summary>
    private bool                _IAPHandles2;
    /// <summary>
    /// Number of gifts not yet claimed. Update shows it plus one while a rewarded ad is ready; for
    /// example, two claimed with an ad ready shows "2".
    /// </summary>
    private int                 _giftNumber;
    /// <summary>
    /// Handle to the running dots animation, kept so StopThreeDots can end it.
    /// </summary>
    private Coroutine           _threeDotsRoutine;
    /// <summary>
    /// Serializable holder of button references, filled in the Inspector.
    /// </summary>
    public DeactivateItem       _deactivateInstance;
    // Labels
    public UIWidget             _widgetLoading;         // Loading widget     
    public UIProgressBar        _progressBarLoading;    // Loading progress bar
    public UILabel              _txtPlayerCash,
                                _txtExperience,
                                _txtLittleInfo;
    // Settings
    public UISlider             _sliderMusic;
    public UIToggle             _toogleMusic;
    public UIButton             _buttonController,
                                _buttonGFX;
    public UILabel              _txtController,
                                _txtGfx;
    public UISprite             _spriteBG;
    // IAPs
    public UIWidget             _widgetRetrieving,
                                _widgetRetrievingFail;
    public UILabel              _txtThreeDots;
    public UIWidget             _widgetIAPHandles;
    public UILabel              _txtIAPHandles;
    public UILabel[]            _txtIAPs;
    // Tween
    public TweenAlpha           _tweenBG;
    public TweenPosition        _tweenQ1,
                                _tweenQ2,
                                _tweenSettings,
                                _tweenGift,
                                _tweenIAP,
                                _tweenGiftRemark;
    /// <summary>
    /// False until the first Settings tap. That tap only shows the banner and interstitial and sets
    /// this flag, so the settings panel opens from the second tap on.
    /// </summary>
    private bool adsControl;

    public AudioClip _audioSuccesPurchase;

    /// <summary>
    /// LoadSettings must run first, because the audio lines below read the slider and toggle values
    /// it fills in.
    /// </summary>
    void Awake()
    {
        LoadSettings();

        // Audio Settings
        AudioListener.pause = !_toogleMusic.value;
        AudioListener.volume = _sliderMusic.value;
        // Refreshes the GFX and controller labels from the loaded values.
        ChangeSettingsValues();

        SetVariablesOnStart();

        CreateBGMusic();

        adsControl = false;
    }

    private void SetVariablesOnStart()
    {
        // The gift remark tween runs while the menu is idle. Opening a panel disables it and
        // closing one plays it again.
        _tweenGiftRemark.PlayForward();
        _beforePurchased = false;
        _IAPHandles2 = false;
        _giftNumber = 3;

        // This array is replaced by the saved one below, so the loop at the end of this method
        // follows the saved length.
        _giftsLocks = new bool[3];

        // Load Gifts
        using (ES2Reader reader2 = ES2Reader.Create("GameData.bytes"))
        {
            // Read without a tag, matching OnClickGift, which writes the whole array untagged.
            _giftsLocks = reader2.ReadArray<bool>();
        }

        // Load Cash
        using (ES2Reader reader = ES2Reader.Create("PlayerData.bytes"))
        {
            _playerCash = reader.Read<int>("Cash");
            _txtExperience.text = reader.Read<int>("Experience").ToString();
        }
        // "n0" adds group separators and drops decimals, for example 1234567 becomes "1,234,567"
        // under an English culture.
        _txtPlayerCash.text = _playerCash.ToString("n0");

        // Load Settings
        AudioListener.pause = !_toogleMusic.value;
        AudioListener.volume = _sliderMusic.value;
        // Applies the saved quality level, which the settings button keeps between 0 and 2.
        QualitySettings.SetQualityLevel(_gfxValue);

        // Code 5 disables the leaderboard, achievement, games and company buttons each time the
        // menu starts.
        _deactivateInstance.DeactivateObject(5);
        if (AdManager.IsAdRemoved())
        {
            _deactivateInstance.DeactivateObject(4);
        }
        if (ES2.Load<bool>("CashDoubler"))
        {
            _deactivateInstance.DeactivateObject(3);
        }
        // Each claimed gift disables its button and lowers the count. For example, flags {true,
        // false, true} leave _giftNumber at 1.
        for (int counter = 0; counter < _giftsLocks.Length; counter++)
        {
            if (_giftsLocks[counter])
            {
                _giftNumber--;
                _deactivateInstance.DeactivateObject(counter);
            }
        }
    }

    /// <summary>
    /// These are static events. Pairing them with OnDisable stops a disabled or destroyed menu from
    /// receiving callbacks.
    /// </summary>
    void OnEnable()
    {
        AdManager.RewardedAdCompleted += RewardedAdCompletedHandler;
        IAPManager.PurchaseCompleted += PurchaseCompletedHandler;
        IAPManager.PurchaseFailed += PurchaseFailedHandler;
    }

    /// <summary>
    /// Records each panel's current scene position as its tween start, so PlayReverse returns the
    /// panel there.
    /// </summary>
    void Start()
    {
        AdsManagement.Instance.ShowHideBanner(false);
        _tweenQ1.SetStartToCurrentValue();
        _tweenQ2.SetStartToCurrentValue();
        _tweenSettings.SetStartToCurrentValue();
        _tweenGift.SetStartToCurrentValue();
        _tweenIAP.SetStartToCurrentValue();
    }

    // All Buttons For Menu
    public void OnClickButtons(GameObject _gameobject)
    {
        // Ignores taps made while more than one touch is active, so multi-finger presses trigger
        // nothing.
        if (UICamera.activeTouches.Count > 1)
            return;

        // Routing depends on scene object names: a renamed button falls through to the default
        // case and does nothing.
        switch (_gameobject.name)
        {
            case "BPlay":
                // Loads the scene at build index 1 behind the loading bar.
                ClickAsync(1);
                break;

            case "BSettings":
                if(adsControl == false)
                {
                    AdsManagement.Instance.ShowHideBanner(true);
                    AdsManagement.Instance.ShowInterstitial();
                    adsControl = true;
                }
                else
                {
                    // Second and later taps open the settings panel.
                    _tweenGiftRemark.enabled = false;
                    _tweenBG.PlayForward();
                    _tweenSettings.PlayForward();
                }
                break;
                                
            case "BGifts":
                _tweenGiftRemark.enabled = false;
                _tweenBG.PlayForward();
                _tweenGift.PlayForward();
                break;

            case "BGiftBack":
                _tweenGiftRemark.Play();
                _tweenBG.PlayReverse();
                _tweenGift.PlayReverse();
                break;

            case "BIAPs":
                _tweenGiftRemark.enabled = false;
                _tweenBG.PlayForward();
                RetrievingData();
                break;

            case "BIAPBack":
                _tweenGiftRemark.Play();
                _tweenBG.PlayReverse();
                _tweenIAP.PlayReverse();
                break;

            // Closes the result popup. The backdrop depth goes back from the 15 the handlers set
            // to 10, and the backdrop is hidden only if the popup raised it.
            case "BIAPHandlesBack":
                _spriteBG.depth = 10;
                if (_IAPHandles2)
                {
                    _spriteBG.alpha = 0f;
                }
                _widgetIAPHandles.alpha = 0f;
                break;

            case "BRetrievingFailBack":
                _tweenGiftRemark.Play();
                _tweenBG.PlayReverse();
                _widgetRetrievingFail.alpha = 0f;
                break;

            case "BQuit":
                _tweenGiftRemark.enabled = false;
                // Chains the second quit tween to start when the first finishes.
                _tweenQ1.AddOnFinished(_tweenQ2.PlayForward);
                _tweenBG.PlayForward();
                _tweenQ1.PlayForward();
                break;

            case "Game1":
                // Opens a store page of another title.
                Application.OpenURL("market://details?id=com.examplestudio.rts.android");
                break;

            case "Game2":
                Application.OpenURL("market://details?id=com.examplestudio.zombiehospitalfree");
                break;

            case "BQuitYes":
                Application.Quit();
                break;

            case "BQuitNo":
                _tweenGiftRemark.Play();
                // Removing the chain means the first tween finishing its reverse does not start
                // the second one forward again.
                _tweenQ1.RemoveOnFinished(new EventDelegate(_tweenQ2.PlayForward));
                _tweenBG.PlayReverse();
                _tweenQ1.PlayReverse();
                _tweenQ2.PlayReverse();
                break;

            default:
                break;
        }
    }
    // All Buttons For Settings
    public void OnClickSettings(GameObject _gameObject)
    {
        if (UICamera.activeTouches.Count > 1)
            return;

        switch (_gameObject.name)
        {
            case "ButtonController":
                // Cycles 0, 1, 2 and back to 0, since 2 + 1 = 3 and 3 % 3 = 0. Only the label
                // changes here; the quality level is applied on save.
                _controllerValue++;
                _controllerValue = _controllerValue % 3; // Low Medium High 0:1:2
                ChangeSettingsValues();
                break;
                
            case "ButtonGFX":
                _gfxValue++;
                _gfxValue = _gfxValue % 3; // Low Medium High 0:1:2
                ChangeSettingsValues();
                break;
                
            // Volume changes at once only while above zero. Dragging to zero turns the toggle off
            // instead; the pause itself is applied on save or back.
            case "Slider":
                if(_sliderMusic.value > 0f)
                {
                    AudioListener.volume = _sliderMusic.value;
                }
                else
                {
                    _toogleMusic.value = false;
                }
                break;
                
            case "CheckBox":
                // The slider is visible only while music is on. Turning music back on with a zero
                // slider resets it to 0.5 so it does not return muted.
                NGUITools.SetActive(_sliderMusic.gameObject, _toogleMusic.value);
                if(_toogleMusic.value && _sliderMusic.value == 0f)
                {
                    _sliderMusic.value = 0.5f;
                }
                break;

            case "BSettingsSave":
                // Persists the settings file and applies audio and quality before the panel
                // closes.
                SaveEvent();
                AdsManagement.Instance.ShowHideBanner(false);
                _tweenGiftRemark.PlayForward();
                _tweenBG.PlayReverse();
                _tweenSettings.PlayReverse();
                break;

            case "BSettingsBack":
                AdsManagement.Instance.ShowHideBanner(false);
                // Back discards edits by reloading the file and reapplying audio from it.
                LoadSettings();
                ChangeSettingsValues();
                AudioListener.pause = !_toogleMusic.value;
                AudioListener.volume = _sliderMusic.value;
                _tweenGiftRemark.PlayForward();
                _tweenBG.PlayReverse();
                _tweenSettings.PlayReverse();
                break;

            default:
                break;
        }
    }
    // All Buttons for IAP
    public void OnClickIAP(GameObject _gameobject)
    {
        if (UICamera.activeTouches.Count > 1)
            return;

        // Maps button names to product names. The results arrive later through
        // PurchaseCompletedHandler or PurchaseFailedHandler.
        switch (_gameobject.name)
        {
            case "100tCash":
                IAPManager.Purchase("100 000 Cash");
                break;
            case "200tCash":
                IAPManager.Purchase("200 000 Cash");
                break;
            case "300tCash":
                IAPManager.Purchase("300 000 Cash");
                break;
            case "650tCash":
                IAPManager.Purchase("650 000 Cash");
                break;
            case "DoubleCash":
                IAPManager.Purchase("Cash Doubler");
                break;
            case "RemoveAds":
                IAPManager.Purchase("Remove Ads");
                break;
            default:
                break;
        }
    }
    // All Buttons for In Game Reward Video
    public void OnClickGift(GameObject _gameobject)
    {
        if (UICamera.activeTouches.Count > 1)
            return;

        int thecash = 0;
        // Gift popups use size 24; purchase popups set 22.
        _txtIAPHandles.fontSize = 24;
        switch (_gameobject.name)
        {
            case "ButtonFB":
                thecash = 1000;
                // Cash is added and saved straight away in IGiftsClick, but shown only after its
                // one-second wait.
                _playerCash += thecash;
                StartCoroutine(IGiftsClick("https://www.facebook.com/examplestudio/"));

                // The claim is saved at once, so the gift stays claimed even if the app closes
                // while the page is open.
                _giftsLocks[0] = true;
                // Save Gifts
                using (ES2Writer writer = ES2Writer.Create("GameData.bytes"))
                {
                    writer.Write(_giftsLocks);
                    writer.Save(false);
                }
                // NGUI color markup tints the amount, and "[-]" ends the tint.
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE WON [88BB33]" + thecash.ToString("n0") + "[-] CASH";
                _deactivateInstance.DeactivateObject(0);
                // Keeps the count shown by Update in step with the newly claimed gift.
                _giftNumber -= 1;
                break;
            case "ButtonYT":
                thecash = 1000;
                _playerCash += thecash;
                StartCoroutine(IGiftsClick("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID"));

                _giftsLocks[1] = true;
                // Save Gifts
                using (ES2Writer writer = ES2Writer.Create("GameData.bytes"))
                {
                    writer.Write(_giftsLocks);
                    writer.Save(false);
                }
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE WON [88BB33]" + thecash.ToString("n0") + "[-] CASH";
                _deactivateInstance.DeactivateObject(1);
                _giftNumber -= 1;
                break;
            case "ButtonRate":
                thecash = 3000;
                _playerCash += thecash;
                StartCoroutine(IGiftsClick("market://details?id=com.examplestudio.rts2"));

                _giftsLocks[2] = true;
                // Save Gifts
                using (ES2Writer writer = ES2Writer.Create("GameData.bytes"))
                {
                    writer.Write(_giftsLocks);
                    writer.Save(false);
                }
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE WON [88BB33]" + thecash.ToString("n0") + "[-] CASH";
                _deactivateInstance.DeactivateObject(2);
                _giftNumber -= 1;
                break;
            case "ButtonWatch":
                // Only requests the ad. Cash is granted in RewardedAdCompletedHandler when the ad
                // finishes.
                AdManager.ShowRewardedAd();
                break;

            default:
                break;
        }
    }
    public void OnClickPrivacy()
    {
        Application.OpenURL("https://examplestudio.example/document/privacypolicy.pdf");
    }

    // For Retrieving Datas
    private void RetrievingData()
    {
        _widgetRetrieving.alpha = 1f;
        StopThreeDots();
        _threeDotsRoutine = StartCoroutine(IThreeDots());
        // Step 1 -- Check Is Initialized
        bool isInitialized = IAPManager.IsInitialized();
        if(isInitialized == false)
        {
            StopThreeDots();
            _widgetRetrieving.alpha = 0f;
            _widgetRetrievingFail.alpha = 1f;
            return;
        }

        StartCoroutine(getIAPLocalizedData());
    }

    /// <summary>
    /// The null check lets callers stop the animation whether or not it is running. Clearing the
    /// handle makes a second call do nothing.
    /// </summary>
    private void StopThreeDots()
    {
        if (_threeDotsRoutine != null)
        {
            StopCoroutine(_threeDotsRoutine);
            _threeDotsRoutine = null;
        }
    }

    /// <summary>
    /// Reads the first six configured products in order, so product i fills label _txtIAPs[i]. The
    /// settings order must match the label order. It yields one frame per product.
    /// </summary>
    IEnumerator getIAPLocalizedData()
    {
        int numberOfControls = 0;

        IAPProduct[] products = EM_Settings.InAppPurchasing.Products;

        for (int i = 0; i < 6; i++)
        {
            var data = IAPManager.GetProductLocalizedData(products[i].Name);

            if (data != null)
            {
                // Code and price are joined with nothing between them, for example "USD" and
                // "0.99" give "USD0.99".
                _txtIAPs[i].text = data.isoCurrencyCode + string.Empty + data.localizedPrice;
                numberOfControls++;
            }

            yield return null;
        }

        // The shop panel slides in only if all six prices came back; any missing one shows the
        // failure widget instead.
        if (numberOfControls == 6)
        {
            StopThreeDots();
            // Re-marks owned non-consumables before the panel becomes visible.
            if (AdManager.IsAdRemoved())
            {
                _deactivateInstance.DeactivateObject(4);
            }
            if (ES2.Load<bool>("CashDoubler"))
            {
                _deactivateInstance.DeactivateObject(3);
            }
            _widgetRetrieving.alpha = 0f;
            _tweenIAP.PlayForward();
        }
        else
        {
            StopThreeDots();
            _widgetRetrieving.alpha = 0f;
            _widgetRetrievingFail.alpha = 1f;
        }
    }
    // For Three Dots
    IEnumerator IThreeDots()
    {
        int dotnumber = 0;

        while (true)
        {
            if (dotnumber == 0)
            {
                _txtThreeDots.text = string.Empty;
            }
            else if (dotnumber == 1)
            {
                _txtThreeDots.text = ".";
            }
            else if (dotnumber == 2)
            {
                _txtThreeDots.text = "..";
            }
            else
            {
                _txtThreeDots.text = "...";
                dotnumber = -1;
            }
            dotnumber++;
            yield return new WaitForSeconds(0.2f);
        }
    }

    void Update()
    {
        // Runs every frame, so the watch button follows ad readiness as soon as an ad loads or is
        // used.
        _deactivateInstance.ChangeWatchVideo(AdManager.IsRewardedAdReady());
        // Gift number control
        _txtLittleInfo.text = AdManager.IsRewardedAdReady() ? (_giftNumber + 1).ToString() : (_giftNumber.ToString());

        if (_beforePurchased)
        {
            return;
        }

        // Start Control
        bool isInitialized = IAPManager.IsInitialized();
        if (isInitialized)
        {
            if(IAPManager.IsProductOwned("Cash Doubler"))
            {
                // Persists the doubler flag so the later ES2.Load checks find it.
                ES2.Save(true, "CashDoubler");
            }
            if(IAPManager.IsProductOwned("Remove Ads"))
            {
                AdManager.RemoveAds();
            }
            if (AdManager.IsAdRemoved())
            {
                _deactivateInstance.DeactivateObject(4);
            }
            if (ES2.Load<bool>("CashDoubler"))
            {
                _deactivateInstance.DeactivateObject(3);
            }
            _beforePurchased = true;
        }
    }
    // For IAP Manager
    void PurchaseCompletedHandler(IAPProduct product)
    {
        _IAPHandles2 = false;
        int thecash = 0;
        _txtIAPHandles.fontSize = 22;
        switch (product.Name)
        {
            case "100 000 Cash":
                thecash = 100000;
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]" + thecash.ToString("n0") + "[-] CASH";
                _playerCash += thecash;
                break;
            case "200 000 Cash":
                thecash = 200000;
                _playerCash += thecash;
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]" + thecash.ToString("n0") + "[-] CASH";
                break;
            case "300 000 Cash":
                thecash = 300000;
                _playerCash += thecash;
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]" + thecash.ToString("n0") + "[-] CASH";               
                break;
            case "650 000 Cash":
                thecash = 650000;
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]" + thecash.ToString("n0") + "[-] CASH";
                _playerCash += thecash;
                break;
            case "Cash Doubler":
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]CASH DOUBLER[-]";
                _deactivateInstance.DeactivateObject(3);
                ES2.Save(true, "CashDoubler");
                break;
            case "Remove Ads":
                _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE PURCHASED [88BB33]REMOVE ADS[-]";
                _deactivateInstance.DeactivateObject(4);
                AdManager.RemoveAds();
                break;
            default:
                break;
        }

        NGUITools.PlaySound(_audioSuccesPurchase, 1f, 1f);
        // A backdrop alpha below 0.5 means no panel is showing it, so the popup shows it at 0.85
        // and records that in _IAPHandles2.
        if(_spriteBG.alpha < 0.5f)
        {
            _spriteBG.alpha = 0.85f;
            _IAPHandles2 = true;
        }
        // Raises the backdrop's draw depth while the popup is up; the popup's back button returns
        // it to 10.
        _spriteBG.depth = 15;
        _widgetIAPHandles.alpha = 1f;

        // Save Cash
        using (ES2Writer writer = ES2Writer.Create("PlayerData.bytes"))
        {
            writer.Write(_playerCash, "Cash");
            writer.Save();
        }

        // Write player cashs
        _txtPlayerCash.text = _playerCash.ToString("n0");
    }
    // For IAP Manager
    void PurchaseFailedHandler(IAPProduct product)
    {
        _IAPHandles2 = false;
        _txtIAPHandles.fontSize = 24;
        _txtIAPHandles.text = "PURCHASE FAILED. PLEASE TRY AGAIN.";
        if (_spriteBG.alpha < 0.5f)
        {
            _spriteBG.alpha = 0.85f;
            _IAPHandles2 = true;
        }
        _spriteBG.depth = 15;
        _widgetIAPHandles.alpha = 1f;
    }
    // For Ads Manager
    void RewardedAdCompletedHandler(RewardedAdNetwork network, AdLocation location)
    {
        _txtIAPHandles.fontSize = 24;
        int thecash = 500;
        _txtIAPHandles.text = "CONGRATULATIONS!  YOU HAVE WON [88BB33]" + thecash.ToString("n0") + "[-] CASH";
        _playerCash += 500;

        using (ES2Writer writer = ES2Writer.Create("PlayerData.bytes"))
        {
            writer.Write(_playerCash, "Cash");
            writer.Save();
        }

        NGUITools.PlaySound(_audioSuccesPurchase, 1f, 1f);
        _txtPlayerCash.text = _playerCash.ToString("n0");
        _spriteBG.depth = 15;
        _widgetIAPHandles.alpha = 1f;
        // Requests the next ad, so Update can enable the watch button again once it is ready.
        AdManager.LoadRewardedAd();
    }

    /// <summary>
    /// Looks up the music object by name and creates it only when it is missing. DontDestroyOnLoad
    /// keeps it across scene loads, so returning to the menu reuses the playing object instead of
    /// starting a second one.
    /// </summary>
    void CreateBGMusic()
    {
        _bgMusicObj = GameObject.Find("BGMUSIC");
        if (_bgMusicObj == null)
        {
            _bgMusicObj = new GameObject("BGMUSIC");
            _bgMusicObj.transform.position = Vector3.zero;
            _bgMusicObj.transform.rotation = Quaternion.identity;

            _bgMusicObj.AddComponent<AudioSource>();
            _bgMusicObj.GetComponent<AudioSource>().priority = 128;
            _bgMusicObj.GetComponent<AudioSource>().volume = 0.1f;
            _bgMusicObj.GetComponent<AudioSource>().clip = _bgMusic;
            _bgMusicObj.GetComponent<AudioSource>().loop = true;
            _bgMusicObj.GetComponent<AudioSource>().spatialBlend = 0f; // 2D Sound
            _bgMusicObj.GetComponent<AudioSource>().Play();
            DontDestroyOnLoad(_bgMusicObj);
        }
    }

    /// <summary>
    /// Reads four untagged values in sequence: float, int, int, bool. The order must match
    /// SaveEvent's writes.
    /// </summary>
    void LoadSettings()
    {
        using (ES2Reader reader = ES2Reader.Create("Settings.bytes"))
        {
            _sliderMusic.value = reader.Read<float>();
            _gfxValue = reader.Read<int>();
            _controllerValue = reader.Read<int>();
            _toogleMusic.value = reader.Read<bool>();
        }
    }

    /// <summary>
    /// Any value other than 0 or 1 shows the last option, HIGH or TILT.
    /// </summary>
    void ChangeSettingsValues()
    {
        if (_gfxValue == 0)
        {
            _txtGfx.text = "LOW";
        }
        else if (_gfxValue == 1)
        {
            _txtGfx.text = "MEDIUM";
        }
        else
        {
            _txtGfx.text = "HIGH";
        }

        if (_controllerValue == 0)
        {
            _txtController.text = "STEERING";
        }
        else if (_controllerValue == 1)
        {
            _txtController.text = "BUTTONS";
        }
        else
        {
            _txtController.text = "TILT";
        }
    }

    /// <summary>
    /// Writes in the same order LoadSettings reads, then applies audio and quality.
    /// </summary>
    void SaveEvent()
    {
        using (ES2Writer writer = ES2Writer.Create("Settings.bytes"))
        {
            writer.Write(_sliderMusic.value);
            writer.Write(_gfxValue);
            writer.Write(_controllerValue);
            writer.Write(_toogleMusic.value);
            writer.Save(false);
        }

        AudioListener.pause = !_toogleMusic.value;
        AudioListener.volume = _sliderMusic.value;
        QualitySettings.SetQualityLevel(_gfxValue);
    }

    // Loading Level
    private void ClickAsync(int level)
    {
        // Shows the loading widget before the load starts, so the bar is visible from the first
        // frame.
        _widgetLoading.alpha = 1f;
        StartCoroutine(LoadLevelWithBar(level));
    }

    private IEnumerator LoadLevelWithBar(int level)
    {
        _async = SceneManager.LoadSceneAsync(level);

        // Copies the load progress into the bar each frame until the scene load is done.
        while (!_async.isDone)
        {
            _progressBarLoading.value = _async.progress;
            yield return null;
        }
    }

    /// <summary>
    /// Saves cash before the page opens, then waits one second before showing the reward popup.
    /// </summary>
    IEnumerator IGiftsClick(string _url)
    {
        // Save Cash
        using (ES2Writer writer = ES2Writer.Create("PlayerData.bytes"))
        {
            writer.Write(_playerCash, "Cash");
            writer.Save();
        }

        // The cash is already on disk before the app leaves for the page.
        Application.OpenURL(_url);
        // The popup and label update wait one second. If the object is destroyed or deactivated
        // first, the coroutine stops and they never run.
        yield return new WaitForSeconds(1f);

        NGUITools.PlaySound(_audioSuccesPurchase, 1f, 1f);
        _spriteBG.depth = 15;
        _widgetIAPHandles.alpha = 1f;

        // Write player cashs
        _txtPlayerCash.text = _playerCash.ToString("n0");
    }

    /// <summary>
    /// Mirrors OnEnable, removing the same three handlers.
    /// </summary>
    void OnDisable()
    {
        AdManager.RewardedAdCompleted -= RewardedAdCompletedHandler;
        IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
        IAPManager.PurchaseFailed -= PurchaseFailedHandler;
    }
}

/// <summary>
/// Groups menu buttons and sprites so MainMenu can change them with one call.
/// </summary>
[System.Serializable]
public class DeactivateItem
{ 
    public UIButton _buttonFacebook;
    public UISprite _spriteFacebook,
                    _okayFacebook;
    public UIButton _buttonYoutube;
    public UISprite _spriteYoutube,
                    _okayYoutube;
    public UIButton _buttonRate;
    public UISprite _spriteRate,
                    _okayRate;
    public UIButton _buttonWatch;
    public UISprite _spriteWatch;
    public UILabel  _labelWatch;
    public UIButton _buttonCashDoubler;
    public UISprite _okayCashDoubler;
    public UILabel  _labelCashDoubler;
    public UIButton _buttonRemoveAds;
    public UISprite _okayRemoveAds;
    public UILabel  _labelRemoveAds;
    public UIButton _buttonCompany,
                    _buttonLeaderboard,
                    _buttonAchivement,
                    _buttonGames,
                    _buttonRemoveAdsMain;
    public UISprite _okayRemoveAdsMain;

    /// <summary>
    /// Codes 0 to 2 are the gifts, matching _giftsLocks indices; 3 is the cash doubler; 4 is
    /// remove-ads, on both the shop button and the main button; 5 is the group of main menu
    /// buttons. Any other code does nothing. Repeated calls leave the same state, which matters
    /// because codes 3 and 4 are applied from several places.
    /// </summary>
    public void DeactivateObject(int objectType)
    {
        switch (objectType)
        {
            case 0: // ButtonFB
                _buttonFacebook.isEnabled = false;
                _spriteFacebook.color = Color.white;
                _okayFacebook.enabled = true;
                break;
            case 1: // ButtonYT
                _buttonYoutube.isEnabled = false;
                _spriteYoutube.color = Color.white;
                _okayYoutube.enabled = true;
                break;
            case 2: // ButtonRate
                _buttonRate.isEnabled = false;
                _spriteRate.color = Color.white;
                _okayRate.enabled = true;
                break;
            case 3: // ButtonCashDoubler
                _buttonCashDoubler.isEnabled = false;
                _okayCashDoubler.enabled = true;
                _labelCashDoubler.text = "Purchased";
                break;
            case 4: // ButtonRemoveAds
                _buttonRemoveAds.isEnabled = false;
                _buttonRemoveAdsMain.isEnabled = false;
                _okayRemoveAds.enabled = true;
                _okayRemoveAdsMain.enabled = true;
                _labelRemoveAds.text = "Purchased";
                break;
            case 5:
                _buttonLeaderboard.isEnabled = false;
                _buttonAchivement.isEnabled = false;
                _buttonGames.isEnabled = false;
                _buttonCompany.isEnabled = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called every frame from Update. When ready, the button is enabled and tinted with the set
    /// color and the label is hidden. Otherwise the button is disabled and white and the label
    /// shows.
    /// </summary>
    public void ChangeWatchVideo(bool _onOff)
    {
        if (_onOff)
        {
            _spriteWatch.color = new Color(126f / 255f, 204f / 255f, 1, 1);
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
}
