/*
 * Holds game-wide state in static fields that any script reads, filling them once in Awake from
 * scene objects, the saved player file and PlayerPrefs.
 */
using UnityEngine;

public class GameVariables : MonoBehaviour
{

    public static float fuelInput;
    public static int vehicleIndex;
    public static int travellingInput;
    public static int cash = 0;
    public static UIManager uiManager;
    public static RCC_CarControllerV3 carController;
    public static JobsManager jobsManager;
    public static JobProperty selectedJob;

    void Awake()
    {
        // Must come before the car lookup, which reads the UIManager's dashboard component.
        uiManager = GameObject.Find("UIRoot").GetComponent<UIManager>();
        jobsManager = GameObject.Find("GameManager").GetComponent<JobsManager>();
        // The scene's car, the saved cash and truck, and the fuel that the last delivery left.
        carController = uiManager.GetComponent<RCC_DashboardInputs>().currentCarController;
        using (ES2Reader reader = ES2Reader.Create("PlayerData.bytes"))
        {
            cash = reader.Read<int>("Cash");
            vehicleIndex = reader.Read<int>("SelectedVehicle");
        }
        // Defaults to 1 when no fuel was saved, and is then copied into the car.
        fuelInput = PlayerPrefs.GetFloat("Fuel", 1f);
        carController._fuel = fuelInput;
    }
}
