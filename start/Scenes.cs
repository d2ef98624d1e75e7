// The game's scenes as their scene files would build them: each script's public fields are filled
// with objects named after the fields (missing art is blank), arrays as long as the scripts index
// them, and the objects that the scripts find by name are put where they look.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LostPolygon.SwiftShadows;
using ProBuilder2.Examples;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Array fields are matched by field name alone, whatever script declares them, and get this
    /// many elements; an array field that is not listed here stays null. For example, "trailers"
    /// gets 9 elements, one for each trailer type 0..8, and "spawnPoints" gets the 11 points that
    /// Game moves.
    /// </summary>
    static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
    {
        ["_txtIAPs"] = 6, ["_trucks"] = 3, ["_txtTruckValues"] = 4, ["_progressTruckValues"] = 4, ["_transformSticks"] = 4,
        ["_spriteLocksColorI"] = 7, ["uiJobList"] = 5, ["trailers"] = 9, ["spawnPoints"] = 11,
    };

    public static void Register()
    {
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("Garage", Garage);
        Engine.AddScene("Game", Game);
        Engine.AddScene("SS_Discoball", ShadowDemo);
        // This scene builds nothing.
        Engine.AddScene("SS_Menu", () => { });
        Engine.AddScene("HueCube", () => New("HueCube").AddComponent<HueCube>());
    }

    static void MainMenu()
    {
        // On a reload of the menu, AdsManagement's own Awake destroys this second copy and keeps
        // the one from the first load.
        New("AdsManagement").AddComponent<AdsManagement>();
        // The buttons become children named after them, so GameObject.Find can reach each one by
        // name when a command sends it a message.
        Buttons(Script<MainMenu>(New("MainMenu")).transform, "BPlay BSettings BGifts BGiftBack BIAPs BIAPBack BIAPHandlesBack",
            "BRetrievingFailBack BQuit BQuitYes BQuitNo Game1 Game2 ButtonController ButtonGFX Slider CheckBox BSettingsSave",
            "BSettingsBack 100tCash 200tCash 300tCash 650tCash DoubleCash RemoveAds ButtonFB ButtonYT ButtonRate ButtonWatch");
    }

    static void Garage()
    {
        GarageMenu garage = Script<GarageMenu>(New("GarageMenu"));
        // Each element of _trucks (3 here) was made by Make as a TruckSelection, and its _truck
        // object is named like "_trucks[0]._truck".
        for (int i = 0; i < garage._trucks.Length; i++)
        {
            garage._trucks[i]._truckIndex = i;
            // ChangeColor sets the colour of this renderer's material, and the scene printout
            // shows that material as "Paint" with its colour.
            garage._trucks[i]._truck.AddComponent<MeshRenderer>().material = new Material { name = "Paint" };
            garage._trucks[i]._truck.SetActive(false);
        }
        garage._deactivateInstance._lockTruck.SetActive(false);
        // One Play button: GarageMenu hides its object, DeactivateItemGarage disables its UIButton.
        Object.Destroy(garage._deactivateInstance._buttonPlay.gameObject);
        // The filled Play button is destroyed first, so the UIButton goes on garage._buttonPlay's
        // object and both scripts work on that one object.
        garage._deactivateInstance._buttonPlay = garage._buttonPlay.AddComponent<UIButton>();
        Buttons(garage.transform, "BPlay BBack ArrowLeft ArrowRight BGifts BGiftBack BIAPs BIAPBack BIAPHandlesBack",
            "BRetrievingFailBack 100tCash 200tCash 300tCash 650tCash DoubleCash RemoveAds ButtonFB ButtonYT ButtonRate ButtonWatch",
            "BSpeed BPower BBraking ColorWhite ColorYellow ColorBlue ColorRed ColorGreen ColorPurple ColorGray ColorBlack",
            "BBuyTruckGameMoney BPaint BYesIsEnable BNoIsEnable BYesWarning BNoWarning");
    }

    static void Game()
    {
        // First, so that its Awake sets the shared state before the other scripts read it.
        New("GameVariables").AddComponent<GameVariables>();

        GameObject truck = New("Truck");
        var car = truck.AddComponent<RCC_CarControllerV3>();
        car.wiperSound = truck.AddComponent<AudioSource>();
        GameObject wipers = New("WiperBlades", truck.transform);
        car._wiperAnim = wipers.AddComponent<Animation>();
        Script<WiperControl>(wipers);
        // The mirror cameras sit under Chassis/Mirrors, and the two mirror meshes with ChangeMat
        // sit directly under Chassis.
        Transform chassis = New("Chassis", truck.transform).transform, mirrors = New("Mirrors", chassis).transform;
        New("Right Mirror", mirrors).AddComponent<Camera>();
        New("Left Mirror", mirrors).AddComponent<Camera>();
        foreach (string mirror in new[] { "Left Mirror1", "Left Mirror2" })
        {
            GameObject go = New(mirror, chassis);
            go.AddComponent<MeshRenderer>();
            Script<ChangeMat>(go);
        }

        GameObject ui = New("UIRoot");
        ui.AddComponent<RCC_DashboardInputs>().currentCarController = car;
        Script<UIManager>(ui).fadeTime = 1f;
        Script<RCCNGUIDashboardDisplay>(ui);
        // Each button type gets its own object, named after the type; "Gear" below is looked up
        // among these objects.
        foreach (RCCNGUIDashboardButton.ButtonType type in Enum.GetValues(typeof(RCCNGUIDashboardButton.ButtonType)))
            New(type.ToString(), ui.transform).AddComponent<RCCNGUIDashboardButton>()._buttonType = type;
        GameObject.Find("Gear").AddComponent<UISlider>().value = 0f;
        // Horn keeps the default button type.
        New("Horn", ui.transform).AddComponent<RCCNGUIDashboardButton>();
        car.gasPedal = New("Gas", ui.transform).AddComponent<RCCNGUIController>();
        car.brakePedal = New("Brake", ui.transform).AddComponent<RCCNGUIController>();
        Buttons(ui.transform, "BPause BContinue BSettings ButtonController Slider CheckBox BSettingsSave BSettingsBack",
            "BMainMenu BRestart Game Watch DoubleCash BTake1 BTake2 BTake3 BTake4 BTake5");

        GameObject camera = New("MainCamera");
        camera.AddComponent<Camera>();
        var view = camera.AddComponent<VehicleCameraController>();
        view.carScript = car;
        view.target = truck.transform;
        view.targetDriverViewPosition = New("DriverView", truck.transform).transform;
        view.targetFixed1Position = New("Fixed1", truck.transform).transform;
        view.targetFixed2Position = New("Fixed2", truck.transform).transform;
        view.targetDriverViewPosition.localPosition = new Vector3(-0.5f, 2.5f, 1.5f);
        view.targetFixed1Position.localPosition = new Vector3(0f, 4f, -12f);
        view.targetFixed2Position.localPosition = new Vector3(4f, 3f, 6f);
        // Fill skips the targets already set above and creates only the camera's other empty
        // fields, under the camera.
        Fill(view, camera.transform);

        // Filling JobsManager also makes and fills its trailerManager, which gets 9 trailers and
        // 11 spawn points from the lengths table.
        JobsManager jobs = Script<JobsManager>(New("GameManager"));
        foreach (GameObject trailer in jobs.trailerManager.trailers) trailer.SetActive(false);
        // The points are 100 units apart on x at z = 50. Spawn(type, 1) reads index 0, which is
        // (0, 0, 50), and Spawn(type, 4) reads (300, 0, 50).
        for (int i = 0; i < 11; i++) jobs.trailerManager.spawnPoints[i].position = new Vector3(100f * i, 0f, 50f);
        // The route has no end until a job is taken.
        jobs.pathDraw.target = null;
        // This makes Deconnect1..Deconnect11, one for each depot number.
        for (int i = 1; i <= 11; i++) New("Deconnect" + i, jobs.deconnectionTriggers);

        New("RCCResetScene").AddComponent<RCCResetScene>();
    }

    static void ShadowDemo()
    {
        GameObject prefabs = New("Prefabs");
        // The shadow template is kept under an inactive parent, so it does not run on its own and
        // is left out of the scene printout.
        prefabs.SetActive(false);
        GameObject shadow = New("Shadow", prefabs.transform);
        shadow.AddComponent<SwiftShadow>();
        var ball = New("Discoball").AddComponent<SS_Discoball>();
        ball.ShadowPrefab = shadow;
        ball.LightsCount = 12;
        New("DemoGUI").AddComponent<SS_DiscoballDemoGUI>().Logo = new Texture2D { name = "Logo" };
    }

    static GameObject New(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// All the strings are joined and then split on spaces, so each word becomes one child object
    /// of parent.
    /// </summary>
    static void Buttons(Transform parent, params string[] names)
    {
        foreach (string name in string.Join(" ", names).Split(' ')) New(name, parent);
    }

    static T Script<T>(GameObject go) where T : MonoBehaviour, new()
    {
        T script = go.AddComponent<T>();
        Fill(script, go.transform);
        return script;
    }

    /// <summary>Fills each empty public field of target as the scene file would, under parent.</summary>
    static void Fill(object target, Transform parent, string prefix = "")
    {
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(target);
            // A Unity object counts as set only while it is alive, so a destroyed reference gets
            // filled again. Any other value counts as set when it is non-null, which means boxed
            // value types such as ints and bools are never changed.
            if (value is Object o ? o : value != null) continue;
            Type type = field.FieldType;
            if (!type.IsArray) value = Make(type, prefix + field.Name, parent);
            else if (lengths.TryGetValue(field.Name, out int length))
            {
                // Each element is named with its index, for example "spawnPoints[3]", and all
                // elements share the same parent.
                var array = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++) array.SetValue(Make(type.GetElementType(), $"{prefix}{field.Name}[{i}]", parent), i);
                value = array;
            }
            // When Make returns null (for strings, structs and enums) or an array is not in the
            // table, the field keeps its value.
            if (value != null) field.SetValue(target, value);
        }
    }

    static object Make(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject)) return New(name, parent);
        if (type == typeof(Transform)) return New(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = New(name, parent);
            // AddComponent is generic, so reflection is needed here, where the type is only known
            // at run time.
            var component = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
            // Panels and marks that the scripts show later start hidden.
            if (component is UIWidget widget && name.StartsWith("_widget")) widget.alpha = 0f;
            if (component is UISprite sprite && name.StartsWith("_okay")) sprite.enabled = false;
            // Nested fields are created under this component's own object.
            Fill(component, go.transform);
            return component;
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            // Assets such as materials, textures and clips get no object; they are only given the
            // name of their field.
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        if (type.IsClass && type.IsDefined(typeof(SerializableAttribute)) && type != typeof(string))
        {
            object instance = Activator.CreateInstance(type);
            // Only instances in an array get a prefix, such as "_trucks[1].". A plain serializable
            // field's members are named by their bare field names and are placed under the same
            // parent.
            Fill(instance, parent, name.EndsWith("]") ? name + "." : "");
            return instance;
        }
        return null;
    }
}
