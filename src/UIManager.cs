/*
 * Runs the in-game overlay for a driven vehicle: pause and settings panels, fuel and job prompts,
 * the end-of-job payout screen, ads, purchases and scene loading. Each panel is a tween that is
 * shown by playing forward and hidden by playing in reverse. Whether a tween's onFinished list
 * holds a deactivate callback decides if the panel switches itself off when its tween ends, so
 * show paths remove that callback and hide paths add it. Buttons reach OnClickPause by object
 * name, while the public methods are entry points for fuel, job and finish events. Pausing and the
 * finish screen set Time.timeScale and AudioListener.pause together, and settings travel through a
 * file whose write order and read order must match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using EasyMobile;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Dashboard input component on the same object; its currentCarController and Fuel feed the
    /// fuel prices and the engine checks.
    /// </summary>
    RCC_DashboardInputs _inputs;

    [HideInInspector]
    public bool inTriggerFuel;
    [HideInInspector]
    public bool inJobs;

    /// <summary>
    /// Set by EmptyFuel when the tank ran dry. It makes PlayFuel keep the doubled-price text and
    /// makes TakeFuel charge twice. PlayFuel or ChangeFuelTween clears it.
    /// </summary>
    bool isEmpty;

    public UIWidget _widgetLoading;
    public UIProgressBar _progressBarLoading;
    AsyncOperation _async;
    public AudioClip _transitions, _cashClip;
    public HUDText _htCashInfo;

    public UISlider _sliderMusic;
    public UIToggle _toogleMusic;

    public UILabel _txtController;
    /// <summary>
    /// _controllerValue cycles through 0, 1 and 2 for steering wheel, buttons and tilt. _gfxValue
    /// is only carried between the settings file read and write here.
    /// </summary>
    int _controllerValue, _gfxValue;

    public GameObject _buttonFuelTake, _buttonFuelTOff;
    public UILabel _txtFuel;

    public TweenPosition _tweenFuel, _tweenPauseScreen, _tweenSettings, _tweenConnect, _tweenDeconnect, _tweenEngineWarning;
    public UILabel _txtEngineWarning;
    public TweenAlpha _tweenBG;
    public TweenAlpha _tweenJobs;
    public TweenAlpha _tweenFinish, _tweenCont1, _tweenCont2, _tweenCont3, _tweenTotalCash;
    public TweenPosition _tweenButtons, _tweenLastClick;
    public GameObject _finish, _lastClick1, _lastClick2, _totalClick1, _totalClick2;

    public UILabel _txtExperience, _txtJobPrice, _txtJobPriceResult, _txtCargo, _txtCargoResult, _txtDoubleCash, _txtTotalCash;
    /// <summary>
    /// Payout last computed by playFinish. The rewarded-ad handler adds its bonus to this value for
    /// the total label, and it stays 0 until playFinish runs.
    /// </summary>
    int _totalCash;

    public UISprite fader;
    /// <summary>
    /// Seconds the opening fade from black takes.
    /// </summary>
    public float fadeTime;

    void Awake()
    {
        _inputs = GetComponent<RCC_DashboardInputs>();
        // Settings load first so the controller label, the listener volume and pause state, and
        // the steering flags all start from the saved values.
        LoadSettings();
        ChangeSettingsValues();
        AudioListener.pause = !_toogleMusic.value;
        // Registers the deactivate callbacks so every panel starts in its hidden state, where
        // reversing a tween also switches its object off.
        SetOnFinihesFirst();
    }

    void Start()
    {
        // The banner stays hidden while driving and is shown only on the pause and finish screens.
        AdsManagement.Instance.ShowHideBanner(false);
        // Recording each tween's current transform as its start makes PlayReverse return the panel
        // to where it was placed in the scene.
        _tweenFuel.SetStartToCurrentValue();
        _tweenPauseScreen.SetStartToCurrentValue();
        _tweenSettings.SetStartToCurrentValue();
        _tweenConnect.SetStartToCurrentValue();
        _tweenDeconnect.SetStartToCurrentValue();
        _tweenEngineWarning.SetStartToCurrentValue();

        _tweenButtons.SetStartToCurrentValue();
        _tweenLastClick.SetStartToCurrentValue();

        StartCoroutine(FadeToClear());
    }

    void OnEnable()
    {
        // These subscriptions to static events are paired with removals in OnDisable, so a
        // disabled or destroyed manager is not called by later ad or purchase results.
        AdManager.RewardedAdCompleted += RewardedAdCompletedHandler; // Watch reklamı
        IAPManager.PurchaseCompleted += PurchaseCompletedHandler; // IAP satın alma
        IAPManager.PurchaseFailed += PurchaseFailedHandler;
    }

    IEnumerator FadeToClear() // Geçişlerdeki fade için
    {
        fader.gameObject.SetActive(true);
        fader.color = Color.black;

        // Progress rises by rate per second, so the fade lasts fadeTime seconds. With fadeTime
        // 0.5, rate is 2, and a 60 fps frame adds about 0.033. It uses scaled time, so it only
        // advances while Time.timeScale is above zero.
        float rate = 1.0f / fadeTime;
        float progress = 0.0f;

        while (progress < 1.0f)
        {
            fader.color = Color.Lerp(Color.black, Color.clear, progress);
            progress += rate * Time.deltaTime;
            yield return null;
        }

        // The loop can exit with progress above 1, so the final colour is set explicitly before
        // the fader is switched off.
        fader.color = Color.clear;
        fader.gameObject.SetActive(false);
        NGUITools.SetActive(fader.gameObject, false);
    }

    void SetOnFinihesFirst()
    {
        // Each check keeps at most one deactivate callback per tween; without it, a second call
        // would queue a duplicate callback.
        if (_tweenBG.onFinished.Count == 0)
        {
            _tweenBG.AddOnFinished(() => SetActiveOnFinish(_tweenBG.gameObject));
        }
        if (_tweenJobs.onFinished.Count == 0)
        {
            _tweenJobs.AddOnFinished(() => SetActiveOnFinish(_tweenJobs.gameObject));
        }
        if (_tweenPauseScreen.onFinished.Count == 0)
        {
            _tweenPauseScreen.AddOnFinished(() => SetActiveOnFinish(_tweenPauseScreen.gameObject));
        }
        if (_tweenSettings.onFinished.Count == 0)
        {
            _tweenSettings.AddOnFinished(() => SetActiveOnFinish(_tweenSettings.gameObject));
        }
        if (_tweenConnect.onFinished.Count == 0)
        {
            _tweenConnect.AddOnFinished(() => SetActiveOnFinish(_tweenConnect.gameObject));
        }
        if (_tweenDeconnect.onFinished.Count == 0)
        {
            _tweenDeconnect.AddOnFinished(() => SetActiveOnFinish(_tweenDeconnect.gameObject));
        }
        if (_tweenEngineWarning.onFinished.Count == 0)
        {
            _tweenEngineWarning.AddOnFinished(() => SetActiveOnFinish(_tweenEngineWarning.gameObject));
        }
        if (_tweenFuel.onFinished.Count == 0)
        {
            _tweenFuel.AddOnFinished(() => SetActiveOnFinish(_tweenFuel.gameObject));
        }
    }

    public void OnClickPause(GameObject _gameObject) // Pause butonları
    {
        if (UICamera.activeTouches.Count > 1) // Çoklu touch engelleme
            return;

        // Buttons are told apart only by GameObject name, so renaming a button in the scene sends
        // it to the default case, which does nothing.
        switch (_gameObject.name) // Button adı
        {
            case "BPause":

                AdsManagement.Instance.ShowHideBanner(true);

                NGUITools.SetActive(_tweenBG.gameObject, true);
                NGUITools.SetActive(_tweenPauseScreen.gameObject, true);

                // Removing the callback lets the background and pause panels stay active after
                // they finish playing forward.
                if (_tweenBG.onFinished.Count == 1)
                {
                    _tweenBG.RemoveOnFinished(_tweenBG.onFinished[0]);
                }
                if (_tweenPauseScreen.onFinished.Count == 1)
                {
                    _tweenPauseScreen.RemoveOnFinished(_tweenPauseScreen.onFinished[0]);
                }
                _tweenBG.PlayForward();
                _tweenPauseScreen.PlayForward();

                // With music on, the listener is paused along with the game, and the transition
                // sound is flagged to play through that pause. With music off, the listener state
                // is left as it was.
                if (_toogleMusic.value)
                {
                    AudioListener.pause = true;
                    NGUITools.PlaySound(_transitions).ignoreListenerPause = true;
                }

                // A time scale of zero freezes physics and scaled-time updates until BContinue,
                // BMainMenu or BRestart sets it back to 1.
                Time.timeScale = 0;

                break;
            case "BContinue":

                AdsManagement.Instance.ShowHideBanner(false);

                if (_tweenBG.onFinished.Count == 0)
                    _tweenBG.AddOnFinished(() => SetActiveOnFinish(_tweenBG.gameObject));
                if (_tweenPauseScreen.onFinished.Count == 0)
                    _tweenPauseScreen.AddOnFinished(() => SetActiveOnFinish(_tweenPauseScreen.gameObject));
                _tweenBG.PlayReverse();
                _tweenPauseScreen.PlayReverse();

                NGUITools.PlaySound(_transitions);

                // Resumes audio only when the music toggle is on, matching Awake.
                AudioListener.pause = !_toogleMusic.value;

                Time.timeScale = 1;

                break;
            case "BSettings":

                NGUITools.SetActive(_tweenSettings.gameObject, true);

                // The pause panel gets its callback so it hides itself after reversing, while the
                // settings panel loses its callback so it stays up.
                if (_tweenPauseScreen.onFinished.Count == 0)
                    _tweenPauseScreen.AddOnFinished(() => SetActiveOnFinish(_tweenPauseScreen.gameObject));
                if (_tweenSettings.onFinished.Count == 1)
                {
                    _tweenSettings.RemoveOnFinished(_tweenSettings.onFinished[0]);
                }
                _tweenPauseScreen.PlayReverse();
                _tweenSettings.PlayForward();

                NGUITools.PlaySound(_transitions);

                break;
            case "ButtonController":

                // The index wraps through three modes: from 2, adding 1 gives 3, and 3 % 3 is 0.
                // Only the label changes here; the steering flags change when the settings are
                // saved or reloaded.
                _controllerValue++;
                _controllerValue %= 3;
                ChangeSettingsValues();

                break;
            case "Slider":

                // A zero slider turns the music toggle off instead of setting the volume to zero,
                // so the last non-zero volume stays on the listener.
                if (_sliderMusic.value > 0)
                    AudioListener.volume = _sliderMusic.value;
                else
                    _toogleMusic.value = false;

                break;
            case "CheckBox":

                // Hides the slider while music is off. When music is switched on with the slider
                // at zero, the slider is given 0.5 so it starts above zero.
                NGUITools.SetActive(_sliderMusic.gameObject, _toogleMusic.value);

                if (_toogleMusic.value && _sliderMusic.value == 0)
                {
                    _sliderMusic.value = .5f;
                }

                break;
            case "BSettingsSave":

                // Saving persists the panel values and applies the volume and steering mode at
                // once, before the pause panel returns.
                SaveEvent();

                NGUITools.SetActive(_tweenPauseScreen.gameObject, true);

                if (_tweenSettings.onFinished.Count == 0)
                    _tweenSettings.AddOnFinished(() => SetActiveOnFinish(_tweenSettings.gameObject));
                if (_tweenPauseScreen.onFinished.Count == 1)
                {
                    _tweenPauseScreen.RemoveOnFinished(_tweenPauseScreen.onFinished[0]);
                }
                _tweenSettings.PlayReverse();
                _tweenPauseScreen.PlayForward();

                // The transition sound plays through the listener pause only when music is on,
                // which is the case in which BPause paused the listener.
                NGUITools.PlaySound(_transitions).ignoreListenerPause = _toogleMusic.value;

                break;
            case "BSettingsBack":

                // Reloading from the file discards unsaved slider, toggle and controller edits
                // before the label is refreshed.
                LoadSettings();
                ChangeSettingsValues();

                NGUITools.SetActive(_tweenPauseScreen.gameObject, true);

                if (_tweenSettings.onFinished.Count == 0)
                    _tweenSettings.AddOnFinished(() => SetActiveOnFinish(_tweenSettings.gameObject));
                if (_tweenPauseScreen.onFinished.Count == 1)
                {
                    _tweenPauseScreen.RemoveOnFinished(_tweenPauseScreen.onFinished[0]);
                }
                _tweenSettings.PlayReverse();
                _tweenPauseScreen.PlayForward();

                NGUITools.PlaySound(_transitions).ignoreListenerPause = _toogleMusic.value;

                break;
            case "BMainMenu":

                // The pause screen leaves timeScale at 0, so it is reset before the scene load
                // begins. Build index 0 is loaded for the main menu and 2 for a restart.
                Time.timeScale = 1;

                ClickAsync(0);

                break;
            case "BRestart":

                Time.timeScale = 1;

                ClickAsync(2);

                break;
            case "Game":
                Application.OpenURL("market://details?id=com.example.truckgame");

                break;
            case "Watch":

                // The reward arrives later through RewardedAdCompletedHandler, not here.
                AdManager.ShowRewardedAd();

                break;
            case "DoubleCash":

                // A successful purchase arrives through PurchaseCompletedHandler, which stores the
                // CashDoubler flag that playFinish reads.
                IAPManager.Purchase("Cash Doubler");

                break;
            default:
                break;
        }
    }

    void SaveEvent() // Ayar değerlerini kayıt ediyoruz
    {
        // Values are written by position, so LoadSettings must read float, int, int, bool in this
        // same order. Adding a value means changing both methods together.
        ES2Writer _writer = ES2Writer.Create("Settings.bytes");

        _writer.Write(_sliderMusic.value);
        _writer.Write(_gfxValue);
        _writer.Write(_controllerValue);
        _writer.Write(_toogleMusic.value);

        _writer.Save(false);
        _writer.Dispose();

        AudioListener.volume = _sliderMusic.value;

        // Maps the controller index to steering flags: 0 uses the steering wheel, 1 uses neither,
        // and 2 or any other value uses the accelerometer. LoadSettings repeats this mapping.
        if (_controllerValue == 0)
        {
            RCC_Settings.Instance.useAccelerometerForSteering = false;
            RCC_Settings.Instance.useSteeringWheelForSteering = true;
        }
        else if (_controllerValue == 1)
        {
            RCC_Settings.Instance.useSteeringWheelForSteering = false;
            RCC_Settings.Instance.useAccelerometerForSteering = false;
        }
        else
        {
            RCC_Settings.Instance.useSteeringWheelForSteering = false;
            RCC_Settings.Instance.useAccelerometerForSteering = true;
        }
    }

    void LoadSettings()
    {
        // Reads the four values back in the order SaveEvent wrote them; reading in any other order
        // would misread the bytes.
        using (ES2Reader _reader = ES2Reader.Create("Settings.bytes"))
        {
            _sliderMusic.value = _reader.Read<float>();
            _gfxValue = _reader.Read<int>();
            _controllerValue = _reader.Read<int>();
            _toogleMusic.value = _reader.Read<bool>();
        }

        // The volume is applied even when the toggle is off, because muting comes from
        // AudioListener.pause instead.
        AudioListener.volume = _sliderMusic.value;

        if (_controllerValue == 0)
        {
            RCC_Settings.Instance.useAccelerometerForSteering = false;
            RCC_Settings.Instance.useSteeringWheelForSteering = true;
        }
        else if (_controllerValue == 1)
        {
            RCC_Settings.Instance.useSteeringWheelForSteering = false;
            RCC_Settings.Instance.useAccelerometerForSteering = false;
        }
        else
        {
            RCC_Settings.Instance.useSteeringWheelForSteering = false;
            RCC_Settings.Instance.useAccelerometerForSteering = true;
        }
    }

    void ChangeSettingsValues() // İndexlere göre UI text değiştiriyoruz
    {
        // Any value other than 0 or 1 is labelled TILT, matching the accelerometer branch of the
        // steering mapping.
        if (_controllerValue == 0)
            _txtController.text = "STEERING";
        else if (_controllerValue == 1)
            _txtController.text = "BUTTONS";
        else
            _txtController.text = "TILT";
    }

    public void PlayConnect(bool _direction) // Araba oyuna spawn olduğu anda _direction : true
    {
        // Shows the connect prompt when true and hides it when false, following the same callback
        // rule as the other panels. PlayDeconnect mirrors this for its own tween.
        if (_direction)
        {
            NGUITools.SetActive(_tweenConnect.gameObject, true);
            if (_tweenConnect.onFinished.Count == 1)
            {
                _tweenConnect.RemoveOnFinished(_tweenConnect.onFinished[0]);
            }
            _tweenConnect.PlayForward();
        }
        else
        {
            if (_tweenConnect.onFinished.Count == 0)
                _tweenConnect.AddOnFinished(() => SetActiveOnFinish(_tweenConnect.gameObject));
            _tweenConnect.PlayReverse();
        }
    }

    public void PlayDeconnect(bool _direction) // En az bir kez playerdan çıktığımızda _direction : true
    {
        if (_direction)
        {
            NGUITools.SetActive(_tweenDeconnect.gameObject, true);
            if (_tweenDeconnect.onFinished.Count == 1)
            {
                _tweenDeconnect.RemoveOnFinished(_tweenDeconnect.onFinished[0]);
            }
            _tweenDeconnect.PlayForward();
        }
        else
        {
            if (_tweenDeconnect.onFinished.Count == 0)
                _tweenDeconnect.AddOnFinished(() => SetActiveOnFinish(_tweenDeconnect.gameObject));
            _tweenDeconnect.PlayReverse();
        }
    }

    public void PlayFuel(bool _direction) // Fuel ile ilgili UIların play edilmesi
    {
        // When the tank ran dry, EmptyFuel already set the buttons and the doubled text, so this
        // block is skipped and only the flag is cleared.
        if (!isEmpty)
        {
            if (_inputs.currentCarController.engineRunning)
            {
                NGUITools.SetActive(_buttonFuelTake, false);
                NGUITools.SetActive(_buttonFuelTOff, true);
                _txtFuel.text = "PLEASE TURN OFF ENGINE!";
            }
            else
            {
                NGUITools.SetActive(_buttonFuelTOff, false);
                NGUITools.SetActive(_buttonFuelTake, true);
                // The text shows the missing fuel as litres and as a price: (1 - Fuel) × 350 and
                // (1 - Fuel) × 700. With Fuel at 0.6, that is 0.4 × 350 = 140 Lt and 0.4 × 700 =
                // 280.
                _txtFuel.text = ((1 - _inputs.Fuel) * 350).ToString("0") + " Lt - " + ((1 - _inputs.Fuel) * 700).ToString("0");
            }
        }
        isEmpty = false;

        if (_direction)
        {
            NGUITools.SetActive(_tweenFuel.gameObject, true);
            if (_tweenFuel.onFinished.Count == 1)
            {
                _tweenFuel.RemoveOnFinished(_tweenFuel.onFinished[0]);
            }
            _tweenFuel.PlayForward();
        }
        else
        {
            if(_tweenFuel.onFinished.Count == 0)
                _tweenFuel.AddOnFinished(() => SetActiveOnFinish(_tweenFuel.gameObject));

            _tweenFuel.PlayReverse();
        }
    }

    public void TakeFuel() // Benziz değerin yarısı kadar pahalı doldurma + 1 kaplanmışsa
    {
        string _cash = "";
        // The controller's fuel is set to full before the price below is computed from
        // _inputs.Fuel.
        _inputs.currentCarController._fuel = 1f;
        // After EmptyFuel, the price is doubled and the panel closes; otherwise the panel stays
        // open with the engine-start prompt. With Fuel at 0.25, the normal charge is
        // RoundToInt(0.75 × 700) = 525, and the empty-tank charge is 1050.
        if (isEmpty)
        {
            _cash = "Fuel Payment -" + Mathf.RoundToInt((1 - _inputs.Fuel) * 700 * 2).ToString() + " $";
            GameVariables.cash -= Mathf.RoundToInt((1 - _inputs.Fuel) * 700 * 2);
            PlayFuel(false);
        }
        else
        {
            _cash = "Fuel Payment -" + Mathf.RoundToInt((1 - _inputs.Fuel) * 700).ToString() + " $";
            GameVariables.cash -= Mathf.RoundToInt((1 - _inputs.Fuel) * 700);
            _txtFuel.text = "TURN ON ENGINE!";
            NGUITools.SetActive(_buttonFuelTake, false);
            NGUITools.SetActive(_buttonFuelTOff, true);
        }
        // The floating HUD text shows the charge with no extra delay.
        _htCashInfo.Add(_cash, Color.white, 0f);
        NGUITools.PlaySound(_cashClip);
    }
    
    public void ChangeFuelTween(bool _direction) // Motor kapanmasını bekleyip, motor kapalıyken dolaşan arabadan UI değiştirilmesi
    {
        // True means the engine is running, so the turn-off button is shown; false shows the fill
        // button with the litre and price text. Clearing isEmpty drops any doubled-price state.
        isEmpty = false;
        NGUITools.SetActive(_buttonFuelTake, !_direction);
        NGUITools.SetActive(_buttonFuelTOff, _direction);
        _txtFuel.text = _direction ? "PLEASE TURN OFF ENGINE!" : ((1 - _inputs.Fuel) * 350).ToString("0") + " Lt - " + ((1 - _inputs.Fuel) * 700).ToString("0");

    }
    
    public void EmptyFuel() // Fuel bittiğinde arabanın yanına raktolmasını bekleyip UI açılması
    {
        // Setting isEmpty makes the next TakeFuel charge twice and tells PlayFuel to keep this x2
        // text. The panel is opened directly here.
        isEmpty = true;
        NGUITools.SetActive(_buttonFuelTOff, false);
        NGUITools.SetActive(_buttonFuelTake, true);
        _txtFuel.text = ((1 - _inputs.Fuel) * 350).ToString("0") + " L - " + ((1 - _inputs.Fuel) * 700).ToString("0") + " x2";

        NGUITools.SetActive(_tweenFuel.gameObject, true);
        if (_tweenFuel.onFinished.Count == 1)
        {
            _tweenFuel.RemoveOnFinished(_tweenFuel.onFinished[0]);
        }
        _tweenFuel.PlayForward();

    }

    public void JobsShow (bool _direction) // Bulduğumuz joblarla ilgili UIların ayarlanması
    {
        // True with the engine running hides the jobs and background and shows the turn-off
        // warning. True with the engine off shows the jobs and background and hides the warning.
        // False hides all three.
        if (_direction)
        {
            if (_inputs.currentCarController.engineRunning)
            {
                NGUITools.SetActive(_tweenEngineWarning.gameObject, true);
                if (_tweenEngineWarning.onFinished.Count == 1)
                {
                    _tweenEngineWarning.RemoveOnFinished(_tweenEngineWarning.onFinished[0]);
                }
                _txtEngineWarning.text = "PLEASE TURN OFF ENGINE!";
                if (_tweenBG.onFinished.Count == 0)
                    _tweenBG.AddOnFinished(() => SetActiveOnFinish(_tweenBG.gameObject));
                if (_tweenJobs.onFinished.Count == 0)
                    _tweenJobs.AddOnFinished(() => SetActiveOnFinish(_tweenJobs.gameObject));
                _tweenBG.PlayReverse();
                _tweenJobs.PlayReverse();
                _tweenEngineWarning.PlayForward();
            }
            else
            {
                NGUITools.SetActive(_tweenBG.gameObject, true);
                NGUITools.SetActive(_tweenEngineWarning.gameObject, true);

                if (_tweenBG.onFinished.Count == 1)
                {
                    _tweenBG.RemoveOnFinished(_tweenBG.onFinished[0]);
                }
                if (_tweenJobs.onFinished.Count == 1)
                {
                    _tweenJobs.RemoveOnFinished(_tweenJobs.onFinished[0]);
                }
                if (_tweenEngineWarning.onFinished.Count == 0)
                    _tweenEngineWarning.AddOnFinished(() => SetActiveOnFinish(_tweenEngineWarning.gameObject));

                _tweenBG.PlayForward();
                _tweenEngineWarning.PlayReverse();
                _tweenJobs.PlayForward();
            }
        }
        else
        {
            if (_tweenBG.onFinished.Count == 0)
                _tweenBG.AddOnFinished(() => SetActiveOnFinish(_tweenBG.gameObject));

            if (_tweenEngineWarning.onFinished.Count == 0)
                _tweenEngineWarning.AddOnFinished(() => SetActiveOnFinish(_tweenEngineWarning.gameObject));

            _tweenBG.PlayReverse();
            _tweenEngineWarning.PlayReverse();

            // The null check covers a jobs panel destroyed by JobsComplete, since a destroyed
            // Unity object compares equal to null. The reverse only runs when no callback is
            // attached yet.
            if (_tweenJobs != null && _tweenJobs.onFinished.Count == 0)
            {
                _tweenJobs.AddOnFinished(() => SetActiveOnFinish(_tweenJobs.gameObject));
                _tweenJobs.PlayReverse();
            }
        }
    }

    public void JobsComplete() // Job complete olduğunda
    {
        NGUITools.SetActive(_tweenEngineWarning.gameObject, true);
        if (_tweenBG.onFinished.Count == 0)
            _tweenBG.AddOnFinished(() => SetActiveOnFinish(_tweenBG.gameObject));
        if (_tweenJobs.onFinished.Count == 0)
            _tweenJobs.AddOnFinished(() => Destroy(_tweenJobs.gameObject));

        _txtEngineWarning.text = "TURN ON ENGINE!";

        if (_tweenEngineWarning.onFinished.Count == 1)
        {
            _tweenEngineWarning.RemoveOnFinished(_tweenEngineWarning.onFinished[0]);
        }

        _tweenBG.PlayReverse();
        _tweenJobs.PlayReverse();
        _tweenEngineWarning.PlayForward();
    }

    public void JobsBack() // Job u kabullenmeyip çıkarsak
    {
        // Same sequence as JobsComplete, except the jobs panel is only deactivated, so it can be
        // shown again.
        NGUITools.SetActive(_tweenEngineWarning.gameObject, true);
        if (_tweenBG.onFinished.Count == 0)
            _tweenBG.AddOnFinished(() => SetActiveOnFinish(_tweenBG.gameObject));
        if (_tweenJobs.onFinished.Count == 0)
            _tweenJobs.AddOnFinished(() => SetActiveOnFinish(_tweenJobs.gameObject));

        _txtEngineWarning.text = "TURN ON ENGINE!";
        if (_tweenEngineWarning.onFinished.Count == 1)
        {
            _tweenEngineWarning.RemoveOnFinished(_tweenEngineWarning.onFinished[0]);
        }

        _tweenBG.PlayReverse();
        _tweenJobs.PlayReverse();
        _tweenEngineWarning.PlayForward();
    }

    public void JobsChange(bool _direction)
    {
        // True repeats the engine-running branch of JobsShow and false repeats the engine-off
        // branch, switching between the warning and the job list as the engine state changes.
        if (_direction)
        {
            _txtEngineWarning.text = "PLEASE TURN OFF ENGINE!";

            NGUITools.SetActive(_tweenEngineWarning.gameObject, true);
            if (_tweenEngineWarning.onFinished.Count == 1)
            {
                _tweenEngineWarning.RemoveOnFinished(_tweenEngineWarning.onFinished[0]);
            }
            if (_tweenBG.onFinished.Count == 0)
                _tweenBG.AddOnFinished(() => SetActiveOnFinish(_tweenBG.gameObject));
            if (_tweenJobs.onFinished.Count == 0)
                _tweenJobs.AddOnFinished(() => SetActiveOnFinish(_tweenJobs.gameObject));
            _tweenBG.PlayReverse();
            _tweenJobs.PlayReverse();
            _tweenEngineWarning.PlayForward();
        }
        else
        {
            NGUITools.SetActive(_tweenBG.gameObject, true);
            NGUITools.SetActive(_tweenJobs.gameObject, true);

            if (_tweenBG.onFinished.Count == 1)
            {
                _tweenBG.RemoveOnFinished(_tweenBG.onFinished[0]);
            }
            if (_tweenJobs.onFinished.Count == 1)
            {
                _tweenJobs.RemoveOnFinished(_tweenJobs.onFinished[0]);
            }
            if (_tweenEngineWarning.onFinished.Count == 0)
                _tweenEngineWarning.AddOnFinished(() => SetActiveOnFinish(_tweenEngineWarning.gameObject));

            _tweenEngineWarning.PlayReverse();
            _tweenBG.PlayForward();
            _tweenJobs.PlayForward();
        }
    }

    public void CloseEngine() // Job pending de iken yaptığımız açıklama paneli dönüp baktığımızda açılmaması için
    {
        // Only reverses a warning that is active, so a hidden warning is not played backward.
        if (_tweenEngineWarning.gameObject.activeSelf)
        {
            if (_tweenEngineWarning.onFinished.Count == 0)
                _tweenEngineWarning.AddOnFinished(() => SetActiveOnFinish(_tweenEngineWarning.gameObject));

            _tweenEngineWarning.PlayReverse();
        }
    }

    public void playFinish(Transform lastPosition) // Job kabullendikten sonra end game panelimiz için
    {
        // Pays out the selected job, saves player, vehicle and fuel state, and opens the finish
        // screen with time and audio paused.
        JobProperty _job = GameVariables.selectedJob;
        // This is the flag that PurchaseCompletedHandler stores.
        bool _cashDoubler = ES2.Load<bool>("CashDoubler");
        bool _isRewardedAdReady = AdManager.IsRewardedAdReady();

        Time.timeScale = 0;
        AudioListener.pause = true;

        NGUITools.SetActive(_tweenBG.gameObject, true);
        NGUITools.SetActive(_finish, true);

        if (_tweenBG.onFinished.Count == 1)
        {
            _tweenBG.RemoveOnFinished(_tweenBG.onFinished[0]);
        }

        // Callbacks are registered from last to first but run as a chain: Finish ends and starts
        // Cont1, then Cont2, Cont3, TotalCash, Buttons and finally LastClick. Each step after the
        // first plays a transition sound.
        _tweenButtons.AddOnFinished(() =>
        {
            _tweenLastClick.PlayForward();
            NGUITools.PlaySound(_transitions);
        });

        _tweenTotalCash.AddOnFinished(() =>
        {
            _tweenButtons.PlayForward();
            NGUITools.PlaySound(_transitions);
        });

        _tweenCont3.AddOnFinished(() =>
        {
            _tweenTotalCash.PlayForward();
            NGUITools.PlaySound(_transitions);
        });

        _tweenCont2.AddOnFinished(() =>
        {
            _tweenCont3.PlayForward();
            NGUITools.PlaySound(_transitions);
        });
        _tweenCont1.AddOnFinished(() =>
        {
            _tweenCont2.PlayForward();
            NGUITools.PlaySound(_transitions);
        });

        _tweenFinish.AddOnFinished(() =>
        {
            _tweenCont1.PlayForward();
        });

        _txtExperience.text = _job.experience.ToString();
        _txtJobPrice.text = _job.JobPrice.ToString();
        _txtJobPriceResult.text = _job.JobPrice.ToString();
        _txtCargo.text = _job.cargoCondition.ToString() + " %";
        // The loss is the damaged share of the price, taken off the cash below. For example,
        // condition 95 with price 200 shows "- 10".
        int _loss = (100 - _job.cargoCondition) * _job.JobPrice / 100;
        // Integer division drops fractions: condition 97 with price 150 gives 3 × 150 / 100 = 4,
        // not 4.5.
        _txtCargoResult.text = "- " + _loss.ToString();

        if (_cashDoubler) // Satın aldık mı
        {
            _txtDoubleCash.text = _job.JobPrice.ToString();
            // With price 200 and loss 10, the doubled total is 390, against 190 without the
            // doubler.
            _txtTotalCash.text = (_job.JobPrice * 2 - _loss).ToString();
            // The cash doubler pays twice the job price, less the loss. The ad bonus below is
            // added on top of _totalCash.
            GameVariables.cash += _job.JobPrice * 2 - _loss;
            _totalCash = _job.JobPrice * 2 - _loss;
        }
        else
        {
            _txtDoubleCash.text = "-";
            _txtTotalCash.text = (_job.JobPrice - _loss).ToString();
            GameVariables.cash += _job.JobPrice - _loss;
            _totalCash = _job.JobPrice - _loss;
        }

        // The four combinations of doubler and ad readiness choose which total and last-click
        // buttons remain. With the doubler and no ready ad, both total buttons are hidden and the
        // total line moves 32 units down.
        if (_cashDoubler && _isRewardedAdReady) // İkisi de aktif değilken animasyonların ve layout değiştiriyoruz
        {
            NGUITools.SetActive(_totalClick1, false);
            NGUITools.SetActive(_lastClick2, false);
        }
        else if (!_cashDoubler && _isRewardedAdReady)
        {
            NGUITools.SetActive(_totalClick2, false);
            NGUITools.SetActive(_lastClick1, false);
        }
        else if (_cashDoubler && !_isRewardedAdReady)
        {
            NGUITools.SetActive(_totalClick1, false);
            NGUITools.SetActive(_totalClick2, false);

            _tweenTotalCash.transform.localPosition += Vector3.up * -32;
            NGUITools.SetActive(_lastClick2, false);
        }
        else
        {
            NGUITools.SetActive(_totalClick2, false);
            NGUITools.SetActive(_lastClick2, false);
        }

        int _exp;

        // Experience is read and the job's experience added before the writer below replaces the
        // stored value; the reader closes before that writer opens the same file.
        using (ES2Reader _reader = ES2Reader.Create("PlayerData.bytes")) // Karakter datamız
        {
            _exp = _reader.Read<int>("Experience");
            _exp += _job.experience;
        }

        using (ES2Writer _writer = ES2Writer.Create("PlayerData.bytes")) // Karakter data kayıt ediliyor
        {
            // Cash here already includes the payout added above, and it is stored together with
            // the passed-in last position.
            _writer.Write(lastPosition, "LastPosition");
            _writer.Write(GameVariables.cash, "Cash");
            _writer.Write(_exp, "Experience");
            _writer.Save();
        }

        // The file is named after GameVariables.vehicleIndex; index 3, for example, writes
        // Vehicle3.bytes.
        using (ES2Writer _writer = ES2Writer.Create("Vehicle" + GameVariables.vehicleIndex.ToString() + ".bytes")) // Trip için
        {
            _writer.Write(GameVariables.carController._distanceTravelled, "DT");
            _writer.Save();
        }

        // Fuel is saved to PlayerPrefs and also copied to GameVariables.fuelInput.
        PlayerPrefs.SetFloat("Fuel", GameVariables.carController._fuel);
        PlayerPrefs.Save();
        GameVariables.fuelInput = GameVariables.carController._fuel;

        // Starting the finish tween triggers the callback chain set above. The sound plays through
        // the listener pause only when music is on.
        _tweenBG.PlayForward();
        _tweenFinish.PlayForward();
        NGUITools.PlaySound(_transitions).ignoreListenerPause = _toogleMusic.value;

        AdsManagement.Instance.ShowHideBanner(true);
        AdsManagement.Instance.ShowInterstitial();
    }

    void ClickAsync(int level) // Level arası geçişimiz
    {
        // The loading widget is shown at full alpha before the load starts, so it covers the scene
        // change.
        NGUITools.SetActive(_widgetLoading.gameObject, true);
        _widgetLoading.alpha = 1;
        StartCoroutine(LoadLevelWithBar(level));
    }

    IEnumerator LoadLevelWithBar(int level)
    {
        _async = SceneManager.LoadSceneAsync(level);

        while (!_async.isDone)
        {
            // The bar copies the load progress once per frame while the operation is not done.
            _progressBarLoading.value = _async.progress;
            yield return null;
        }
    }

    /// <summary>
    /// Shared deactivate callback held by the tween lists; its presence on a list is what marks a
    /// panel as hiding.
    /// </summary>
    void SetActiveOnFinish(GameObject _go)
    {
        NGUITools.SetActive(_go, false);
    }

    void PurchaseCompletedHandler(IAPProduct product) // IAP satın aldığımız için
    {
        // Only the Cash Doubler product sets the flag. It is saved at once and read by the next
        // playFinish.
        if (product.Name == "Cash Doubler")
        {
            ES2.Save(true, "CashDoubler");
        }
    }

    void PurchaseFailedHandler(IAPProduct product)
    {
        
    }

    void RewardedAdCompletedHandler(RewardedAdNetwork network, AdLocation location)
    {
        // Adds a fixed 500 bonus and saves the cash at once, separately from playFinish's own
        // save.
        GameVariables.cash += 500;
        using (ES2Writer _writer = ES2Writer.Create("PlayerData.bytes"))
        {
            _writer.Write(GameVariables.cash, "Cash");
            _writer.Save();
        }

        // Hides the ad-related buttons and shows the payout plus the bonus; with a payout of 190,
        // the label reads 690. The next rewarded ad is then requested.
        NGUITools.SetActive(_lastClick2, false);
        NGUITools.SetActive(_totalClick2, false);

        _txtTotalCash.text = (_totalCash + 500).ToString();

        AdManager.LoadRewardedAd();
    }

    void OnDisable()
    {
        // Removes the same handlers that OnEnable added.
        AdManager.RewardedAdCompleted -= RewardedAdCompletedHandler;
        IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
        IAPManager.PurchaseFailed -= PurchaseFailedHandler;
    }
}
