/*
 * Checks the truck garage reached from the main menu: browsing trucks, paying for upgrades,
 * colours and trucks, gifts and store purchases, and leaving for the game or the menu. The
 * constructor presses Play on the menu before each test. Open rewrites the saved cash, boots again
 * and re-enters the garage, so prices can be checked against a chosen balance. Results are checked
 * on labels and in the save files.
 */
using EasyMobile;
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>
    /// BPlay leaves the menu for the garage; the short wait lets the scene load.
    /// </summary>
    public GarageTests() { Run("MainMenu OnClickButtons BPlay", "wait 0.1"); }

    static GarageMenu Garage => Get<GarageMenu>("GarageMenu");

    /// <summary>
    /// Booting again matters because the garage shows the cash read from the save.
    /// </summary>
    void Open(int cash)
    {
        Restart("PlayerData.bytes", "Cash", cash);
        Run("MainMenu OnClickButtons BPlay", "wait 0.1");
    }

    [Fact]
    public void TheArrowsBrowseTheTrucksAndALockedOneShowsItsPrice()
    {
        // The garage opens on the first truck, so the left arrow starts disabled.
        Assert.False(Get<UIButton>("_buttonLeftArrow").isEnabled);
        Run("GarageMenu OnClickButtons ArrowRight");
        Assert.Equal("50", Text("_txtTruckValues[0]"));
        Assert.Equal(0.55f, Get<UIProgressBar>("_progressTruckValues[1]").value);
        // Each stick sits at value × 4.2 − 210: a value of 45 + 5 × 5 = 70 puts it at 84.
        Assert.Equal((45 + 5 * 5) * 4.2f - 210, Get<Transform>("_transformSticks[2]").localPosition.x, 3);
        Assert.Equal("1000", Text("_txtSpeedUpgrade"));
        // Truck 1 is locked, so its price shows, the lock is on and Play is disabled.
        Assert.Equal("25,000", Text("_txtTruckPrice"));
        Assert.True(Garage._deactivateInstance._lockTruck.activeSelf);
        Assert.False(Garage._deactivateInstance._buttonPlay.isEnabled);
        Assert.True(Garage._trucks[1]._truck.activeSelf);
        Assert.False(Garage._trucks[0]._truck.activeSelf);
        Assert.True(Get<UIButton>("_buttonLeftArrow").isEnabled);
    }

    [Fact]
    public void AnUpgradeIsPaidAddsFiveAndIsSaved()
    {
        // The first speed upgrade costs 500. Paying it raises the speed by five to 45, sets the
        // next price to 1000 and saves cash of 9500.
        Run("GarageMenu OnClickUpgrades BSpeed");
        Assert.Equal("DO YOU WANT TO UPGRADE SPEED FOR [88BB33]500[-] CASH?", Text("_txtIsEnablePop"));
        Run("GarageMenu OnClickPopEvents BYesIsEnable");
        Assert.Equal("9,500", Text("_txtPlayerCash"));
        Assert.Equal("45", Text("_txtTruckValues[0]"));
        Assert.Equal("1000", Text("_txtSpeedUpgrade"));
        Assert.Equal(45, Saved<int>("Vehicle0.bytes", "Speed"));
        Assert.Equal(1, Saved<int>("Vehicle0.bytes", "SpeedUpgrade"));
        Assert.Equal(9500, Saved<int>("PlayerData.bytes", "Cash"));
    }

    [Fact]
    public void PricesFollowTheLevelAndTheColourAndTooLittleCashShowsWhatIsMissing()
    {
        Open(600);
        // With 600 cash, the braking upgrade on truck 1 needs 400 more, so the warning offers to
        // buy cash.
        Run("GarageMenu OnClickButtons ArrowRight", "GarageMenu OnClickUpgrades BBraking");
        Assert.Equal("YOU STILL NEED [88BB33]400[-] MORE CASH TO GET THIS.\nDO YOU WANT TO BUY MORE CASH?", Text("_txtWarningPop"));
        // Red paint on the first truck is also 400 short. Purple costs 2000 and blue 500, so each
        // colour has its own price.
        Run("GarageMenu OnClickButtons ArrowLeft", "GarageMenu OnClickColor ColorRed", "GarageMenu OnClickBuyItem BPaint");
        Assert.Contains("[88BB33]400[-]", Text("_txtWarningPop"));
        Run("GarageMenu OnClickColor ColorPurple");
        Assert.Equal("2000", Text("_txtColorPrice"));
        Run("GarageMenu OnClickColor ColorBlue");
        Assert.Equal("500", Text("_txtColorPrice"));
        Run("wait 1");
        // The warning panel has slid in and nothing was charged: the saved cash is still 600.
        Assert.Equal(1f, Get<TweenPosition>("_tweenWarning").factor);
        Assert.Equal(600, Saved<int>("PlayerData.bytes", "Cash"));
    }

    [Fact]
    public void AMaxedUpgradeShowsMax()
    {
        // An upgrade level of 5 counts as maxed: the label reads "MAX POWER" and the button is
        // disabled, while the other upgrades are unaffected.
        Restart("Vehicle0.bytes", "PowerUpgrade", 5);
        Run("MainMenu OnClickButtons BPlay", "wait 0.1");
        Assert.Equal("MAX POWER", Text("_txtUpgradePower"));
        Assert.False(Get<UIButton>("_buttonPower").isEnabled);
        Assert.Equal("SPEED", Text("_txtUpgradeSpeed"));
    }

    [Fact]
    public void ALockedTruckIsBoughtWithGameCash()
    {
        // 30000 − 25000 leaves 5000. Truck 1 is saved as unlocked and selected, and its lock and
        // Play button update at once.
        Open(30000);
        Run("GarageMenu OnClickButtons ArrowRight", "GarageMenu OnClickBuyItem BBuyTruckGameMoney");
        Assert.Equal("DO YOU WANT TO BUY THIS TRUCK FOR [88BB33]25,000[-] CASH?", Text("_txtIsEnablePop"));
        Run("GarageMenu OnClickPopEvents BYesIsEnable");
        Assert.Equal("5,000", Text("_txtPlayerCash"));
        Assert.True(Saved<bool>("Vehicle1.bytes", "Unlocked"));
        Assert.Equal(1, Saved<int>("PlayerData.bytes", "SelectedVehicle"));
        Assert.False(Garage._deactivateInstance._lockTruck.activeSelf);
        Assert.True(Garage._deactivateInstance._buttonPlay.isEnabled);
    }

    [Fact]
    public void AColourPaintsTheTruckAndALockedOneIsUnlockedForItsPrice()
    {
        // Choosing a colour only previews it: the paint button replaces Play, and the saved colour
        // stays 0 until it is paid.
        Run("GarageMenu OnClickColor ColorYellow");
        Assert.Equal(new Color(1f, 0.92f, 0.016f), Garage._trucks[0]._truck.GetComponent<Renderer>().material.color);
        Assert.Equal("500", Text("_txtColorPrice"));
        Assert.True(Garage._buttonPaint.activeSelf);
        Assert.False(Garage._buttonPlay.activeSelf);
        Assert.Equal(0, Saved<int>("Vehicle0.bytes", "SelectedColor"));

        // Paying 500 leaves 9500, removes that colour's lock, saves it as selected and sets entry
        // 1 of Colors to false.
        Run("GarageMenu OnClickBuyItem BPaint", "GarageMenu OnClickPopEvents BYesIsEnable");
        Assert.Equal("9,500", Text("_txtPlayerCash"));
        Assert.False(Get<UISprite>("_spriteLocksColorI[0]").enabled);
        Assert.True(Garage._buttonPlay.activeSelf);
        Assert.Equal(1, Saved<int>("Vehicle0.bytes", "SelectedColor"));
        Assert.False(ES2Reader.Create("Vehicle0.bytes").ReadArray<bool>("Colors")[1]);
    }

    [Fact]
    public void TheGarageHasTheMenusGiftsStoreAndAd()
    {
        // The rate gift pays 3000 after about a second and sets entry 2 of the GameData array.
        // Watching an ad adds 500, giving 13500.
        Run("GarageMenu OnClickGift ButtonRate", "wait 1.1");
        Assert.Equal("13,000", Text("_txtPlayerCash"));
        Assert.True(ES2Reader.Create("GameData.bytes").ReadArray<bool>()[2]);
        Run("GarageMenu OnClickGift ButtonWatch");
        Assert.Equal(13500, Saved<int>("PlayerData.bytes", "Cash"));
        // RemoveAds fails when no purchase completes. A completed "200 000 Cash" then raises the
        // saved cash from 13500 to 213500.
        Run("GarageMenu OnClickIAP RemoveAds");
        Assert.Equal("PURCHASE FAILED. PLEASE TRY AGAIN.", Text("_txtIAPHandles"));
        IAPManager.CompletePurchase("200 000 Cash");
        Assert.Equal(213500, Saved<int>("PlayerData.bytes", "Cash"));
    }

    [Fact]
    public void PlayShowsAnInterstitialFirstThenLoadsTheGameAndBackLoadsTheMenu()
    {
        // The first Play in the garage shows an interstitial and stays in scene 1. The second
        // loads scene 2 and removes the menu music object.
        int interstitials = AdManager.interstitialsShown;
        Run("GarageMenu OnClickButtons BPlay", "wait 0.1");
        Assert.Equal(interstitials + 1, AdManager.interstitialsShown);
        Assert.Equal(1, Engine.activeScene);
        Run("GarageMenu OnClickButtons BPlay", "wait 0.1");
        Assert.Equal(2, Engine.activeScene);
        Assert.Null(GameObject.Find("BGMUSIC"));

        // Booting on the same saves returns to the menu, and from the garage BBack goes back to
        // scene 0.
        Restart();
        Run("MainMenu OnClickButtons BPlay", "wait 0.1", "GarageMenu OnClickButtons BBack", "wait 0.1");
        Assert.Equal(0, Engine.activeScene);
    }
}
