/*
 * Drives the driving scene through commands and checks the job board, fuel station, delivery pay,
 * pause menu, dashboard, pedals, camera views and the reload key. The constructor loads scene 2
 * before every test. Car, Jobs and Factor look objects up by name on each access, so they see
 * whatever the latest command left in the scene. The pay checks take 10000 as the cash of a fresh
 * save and add to or subtract from it.
 */
using System.Linq;
using EasyMobile;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// Runs after the base constructor, which has already booted on an empty save folder, so every
    /// test starts in scene 2 on default saves.
    /// </summary>
    public GameTests() { Run("load 2"); }

    static RCC_CarControllerV3 Car => Get<RCC_CarControllerV3>("Truck");
    static JobsManager Jobs => Get<JobsManager>("GameManager");
    /// <summary>
    /// A factor of 1 means a panel has fully slid in; a panel that has slid out is checked instead
    /// by no longer being found.
    /// </summary>
    static float Factor(string tween) => Get<UITweener>(tween).factor;

    [Fact]
    public void TheBoardOffersJobsAndTakingOneSpawnsItsTrailerAndSetsTheRoute()
    {
        // Fills the board for start point 3, so each row label pairs "FT3" with that job's finish
        // point.
        Run("GameManager GetJobs 3");
        // The distance table is indexed by finish point minus one: a job ending at point 4 must
        // show distances[3].
        float[] distances = ES2Reader.Create("Distances3.bytes?savelocation=resources").ReadArray<float>();
        JobProperty job = Jobs.uiJobList[1].job;
        Assert.Equal("FT3 >> FT" + job.finishPoint, Text("uiJobList[1].points"));
        Assert.Equal(distances[job.finishPoint - 1].ToString(), Text("uiJobList[1].distance"));
        // Trailer types count from zero and icon names count from one, so type 0 must show
        // "TrailerIcon1".
        Assert.Equal("TrailerIcon" + (job.trailerType + 1), Get<UISprite>("uiJobList[1].avatar").spriteName);
        Assert.Equal(job.jobWeight + " t", Text("uiJobList[1].weight"));
        Assert.Contains(job.jobDefinition, new[] { "Containers", "Fuel", "Logs", "Cars", "Steel Pipes", "Livestock", "Frozen Food", "Gravel", "Machinery" });

        // BTake2 takes the second row, the one held in job, as the Same check on selectedJob
        // shows.
        Run("GameManager createJob BTake2", "wait 1");
        // Once a job is taken, the GameManager object no longer has a JobsManager.
        Assert.Null(Jobs);
        GameObject trailer = GameObject.Find("trailers[" + job.trailerType + "]");
        // The positions are compared as strings, so only what Vector3's default formatting prints
        // has to match.
        Assert.Equal(new Vector3(200f, 0f, 50f).ToString(), trailer.transform.position.ToString());
        Transform dropOff = GameObject.Find("deconnection").transform;
        // The drop-off marker is moved under the object named for the finish point, and the path
        // drawer targets that marker.
        Assert.Equal("Deconnect" + job.finishPoint, dropOff.parent.name);
        Assert.Same(dropOff, Get<PathDraw>("pathDraw").target);
        Assert.Same(job, GameVariables.selectedJob);
        Assert.Null(GameObject.Find("jobsTriggers"));
        Assert.Null(GameObject.Find("_tweenJobs"));
        Assert.Equal("TURN ON ENGINE!", Text("_txtEngineWarning"));
    }

    [Fact]
    public void NoJobEndsWhereItStartsAndThePriceFollowsTheLevel()
    {
        // Writes level 25 to the save, boots again and reloads scene 2, so the prices are worked
        // out for that level.
        Restart("PlayerData.bytes", "Level", 25);
        Run("load 2");
        // Tries every start point from 1 to 11; every finish point must be in that same range and
        // must differ from the start.
        for (int start = 1; start <= 11; start++)
        {
            Run("GameManager GetJobs " + start);
            foreach (UIJobProperty row in Jobs.uiJobList)
            {
                Assert.InRange(row.job.finishPoint, 1, 11);
                Assert.NotEqual(start, row.job.finishPoint);
                // Base pay is distance × weight / 500 × 2, so 300 at weight 20 gives 24. The price
                // may be up to 1.33 times that, with one unit of slack on each side for rounding:
                // 23 to 33.
                float pay = row.job.distance * row.job.jobWeight / 500 * 2;
                Assert.InRange(row.job.JobPrice, Mathf.RoundToInt(pay) - 1, Mathf.RoundToInt(pay * 1.33f) + 1);
            }
            // For each start, the board must show five different finish points.
            Assert.Equal(5, Jobs.uiJobList.Select(r => r.job.finishPoint).Distinct().Count());
        }
    }

    [Fact]
    public void TheBoardOpensWithTheEngineOffAndWarnsWithItOn()
    {
        // With the engine off, the board slides in and no warning is shown.
        Run("UIRoot JobsShow true", "wait 1");
        Assert.Equal(1f, Factor("_tweenJobs"));
        Assert.Null(GameObject.Find("_tweenEngineWarning"));
        // Leaving the board brings in the "TURN ON ENGINE!" warning, which CloseEngine then slides
        // away.
        Run("UIRoot JobsBack", "wait 1");
        Assert.Equal("TURN ON ENGINE!", Text("_txtEngineWarning"));
        Assert.Equal(1f, Factor("_tweenEngineWarning"));
        Assert.Null(GameObject.Find("_tweenJobs"));
        Run("UIRoot CloseEngine", "wait 1");
        Assert.Null(GameObject.Find("_tweenEngineWarning"));

        // JobsChange false also brings the board in.
        Run("UIRoot JobsChange false", "wait 1");
        Assert.Equal(1f, Factor("_tweenJobs"));
        // Start OnClicked turns the engine on, so the board stays hidden and the warning asks for
        // the engine to be turned off.
        Run("Start OnClicked", "UIRoot JobsShow true", "wait 1");
        Assert.Equal("PLEASE TURN OFF ENGINE!", Text("_txtEngineWarning"));
        Assert.Equal(1f, Factor("_tweenEngineWarning"));
        Assert.Null(GameObject.Find("_tweenJobs"));
    }

    [Fact]
    public void FuelIsPricedFilledAndCharged()
    {
        // The fuel level is kept in PlayerPrefs as a fraction of a full tank, and reloading the
        // scene puts it into the truck.
        PlayerPrefs.SetFloat("Fuel", 0.6f);
        Run("load 2");
        Assert.Equal(0.6f, Car._fuel);
        Run("UIRoot PlayFuel true", "wait 1");
        // The figures fit a 350-litre tank at 2 per litre: (1 − 0.6) × 350 = 140 litres, costing
        // 280.
        Assert.Equal("140 Lt - 280", Text("_txtFuel"));
        Assert.Equal(1f, Factor("_tweenFuel"));
        Run("UIRoot TakeFuel");
        Assert.Equal(1f, Car._fuel);
        // 10000 − 280 = 9720, and the HUD reports the payment.
        Assert.Equal(9720, GameVariables.cash);
        Assert.Equal("Fuel Payment -280 $", Get<HUDText>("_htCashInfo").shown);
        Assert.Equal("TURN ON ENGINE!", Text("_txtFuel"));
        // With the engine running, the station shows the turn-off message, and PlayFuel false
        // slides the panel away.
        Run("Start OnClicked", "UIRoot PlayFuel false", "wait 1");
        Assert.Equal("PLEASE TURN OFF ENGINE!", Text("_txtFuel"));
        Assert.Null(GameObject.Find("_tweenFuel"));
    }

    [Fact]
    public void AfterRunningEmptyTheFuelCostsDouble()
    {
        // A half tank leaves 175 litres to fill, costing 350.
        Car._fuel = 0.5f;
        Run("wait 0.1", "UIRoot EmptyFuel");
        // After EmptyFuel the price is marked "x2", and TakeFuel charges 350 × 2 = 700, leaving
        // 9300.
        Assert.Equal("175 L - 350 x2", Text("_txtFuel"));
        Run("UIRoot TakeFuel", "wait 1");
        Assert.Equal(10000 - 350 * 2, GameVariables.cash);
        Assert.Null(GameObject.Find("_tweenFuel"));
        // Reopening the fuel tween shows the turn-off message and turns on the turn-off button.
        Run("UIRoot ChangeFuelTween true");
        Assert.Equal("PLEASE TURN OFF ENGINE!", Text("_txtFuel"));
        Assert.True(GameObject.Find("UIRoot").transform.Find("_buttonFuelTOff").gameObject.activeSelf);
    }

    [Fact]
    public void ADeliveryIsPaidOnTopOfTheSavedCashAndSaved()
    {
        // BTake1 takes the first row on the board for start point 1.
        Run("GameManager GetJobs 1", "GameManager createJob BTake1");
        JobProperty job = GameVariables.selectedJob;
        Car._fuel = 0.75f;
        // playFinish with the truck ends the delivery. After five seconds the result screen has
        // slid in and time is stopped.
        Run("UIRoot playFinish Truck", "wait 5");
        Assert.Equal(job.JobPrice.ToString(), Text("_txtTotalCash"));
        // Without the cash doubler, the doubled line shows "-".
        Assert.Equal("-", Text("_txtDoubleCash"));
        // The saved cash adds the price to the 10000 already saved. Experience comes from the job,
        // the saved position starts at the origin, "DT" on vehicle 0 is 0, and the fuel left stays
        // in PlayerPrefs.
        Assert.Equal(10000 + job.JobPrice, Saved<int>("PlayerData.bytes", "Cash"));
        Assert.Equal(job.experience, Saved<int>("PlayerData.bytes", "Experience"));
        Assert.StartsWith("0,0,0,", Saved<string>("PlayerData.bytes", "LastPosition"));
        Assert.Equal(0f, Saved<float>("Vehicle0.bytes", "DT"));
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("Fuel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, Factor("_tweenLastClick"));
    }

    [Fact]
    public void TheCashDoublerPaysADeliveryTwice()
    {
        // The doubler flag is saved before the delivery, so a price of 1200 would show 2400 and
        // save 12400.
        ES2.Save(true, "CashDoubler");
        Run("GameManager GetJobs 1", "GameManager createJob BTake1", "UIRoot playFinish Truck");
        int price = GameVariables.selectedJob.JobPrice;
        Assert.Equal((price * 2).ToString(), Text("_txtTotalCash"));
        Assert.Equal(10000 + price * 2, Saved<int>("PlayerData.bytes", "Cash"));
    }

    [Fact]
    public void DamagedCargoIsTakenOffThePay()
    {
        Run("GameManager GetJobs 1", "GameManager createJob BTake1");
        JobProperty job = GameVariables.selectedJob;
        // Setting the condition after the job is taken still changes the pay, because the same job
        // object is read at the finish.
        job.cargoCondition = 50;
        Run("UIRoot playFinish Truck");
        // The loss uses integer maths: a price of 1001 loses 500 and pays 501.
        int loss = job.JobPrice * 50 / 100;
        Assert.Equal("- " + loss, Text("_txtCargoResult"));
        Assert.Equal((job.JobPrice - loss).ToString(), Text("_txtTotalCash"));
        Assert.Equal(10000 + job.JobPrice - loss, Saved<int>("PlayerData.bytes", "Cash"));
    }

    [Fact]
    public void ThePauseMenuStopsTimeAndHoldsTheSettings()
    {
        // Pausing stops time and shows a banner ad.
        Run("UIRoot OnClickPause BPause", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AdManager.bannerShowing);
        Assert.Equal(1f, Factor("_tweenPauseScreen"));
        // BSettings swaps the pause screen for the settings, and ButtonController switches the
        // controls to "BUTTONS".
        Run("UIRoot OnClickPause BSettings", "UIRoot OnClickPause ButtonController", "wait 1");
        Assert.Equal("BUTTONS", Text("_txtController"));
        Assert.Null(GameObject.Find("_tweenPauseScreen"));
        // A zero slider followed by Slider and then CheckBox leaves the music slider hidden.
        Run("_sliderMusic set_value 0", "UIRoot OnClickPause Slider", "UIRoot OnClickPause CheckBox");
        Assert.False(GameObject.Find("UIRoot").transform.Find("_sliderMusic").gameObject.activeSelf);
        Run("UIRoot OnClickPause BSettingsSave", "wait 1");
        // Settings.bytes holds a float, two ints and a bool, read back in the order they were
        // written.
        using (ES2Reader reader = ES2Reader.Create("Settings.bytes"))
            Assert.Equal((0f, 2, 1, false), (reader.Read<float>(), reader.Read<int>(), reader.Read<int>(), reader.Read<bool>()));
        // Button controls turn off steering-wheel steering.
        Assert.False(RCC_Settings.Instance.useSteeringWheelForSteering);
        Assert.Equal(1f, Factor("_tweenPauseScreen"));
        Run("UIRoot OnClickPause BContinue", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("_tweenPauseScreen"));

        // Watch pays 500 at once: 10000 becomes 10500 in the save.
        Run("UIRoot OnClickPause Watch");
        Assert.Equal(10500, Saved<int>("PlayerData.bytes", "Cash"));
        // After DoubleCash the doubler flag still reads false. BRestart reloads scene 2, and
        // BMainMenu loads scene 0.
        Run("UIRoot OnClickPause DoubleCash", "UIRoot OnClickPause BRestart", "wait 0.1");
        Assert.False(ES2.Load<bool>("CashDoubler"));
        Assert.Equal(2, Engine.activeScene);
        Run("UIRoot OnClickPause BMainMenu", "wait 0.1");
        Assert.Equal(0, Engine.activeScene);
    }

    [Fact]
    public void TheTrailerPanelsSlideInAndOut()
    {
        // The connect and disconnect panels slide in and out independently, each checked by its
        // own tween.
        Run("UIRoot PlayConnect true", "UIRoot PlayDeconnect true", "wait 1");
        Assert.Equal(1f, Factor("_tweenConnect"));
        Assert.Equal(1f, Factor("_tweenDeconnect"));
        Run("UIRoot PlayConnect false", "UIRoot PlayDeconnect false", "wait 1");
        Assert.Null(GameObject.Find("_tweenConnect"));
        Assert.Null(GameObject.Find("_tweenDeconnect"));
    }

    [Fact]
    public void TheDashboardButtonsWorkTheCar()
    {
        // Start turns the engine on.
        Run("Start OnClicked");
        Assert.True(Car.engineRunning);
        // The headlights cycle from off to low beam, then to low and high beam, then back to off.
        Run("Headlights OnClicked");
        Assert.True(Car.lowBeamHeadLightsOn && !Car.highBeamHeadLightsOn);
        Run("Headlights OnClicked");
        Assert.True(Car.lowBeamHeadLightsOn && Car.highBeamHeadLightsOn);
        Run("Headlights OnClicked");
        Assert.False(Car.lowBeamHeadLightsOn || Car.highBeamHeadLightsOn);
        Run("Hazard OnClicked");
        // Hazard lights up all the indicators.
        Assert.Equal(RCC_CarControllerV3.IndicatorsOn.All, Car.indicatorsOn);
        Run("Horn OnClickHorn");
        Assert.True(Car.hornOn);
        Run("Horn OffClickHorn");
        Assert.False(Car.hornOn);

        // playUp plays the "wiper" animation with the "wiperUp" sound, and offWiper leaves that
        // animation running. A second press followed by playDown and offWiper stops it.
        Run("Wipers OnClicked", "WiperBlades playUp");
        Assert.Equal("wiper", Car._wiperAnim.playing);
        Assert.Equal("wiperUp", Car.wiperSound.clip.name);
        Assert.True(Car.wiperSound.isPlaying);
        Run("WiperBlades offWiper");
        Assert.Equal("wiper", Car._wiperAnim.playing);
        Run("Wipers OnClicked", "WiperBlades playDown", "WiperBlades offWiper");
        Assert.Equal("wiperDown", Car.wiperSound.clip.name);
        Assert.Null(Car._wiperAnim.playing);

        // Gear value 1 is reverse (direction −1, "R") and value 0 is first gear. The 0.3 second
        // wait lets the change take effect.
        Run("Gear set_value 1", "Gear ChangeGear", "wait 0.3");
        Assert.Equal(-1, Car.direction);
        Assert.Equal("R", Text("GearLabel"));
        Run("Gear set_value 0", "Gear ChangeGear", "wait 0.3");
        Assert.Equal(1, Car.direction);
        Assert.Equal("1", Text("GearLabel"));
    }

    [Fact]
    public void AnIndicatorTogglesOffOnItsOwnSideAndSwitchesFromTheOther()
    {
        // Pressing the other side switches the indicators to it, and pressing the same side again
        // turns them off. Two presses on Hazard also end with them off.
        Run("LeftIndicator OnClicked", "RightIndicator OnClicked");
        Assert.Equal(RCC_CarControllerV3.IndicatorsOn.Right, Car.indicatorsOn);
        Run("RightIndicator OnClicked");
        Assert.Equal(RCC_CarControllerV3.IndicatorsOn.Off, Car.indicatorsOn);
        Run("Hazard OnClicked", "Hazard OnClicked");
        Assert.Equal(RCC_CarControllerV3.IndicatorsOn.Off, Car.indicatorsOn);
    }

    [Fact]
    public void TheDashboardShowsSpeedRevsFuelGearDistanceAndBlinks()
    {
        Car._fuel = 0.4f;
        Run("Start OnClicked", "LeftIndicator OnClicked", "wait 0.1");
        // At idle the rev gauge fills 800 / 7000, about 0.114.
        Assert.Equal(800f / 7000f, Get<UISprite>("RPMLabel").fillAmount, 3);
        // Colours are compared exactly. The fuel colour changes between a level of 0.4 and a level
        // of 0.2.
        Assert.Equal(new Color(0.00390625f, 0.6796875f, 0.1484375f), Get<UISprite>("RPMLabel").color);
        Assert.Equal(new Color(0.74609375f, 0.734375f, 0.24609375f), Get<UISprite>("FuelLabel").color);
        Assert.Equal("140 L", Text("FuelInfo"));
        Assert.Equal("0", Text("KMHLabel"));
        Assert.Equal("1", Text("GearLabel"));
        Assert.Equal("0", Text("DistanceTravelled"));
        Assert.Equal(new Color(1f, .5f, 0f), Get<UISprite>("leftIndicator").color);
        // An unlit indicator is half transparent. After 0.3 s the lit left one has dimmed to 0.5,
        // so it blinks.
        Assert.Equal(0.5f, Get<UISprite>("rightIndicator").alpha);
        Run("wait 0.3");
        Assert.Equal(0.5f, Get<UISprite>("leftIndicator").alpha);
        Car._fuel = 0.2f;
        Run("wait 0.1");
        Assert.Equal(new Color(0.6796875f, 0.00390625f, 0.00390625f), Get<UISprite>("FuelLabel").color);
        // Five seconds of gas must give a speed and a distance above zero, and ten seconds of
        // braking brings the speed back to "0".
        Run("Gas OnPress true", "wait 5");
        Assert.True(float.Parse(Text("KMHLabel")) > 0f && float.Parse(Text("DistanceTravelled")) > 0f);
        Run("Gas OnPress false", "Brake OnPress true", "wait 10");
        Assert.Equal("0", Text("KMHLabel"));
    }

    [Fact]
    public void APedalRisesWhilePressedAndFallsWhenReleased()
    {
        // The pedal input rises by 3 per second, reaching 0.6 after 0.2 s, and stops at 1 by 0.4
        // s. When released, it falls by 5 per second, from 1 to 0.5 in 0.1 s.
        Run("Gas OnPress true", "wait 0.2");
        Assert.Equal(0.6f, Get<RCCNGUIController>("Gas").input, 2);
        Run("wait 0.2");
        Assert.Equal(1f, Get<RCCNGUIController>("Gas").input);
        Run("Gas OnPress false", "wait 0.1");
        Assert.Equal(0.5f, Get<RCCNGUIController>("Gas").input, 2);
    }

    [Fact]
    public void TheCameraCyclesItsViewsWithTheLeftMirrorInTheDriverView()
    {
        var view = Get<VehicleCameraController>("MainCamera");
        Transform chassis = GameObject.Find("Truck").transform.Find("Chassis");
        // Three presses reach the driver view and a fourth returns to smooth follow. The left
        // mirror camera is on only in the driver view, and the mirror objects carry different
        // materials in each view.
        Run("MainCamera changeCamera", "MainCamera changeCamera", "MainCamera changeCamera", "wait 0.1");
        Assert.Equal(VehicleCameraController.Mode.DriverView, view.mode);
        Assert.True(Car._driverView);
        Assert.True(chassis.Find("Mirrors/Left Mirror").GetComponent<Camera>().enabled);
        Assert.Equal("m1", chassis.Find("Left Mirror1").GetComponent<Renderer>().material.name);
        Run("MainCamera changeCamera", "wait 0.1");
        Assert.Equal(VehicleCameraController.Mode.SmoothFollow, view.mode);
        Assert.False(Car._driverView);
        Assert.False(chassis.Find("Mirrors/Left Mirror").GetComponent<Camera>().enabled);
        Assert.Equal("m2", chassis.Find("Left Mirror2").GetComponent<Renderer>().material.name);

        // changeMirrors turns on the right mirror camera and its texture.
        Run("MainCamera changeMirrors");
        Assert.True(chassis.Find("Mirrors/Right Mirror").GetComponent<Camera>().enabled);
        Assert.True(Get<UITexture>("mirrorRightT").enabled);
    }

    [Fact]
    public void KeyRReloadsTheScene()
    {
        // Pressing and releasing R reloads scene 2, and the engine starts off again.
        Run("Start OnClicked", "press R", "release R", "wait 0.1");
        Assert.Equal(2, Engine.activeScene);
        Assert.False(Car.engineRunning);
    }
}
