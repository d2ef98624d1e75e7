// Stand-in for the Realistic Car Controller asset (RCC_CarControllerV3 with the game's own additions
// to the car, RCC_DashboardInputs, RCC_Settings). There are no vehicle physics (no wheels, forces,
// steering or gearbox): the speed rises with the gas pedal while the engine runs, falls with the
// brake pedal and slowly by itself, and the trip distance adds up what is driven; the truck stays in
// place. The engine idles and burns fuel while it runs; its lights, indicators, gears, horn and
// wipers keep the state that the dashboard sets.
using System.Collections;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public enum IndicatorsOn { Off, Right, Left, All }

    public bool canControl = true, engineRunning, lowBeamHeadLightsOn, highBeamHeadLightsOn, semiAutomaticGear, changingGear, hornOn;
    public IndicatorsOn indicatorsOn;
    public float indicatorTimer, engineRPM, speed, minEngineRPM = 800f, maxEngineRPM = 7000f;
    public int currentGear, direction = 1;

    // The pedals, and how fast (km/h per second at a full pedal) the speed changes; speed is in km/h.
    public RCCNGUIController gasPedal, brakePedal;
    public float maxspeed = 100f, acceleration = 10f, braking = 30f, rolling = 1f;

    // The game's additions: fuel (0..1), trip distance, wipers and the driver's view.
    public float _fuel = 1f, _distanceTravelled, fuelPerSecond = 0.002f;
    public bool _wiperOnOff, _driverView;
    public Animation _wiperAnim;
    public AudioSource wiperSound;

    public void KillOrStartEngine() => engineRunning = !engineRunning;
    public void Horn(bool state) => hornOn = state;
    public void OnWiper() => _wiperAnim.Play("wiper");
    public void ChangeCam(bool driverView) => _driverView = driverView;

    /// <summary>-1 is reverse, 0 the first gear; the gearbox stands in neutral while it shifts.</summary>
    public IEnumerator ChangingGear(int gear)
    {
        changingGear = true;
        yield return new WaitForSeconds(0.2f);
        currentGear = gear < 0 ? 0 : gear;
        direction = gear == -1 ? -1 : 1;
        changingGear = false;
    }

    void Update()
    {
        // The indicators blink on a 0.6 s clock.
        indicatorTimer = indicatorsOn == IndicatorsOn.Off ? 0f : (indicatorTimer + Time.deltaTime) % 0.6f;
        engineRPM = engineRunning ? minEngineRPM : 0f;
        if (engineRunning) _fuel = Mathf.Max(0f, _fuel - fuelPerSecond * Time.deltaTime);
        float gas = engineRunning ? gasPedal.input * acceleration : 0f;
        speed = System.Math.Clamp(speed + (gas - brakePedal.input * braking - rolling) * Time.deltaTime, 0f, maxspeed);
        _distanceTravelled += speed / 3.6f * Time.deltaTime;
    }
}

public class RCC_DashboardInputs : MonoBehaviour
{
    public RCC_CarControllerV3 currentCarController;
    public float RPM, maxEngineRPM, KMH, indicatorTimer, Fuel, DistanceTravelled;
    public int Gear, direction;
    public bool NGear;
    public RCC_CarControllerV3.IndicatorsOn indicators;

    // Copied once a frame, so between frames these hold the last frame's values.
    void Update()
    {
        RCC_CarControllerV3 car = currentCarController;
        RPM = car.engineRPM;
        maxEngineRPM = car.maxEngineRPM;
        KMH = car.speed;
        Gear = car.currentGear;
        NGear = car.changingGear;
        direction = car.direction;
        indicators = car.indicatorsOn;
        indicatorTimer = car.indicatorTimer;
        Fuel = car._fuel;
        DistanceTravelled = car._distanceTravelled;
    }
}

public class RCC_Settings
{
    public enum Units { KMH, MPH }

    public static readonly RCC_Settings Instance = new RCC_Settings();

    public float UIButtonSensitivity = 3f, UIButtonGravity = 5f;
    public Units units = Units.KMH;
    public bool useAccelerometerForSteering, useSteeringWheelForSteering;
}
