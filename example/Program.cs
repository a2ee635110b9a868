// The start: does the engine's part for the game's scripts on the stand-ins in stubs/. It registers the
// two scenes, built in code (no art: a placeholder is a plain object), loads MainMenu, then reads typed
// lines and runs one frame of 1/30 s after each (see README.md for the commands).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.SceneUtils;

/// <summary>
/// Registers the scenes, then turns each typed line into input for one frame. Scene order gives
/// MainMenu index 0 and Level1 index 1, which is what Application.LoadLevel(int) and
/// Application.loadedLevel use.
/// </summary>
public static class Host
{
    /// <summary>
    /// Each command advances the game by this step. "wait 1" runs Math.Round(1 / (1/30)) = 30
    /// frames. "wait 0.01" rounds 0.3 down to 0 and runs no frame at all, because wait returns
    /// before the usual frame.
    /// </summary>
    public const float FrameSeconds = 1 / 30f;

    /// <summary>
    /// This runs before Main first touches Host, so both scenes exist before Load("MainMenu").
    /// </summary>
    static Host()
    {
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("Level1", Level1);
    }

    public static void Main()
    {
        Load("MainMenu");
        string line;
        // The loop ends at the end of input, or when a script calls Application.Quit, which sets
        // QuitRequested during the frame. That flag is checked before reading, so the program
        // leaves without waiting for another line.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Load(string scene) => Engine.Load(scene);

    /// <summary>One typed line, then a frame; "wait" runs its own frames.</summary>
    public static void Run(string line)
    {
        // Only spaces separate words, and empty entries are dropped. A blank line gives no words,
        // so FirstOrDefault is null: it does nothing but still runs one frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.FirstOrDefault())
            {
                case null:
                    break;
                case "wait":
                    // If no number follows "wait", w[1] throws. The exception is caught below, and
                    // then a single frame runs.
                    for (int i = (int)Math.Round(Number(w[1]) / FrameSeconds); i > 0; i--)
                    {
                        Engine.Frame(FrameSeconds);
                    }
                    return;
                case "key":
                    // Engine.Frame clears the key and the click at its end, so only the frame at
                    // the end of this method sees them.
                    Input.pressedKey = Enum.Parse<KeyCode>(w[1]);
                    break;
                case "click":
                    Input.mouseDown = true;
                    // The camera's screen is 800 x 600, so "click 400 300" gives a ray straight
                    // along +z from the camera.
                    Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                    break;
                case "move":
                    // The position setter stores the world value minus the parent's position, so
                    // the object lands at exactly these world coordinates.
                    Active(w[1]).transform.position = new Vector3(Number(w[2]), Number(w[3]), Number(w[4]));
                    break;
                case "show":
                    // Only root objects are walked here, because Show recurses into children
                    // itself.
                    foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null))
                    {
                        Show(root.transform, "");
                    }
                    Console.WriteLine("PlayerPrefs: " + string.Join(", ", PlayerPrefs.All.Select(p => p.Key + "=" + p.Value)));
                    Console.WriteLine("timeScale " + Time.timeScale + ", gravity " + Physics.gravity + ", volume " + AudioListener.volume);
                    break;
                default:
                    // A line "Name Method a b" finds the active object Name and calls its public
                    // Method, with a and b converted to the parameter types.
                    Press(Active(w[0]), w);
                    break;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps a script's exception in TargetInvocationException, so the inner
            // message is printed. Parse and lookup errors have no inner exception and print their
            // own message. The frame still runs afterwards.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
        Engine.Frame(FrameSeconds);
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on any machine locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// GameObject.Find skips inactive objects, so a dialog built inactive can't be named until a
    /// script activates it.
    /// </summary>
    static GameObject Active(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

    /// <summary>What a button does: the public method of that name on one of the object's scripts.</summary>
    static void Press(GameObject go, string[] w)
    {
        // Scripts are tried in the order they were added, and the first one with a public method
        // of that name wins. An overloaded name makes GetMethod throw an AmbiguousMatchException,
        // which is reported as an error.
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = script.GetType().GetMethod(w[1]);
            if (m != null)
            {
                // Parameter i takes word 2 + i, converted with the invariant culture. Missing
                // words throw IndexOutOfRangeException, and extra words are ignored.
                m.Invoke(script, m.GetParameters().Select((p, i) => Convert.ChangeType(w[2 + i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                return;
            }
        }
        throw new ArgumentException(go.name + " has no " + w[1]);
    }

    static void Show(Transform t, string indent)
    {
        // Stopping at an inactive object also hides its whole subtree, so activeSelf here acts
        // like activeInHierarchy.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        Text text = t.GetComponent<Text>();
        Image image = t.GetComponent<Image>();
        AudioSource audio = t.GetComponent<AudioSource>();
        // "text ?" uses Object's bool conversion, which is true when the component exists. The
        // position is printed only when it is not (0, 0, 0).
        Console.WriteLine(indent + t.name + (text ? " \"" + text.text + "\"" : "") + (image ? (image.enabled ? " [image on]" : " [image off]") : "")
            + (audio ? (audio.isPlaying ? " [playing]" : " [stopped]") : "") + (t.position.Equals(default(Vector3)) ? "" : " at " + t.position));
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), indent + "  ");
        }
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object a root.
        go.transform.SetParent(parent?.transform);
        // While a scene is being built, Engine.Awaken returns at once. Awake therefore waits until
        // Load wakes the active roots, or until a later SetActive(true).
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

    static BoxCollider Box(GameObject go, Vector3 position, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        // The center stays zero, so the box is centred on this world position.
        go.transform.position = position;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static void MainMenu()
    {
        Image logo = Add<Image>("Logo");
        Add<Image>("Loading").enabled = false;
        Add<AudioSource>("buttonclick");
        Add<GoogleMobileAdsDemoScript>("Ads");
        // Only the menu panel starts active. The same array (menu, garage, levels) is also handed
        // to the garage and level scripts below.
        GameObject menu = Make("MenuPanel"), garage = Make("GaragePanel", null, false), levels = Make("LevelSelectionPanel", null, false);

        MainMenuScriptNew main = Add<MainMenuScriptNew>("MainMenu");
        main.MainMenuButtons = Make("MainMenuButtons", menu);
        main.RateUsDialog = Make("RateUsDialog", menu, false);
        main.ExitDialog = Make("ExitDialog", menu, false);
        main.Selections = new[] { menu, garage, levels };
        main.logoImage = logo;

        BusSelectionScriptNew buses = Add<BusSelectionScriptNew>("Garage", garage);
        buses.Selections = main.Selections;
        buses.busPrices = new[] { 1000, 2000, 3000 };
        buses.cashText = Add<Text>("Cash", garage);
        buses.BuyButton = Make("Buy", garage);
        buses.Locked = Make("locked", garage, false);
        buses.BusPriceText = Add<Text>("BusPrice", garage);
        buses.unlockAll = Make("Unlock", garage);
        buses.BuyDialog = Make("BuyDialog", garage, false);
        buses.NotEnoughCashDialog = Make("NotEnoughCashDialog", garage, false);
        buses.leftButton = Make("Left", garage);
        buses.rightButton = Make("Right", garage);
        buses.VideoButton = Make("Video", garage);
        // Range(1, 3) with i + 4 gives the names Bus5, Bus6 and Bus7, and the loop tags them "1",
        // "2" and "3".
        GameObject[] models = Enumerable.Range(1, 3).Select(i => Make("Bus" + (i + 4), garage)).ToArray();
        for (int i = 0; i < 3; i++)
        {
            models[i].tag = (i + 1).ToString();
            models[i].AddComponent<BoxCollider>();
            models[i].AddComponent<BusRotation>();
        }
        buses.Bus5 = models[0];
        buses.Bus6 = models[1];
        buses.Bus7 = models[2];
        GameObject pointer = Make("Pointer", garage);
        pointer.AddComponent<CurrentBusScript>();
        // The bus models sit at the origin with default 1 x 1 x 1 boxes, so each one overlaps this
        // 2 x 2 x 2 trigger. The garage starts inactive and Engine.Boxes takes only active
        // objects, so those enter events come in the first frame after the garage is shown.
        Box(pointer, new Vector3(0, 0, 0), new Vector3(2, 2, 2), true);

        LevelSelectionScript selection = Add<LevelSelectionScript>("LevelSelection", levels);
        selection.Selections = main.Selections;
        // This makes ten lock objects, Lock1 to Lock10, in order.
        selection.locks = Enumerable.Range(1, 10).Select(i => Make("Lock" + i, levels)).ToArray();
        selection.Pleasewait = Make("Pleasewait", levels, false);
    }

    static void Level1()
    {
        GameplayScript game = Add<GameplayScript>("Gameplay");
        game.GameCompleteDialog = Add<GameCompleteScript>("GameCompleteDialog", null, false).gameObject;
        game.GameFailDialog = Add<GameFailScript>("GameFailDialog", null, false).gameObject;
        game.GameButtons = new[] { Make("GameButtons") };
        game.TimeText = Add<Text>("TimeText");
        game.RewardText = Add<Text>("RewardText");
        game.pausedialouge = Make("PauseDialog", null, false);
        game.completeimg = Make("CompleteImage", null, false);
        game.failimg = Make("FailImage", null, false);
        game.waitImg = Make("WaitImage", null, false);
        game.parachut = Make("ParachuteButton");
        game.Controls = Enumerable.Range(0, 4).Select(i => Make("Controls" + i)).ToArray();
        game.Levels = new GameObject[10];
        game.LevelPos = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            game.Levels[i] = Make("Layout" + (i + 1));
            // Layouts sit at the origin, so these world positions equal local ones. Each layout
            // has a finish at z 100, a checkpoint at z 50 and a wide fail zone at y -20, all of
            // them triggers.
            Box(Make("Finish", game.Levels[i]), new Vector3(0, 1, 100), new Vector3(20, 10, 2), true).gameObject.AddComponent<CompCollider>();
            Box(Make("FailZone", game.Levels[i]), new Vector3(0, -20, 0), new Vector3(1000, 2, 1000), true).gameObject.AddComponent<FailCollider>();
            Box(Make("Checkpoint", game.Levels[i]), new Vector3(0, 1, 50), new Vector3(20, 10, 2), true).gameObject.AddComponent<CheckPoints>();
            game.LevelPos[i] = Make("LevelPos" + (i + 1));
            // For example, LevelPos3 sits at (3, 1, 0) with a yaw of 30 degrees.
            game.LevelPos[i].transform.localPosition = new Vector3(i + 1, 1, 0);
            game.LevelPos[i].transform.localEulerAngles = new Vector3(0, 10 * (i + 1), 0);
        }

        GameObject vehicles = Make("Vehicles");
        foreach (string name in new[] { "transformer", "malcomBicycle", "truck" })
        {
            // All three vehicles start inactive, tagged Player, each with a unit box. Only the
            // bicycle gets no CoM child.
            GameObject vehicle = Make(name, vehicles, false);
            vehicle.tag = "Player";
            vehicle.AddComponent<BoxCollider>();
            if (name != "malcomBicycle")
            {
                Make("CoM", vehicle).transform.localPosition = new Vector3(0, 0.5f, 0);
            }
        }
        // Children keep their insertion order, so child 0 is the transformer.
        GameObject transformer = vehicles.transform.GetChild(0).gameObject;
        transformer.AddComponent<Rigidbody>().isKinematic = true;
        transformer.AddComponent<HeroFlyingScript>().turnFactor = 5;

        GameObject objective = Make("ObjectiveDialogue");
        Add<Text>("LevelText", objective);
        Add<Text>("ObjectiveText", objective);
        GameObject camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<VehicleCameraController>();
        // Play only sets isPlaying, so "show" lists GPSound as [playing] from the start.
        Add<AudioSource>("GPSound").Play();
        Add<AudioSource>("buttonclick");
        Add<GoogleMobileAdsDemoScript>("Ads");
        // The ground is solid, not a trigger, so it gives no trigger events against other solid
        // boxes. Its top is at y -0.5, where a downward ray stops.
        Box(Make("Ground"), new Vector3(0, -1, 0), new Vector3(1000, 1, 1000), false);
        Add<PlaceTargetWithMouse>("Target");
    }
}
