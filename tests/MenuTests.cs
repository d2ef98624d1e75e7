/*
 * Checks the menu the game boots into: the settings panel and the values it saves, the music
 * controls, one-time gifts, the store and completed purchases, the watched-ad reward, the quit
 * dialog, loading the garage, and ignoring buttons while two touches are down. Each test starts
 * from a fresh boot with no commands run first. Results are read from labels, tweens, the audio
 * listener and save files.
 */
using EasyMobile;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SettingsOpenOnTheSecondPressAndAreSavedOrRestored()
    {
        int interstitials = AdManager.interstitialsShown;
        // The first press shows an interstitial and a banner but leaves the settings closed at
        // factor 0; the second press slides them in.
        Run("MainMenu OnClickButtons BSettings", "wait 1");
        Assert.True(AdManager.bannerShowing);
        Assert.Equal(interstitials + 1, AdManager.interstitialsShown);
        Assert.Equal(0f, Get<TweenPosition>("_tweenSettings").factor);

        Run("MainMenu OnClickButtons BSettings", "wait 1");
        Assert.Equal(1f, Get<TweenPosition>("_tweenSettings").factor);
        // The controller button cycles its label: "BUTTONS" and then "TILT". The GFX button sets
        // "LOW".
        Run("MainMenu OnClickSettings ButtonController");
        Assert.Equal("BUTTONS", Text("_txtController"));
        Run("MainMenu OnClickSettings ButtonController", "MainMenu OnClickSettings ButtonGFX");
        Assert.Equal("TILT", Text("_txtController"));
        Assert.Equal("LOW", Text("_txtGfx"));
        Run("_sliderMusic set_value 0.3", "MainMenu OnClickSettings Slider");
        Assert.Equal(0.3f, AudioListener.volume);

        // Saving writes 0.3, 0, 2 and true in that order, and hides the banner.
        Run("MainMenu OnClickSettings BSettingsSave");
        using (ES2Reader reader = ES2Reader.Create("Settings.bytes"))
        {
            Assert.Equal(0.3f, reader.Read<float>());
            Assert.Equal(0, reader.Read<int>());
            Assert.Equal(2, reader.Read<int>());
            Assert.True(reader.Read<bool>());
        }
        Assert.False(AdManager.bannerShowing);

        // Going back after an unsaved controller change restores the saved "TILT".
        Run("MainMenu OnClickSettings ButtonController", "MainMenu OnClickSettings BSettingsBack");
        Assert.Equal("TILT", Text("_txtController"));
    }

    [Fact]
    public void AZeroSliderTurnsTheMusicOffAndTheCheckBoxBringsItBackAtHalf()
    {
        // A zero slider unchecks the music toggle while the listener volume reads 1.
        Run("_sliderMusic set_value 0", "MainMenu OnClickSettings Slider");
        Assert.False(Get<UIToggle>("_toogleMusic").value);
        Assert.Equal(1f, AudioListener.volume);

        // Turning the toggle back on sets the slider to 0.5.
        Run("_toogleMusic set_value true", "MainMenu OnClickSettings CheckBox");
        Assert.Equal(0.5f, Get<UISlider>("_sliderMusic").value);
    }

    [Fact]
    public void AGiftPaysOnceAndStaysClaimedOnTheNextStart()
    {
        // The count drops from 4 to 3 once a gift is claimed.
        Assert.Equal("4", Text("_txtLittleInfo"));
        // The Facebook gift pays 1000 after about a second and disables its button.
        Run("MainMenu OnClickGift ButtonFB", "wait 1.1");
        Assert.Equal("11,000", Text("_txtPlayerCash"));
        Assert.Equal(11000, Saved<int>("PlayerData.bytes", "Cash"));
        Assert.Equal("3", Text("_txtLittleInfo"));
        Assert.False(Get<UIButton>("_buttonFacebook").isEnabled);

        // After booting again on the same saves, the claim, the cash and the count all remain,
        // while the other gifts stay open.
        Restart();
        Assert.Equal("11,000", Text("_txtPlayerCash"));
        Assert.Equal("3", Text("_txtLittleInfo"));
        Assert.False(Get<UIButton>("_buttonFacebook").isEnabled);
        Assert.True(Get<UISprite>("_okayFacebook").enabled);
        Assert.True(Get<UIButton>("_buttonYoutube").isEnabled);
    }

    [Fact]
    public void TheStoreShowsItsPricesAndAnswersUnpaid()
    {
        // The store panel shows the prices for the first and sixth rows.
        Run("MainMenu OnClickButtons BIAPs", "wait 1");
        Assert.Equal("USD0.99", Text("_txtIAPs[0]"));
        Assert.Equal("USD1.99", Text("_txtIAPs[5]"));
        Assert.Equal(1f, Get<TweenPosition>("_tweenIAP").factor);

        // Without a completed purchase the store reports a failure and the saved cash stays 10000.
        // A completed "100 000 Cash" raises it to 110000.
        Run("MainMenu OnClickIAP 100tCash");
        Assert.Equal("PURCHASE FAILED. PLEASE TRY AGAIN.", Text("_txtIAPHandles"));
        Assert.Equal(1f, Get<UIWidget>("_widgetIAPHandles").alpha);
        Assert.Equal(10000, Saved<int>("PlayerData.bytes", "Cash"));

        IAPManager.CompletePurchase("100 000 Cash");
        Assert.Equal("110,000", Text("_txtPlayerCash"));
        Assert.Equal(110000, Saved<int>("PlayerData.bytes", "Cash"));
    }

    [Fact]
    public void CompletedPurchasesSetTheCashDoublerAndRemoveTheAds()
    {
        // Both purchases take effect at once. After booting again, the remove-ads button is
        // disabled, and opening settings shows no banner and no interstitial.
        IAPManager.CompletePurchase("Cash Doubler");
        IAPManager.CompletePurchase("Remove Ads");
        Assert.True(ES2.Load<bool>("CashDoubler"));
        Assert.Equal("Purchased", Text("_labelRemoveAds"));

        Restart();
        Assert.Equal("Purchased", Text("_labelCashDoubler"));
        Assert.False(Get<UIButton>("_buttonRemoveAdsMain").isEnabled);
        int interstitials = AdManager.interstitialsShown;
        Run("MainMenu OnClickButtons BSettings");
        Assert.False(AdManager.bannerShowing);
        Assert.Equal(interstitials, AdManager.interstitialsShown);
    }

    [Fact]
    public void AWatchedAdPaysFiveHundred()
    {
        Assert.True(Get<UIButton>("_buttonWatch").isEnabled);
        // A watched ad pays 500 and says so in the store message.
        Run("MainMenu OnClickGift ButtonWatch");
        Assert.Equal("10,500", Text("_txtPlayerCash"));
        Assert.Equal(10500, Saved<int>("PlayerData.bytes", "Cash"));
        Assert.Equal("CONGRATULATIONS!  YOU HAVE WON [88BB33]500[-] CASH", Text("_txtIAPHandles"));
    }

    [Fact]
    public void TheQuitDialogOpensClosesAndQuitsAndPlayLoadsTheGarage()
    {
        // BQuit slides in the second panel. BQuitNo slides the first back and empties its
        // onFinished list. BQuitYes makes Execute return false.
        Run("MainMenu OnClickButtons BQuit", "wait 1.1");
        Assert.Equal(1f, Get<TweenPosition>("_tweenQ2").factor);
        Run("MainMenu OnClickButtons BQuitNo", "wait 0.6");
        Assert.Equal(0f, Get<TweenPosition>("_tweenQ1").factor);
        Assert.Empty(Get<TweenPosition>("_tweenQ1").onFinished);
        Assert.False(Program.Execute("MainMenu OnClickButtons BQuitYes", new System.IO.StringWriter()));

        Restart();
        // Play shows the loading widget at once; scene 1 is active after 0.1 s.
        Run("MainMenu OnClickButtons BPlay");
        Assert.Equal(1f, Get<UIWidget>("_widgetLoading").alpha);
        Run("wait 0.1");
        Assert.Equal(1, Engine.activeScene);
    }

    [Fact]
    public void ASecondFingerDownIgnoresTheButtons()
    {
        // With two active touches, the menu ignores the presses: no scene change, no gift and no
        // GFX change. The finally block empties the static touch list so later tests start with
        // none.
        UICamera.activeTouches.Add(new UICamera.MouseOrTouch());
        UICamera.activeTouches.Add(new UICamera.MouseOrTouch());
        try
        {
            Run("MainMenu OnClickButtons BPlay", "MainMenu OnClickGift ButtonFB", "MainMenu OnClickSettings ButtonGFX", "wait 1.1");
        }
        finally { UICamera.activeTouches.Clear(); }
        Assert.Equal(0, Engine.activeScene);
        Assert.Equal("10,000", Text("_txtPlayerCash"));
        Assert.Equal("HIGH", Text("_txtGfx"));
    }
}
