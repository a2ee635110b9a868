/*
 * Runs the game's scenes in a headless host and checks the results through xUnit. Each test drives
 * the game by feeding typed lines to Host.Run: scene button calls, "wait" seconds, "key", "move"
 * and "click". It then reads the results back from active GameObjects, PlayerPrefs, Time, Physics
 * and the captured console text. The helpers build on one another: Garage opens the garage from
 * MainMenu, Level loads a level and presses Ok, and EndLevel adds driving to a place and waiting.
 * Because PlayerPrefs and the engine are shared, each test first writes the prefs it depends on.
 */
using System;
using System.IO;
using EVP;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game run through the host's scenes as the program joins them: the game
/// starts on MainMenu, and buttons, keys, clicks and driving are the host's typed lines.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Space-separated x y z coordinates appended to a "move" line. The tests expect a vehicle
    /// moved to FinishLine to complete the level and one moved to FailZone, 20 below the origin, to
    /// fail it.
    /// </summary>
    const string FinishLine = "0 1 100", FailZone = "0 -20 0";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test captures its console output in its
    /// own writer. Tests search it for ad and OpenURL lines.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// Redirects the console before loading MainMenu so that output from the menu's start is
    /// captured too. It clears the billing flag and the stored balance of that product, so a
    /// purchase made by an earlier test never carries over.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(log);
        StoreBilling.Paid = false;
        PlayerPrefs.SetInt("balance:" + SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID, 0);
        Host.Load("MainMenu");
    }

    /// <summary>
    /// Hands each line to Host.Run in the given order. Later lines act on the state left by earlier
    /// ones, so "move" followed by "wait 4" drives first and then lets 4 seconds pass.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Run(line);
        }
    }

    /// <summary>
    /// Unity's GameObject.Find returns only active objects, so this is true only while the named
    /// object is active in the scene.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    static int Pref(string key) => PlayerPrefs.GetInt(key);

    /// <summary>
    /// Dereferences the Find result directly, so it throws when the object is inactive. Call it
    /// only for objects that are shown.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Checks whether the Image component is enabled rather than whether the object is active. The
    /// object must still be shown, or the lookup throws.
    /// </summary>
    static bool ImageOn(string name) => GameObject.Find(name).GetComponent<Image>().enabled;

    /// <summary>
    /// Asserts that the named panel is active and that the other two of the three are not. A name
    /// outside the list makes all three required to be hidden.
    /// </summary>
    static void OnlyPanel(string panel)
    {
        foreach (string name in new[] { "MenuPanel", "GaragePanel", "LevelSelectionPanel" })
        {
            Assert.Equal(name == panel, Shown(name));
        }
    }

    /// <summary>
    /// Writes the cash and relocks the second and third buses before clicking Garage, so the garage
    /// always opens with Bus6 and Bus7 locked. It must run while MainMenu is loaded.
    /// </summary>
    static void Garage(int cash)
    {
        PlayerPrefs.SetInt("UserCash", cash);
        PlayerPrefs.SetInt("Bus2Status", 0);
        PlayerPrefs.SetInt("Bus3Status", 0);
        Run("MainMenu GarageButtonClicked");
    }

    /// <summary>
    /// The "locked" badge and the Buy button are expected to show and hide together. The buy and
    /// not-enough-cash dialogs hide both of them.
    /// </summary>
    static void Locked(bool locked)
    {
        Assert.Equal(locked, Shown("locked"));
        Assert.Equal(locked, Shown("Buy"));
    }

    /// <summary>
    /// Level1 serves all ten levels, and CurrentLevel picks which layout it builds. Pressing Ok
    /// closes the objective dialogue and sets Time.timeScale to 1, which starts the countdown.
    /// </summary>
    static void Level(int n)
    {
        PlayerPrefs.SetInt("CurrentLevel", n);
        Host.Load("Level1");
        Run("Gameplay ObjectiveOkButtonClicked");
    }

    /// <summary>
    /// Returns the first of the three vehicles that is active. Each level activates exactly one of
    /// them, as the layout test checks.
    /// </summary>
    static string Vehicle() => Array.Find(new[] { "transformer", "malcomBicycle", "truck" }, Shown);

    /// <summary>
    /// Four seconds covers both endings. The complete dialog appears 1.5 + 0.7 + 1.7 = 3.9 s after
    /// the finish line, and the fail dialog appears within 4 s of entering the fail zone.
    /// </summary>
    static void EndLevel(int n, string place)
    {
        Level(n);
        Run("move " + Vehicle() + " " + place, "wait 4");
    }

    [Fact]
    public void MenuStartShowsTheButtonsAndDisablesTheLogoAfterFiveSeconds()
    {
        // A stored count of 1 becomes 2 on start, and the rate dialog stays hidden.
        PlayerPrefs.SetInt("ShowRateDialog", 1);
        Host.Load("MainMenu");
        OnlyPanel("MenuPanel");
        Assert.True(Shown("MainMenuButtons"));
        Assert.False(Shown("RateUsDialog") || Shown("ExitDialog"));
        Assert.Equal(2, Pref("ShowRateDialog"));
        // The logo is still on at 4.9 s and off by 5.1 s, which brackets the five-second switch.
        Run("wait 4.9");
        Assert.True(ImageOn("Logo"));
        Run("wait 0.2");
        Assert.False(ImageOn("Logo"));
    }

    [Fact]
    public void RateDialogShowsOnEveryThirdStartUntilLiked()
    {
        PlayerPrefs.SetInt("AlreadyRated", 0);
        // Loading with a count of 2 shows nothing and leaves 3, and the next load shows the
        // dialog. Together with the loads at 6 and 9, this means the dialog appears when the count
        // read at start is a multiple of three, until AlreadyRated is 1.
        PlayerPrefs.SetInt("ShowRateDialog", 2);
        Host.Load("MainMenu");
        Assert.False(Shown("RateUsDialog"));
        Host.Load("MainMenu");
        Assert.True(Shown("RateUsDialog"));
        Assert.False(Shown("MainMenuButtons"));
        // Later only hides the dialog and leaves AlreadyRated at 0, so the dialog can return. Like
        // sets it to 1 and opens the store page.
        Run("MainMenu LaterButtonClicked");
        Assert.False(Shown("RateUsDialog"));
        Assert.True(Shown("MainMenuButtons"));
        Assert.Equal(0, Pref("AlreadyRated"));

        PlayerPrefs.SetInt("ShowRateDialog", 6);
        Host.Load("MainMenu");
        Run("MainMenu LikeButtonClicked");
        Assert.Equal(1, Pref("AlreadyRated"));
        Assert.False(Shown("RateUsDialog"));
        Assert.True(Shown("MainMenuButtons"));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", log.ToString());

        PlayerPrefs.SetInt("ShowRateDialog", 9);
        Host.Load("MainMenu");
        Assert.False(Shown("RateUsDialog"));
    }

    [Fact]
    public void EscapeShowsAnAdAndTheExitDialog_NoGoesBack_YesQuits()
    {
        // Escape on the menu shows an ad and the exit dialog. Quit shows the same dialog without
        // Escape.
        Run("key Escape");
        Assert.True(Shown("ExitDialog"));
        Assert.False(Shown("MainMenuButtons"));
        Assert.Contains("Unity ad shown", log.ToString());
        Run("MainMenu NoButtonClicked");
        Assert.False(Shown("ExitDialog"));
        Assert.True(Shown("MainMenuButtons"));
        Run("MainMenu QuitButtonClicked");
        Assert.True(Shown("ExitDialog"));
        Run("MainMenu YesButtonClicked");
        Assert.True(Engine.QuitRequested);
        // QuitRequested is static, so it is cleared here to keep it from leaking into later tests.
        Engine.QuitRequested = false;
    }

    [Fact]
    public void MoreAppsOpensTheDeveloperPage()
    {
        Run("MainMenu MoreAppsButtonClicked");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/dev?id=", log.ToString());
    }

    [Fact]
    public void PlayShowsTheLevelsWithTheUnlockedOnesOpen_BackShowsTheMenu()
    {
        PlayerPrefs.SetInt("totalLevels", 3);
        // The loading image is switched on first so the test can prove that Play switches it off.
        GameObject.Find("Loading").GetComponent<Image>().enabled = true;
        Run("MainMenu PlayButtonClicked");
        OnlyPanel("LevelSelectionPanel");
        Assert.False(ImageOn("Loading"));
        // With totalLevels 3, Lock1 to Lock3 are hidden and Lock4 to Lock10 are shown.
        for (int i = 1; i <= 10; i++)
        {
            Assert.Equal(i > 3, Shown("Lock" + i));
        }
        Run("LevelSelection BackButtonClicked");
        OnlyPanel("MenuPanel");
    }

    [Fact]
    public void LevelButtonShowsWaitThenAnAdThenLoadsTheLevel()
    {
        // The button argument is one less than the level, so 4 stores CurrentLevel 5.
        Run("MainMenu PlayButtonClicked", "LevelSelection LevelButtonClicked 4");
        Assert.Equal(5, Pref("CurrentLevel"));
        Assert.True(Shown("Pleasewait"));
        // Timing windows: the ad comes between 0.6 and 0.8 s, Pleasewait is gone by 1.1 s, and
        // scene 1 replaces scene 0 between 1.1 and 1.4 s.
        Run("wait 0.6");
        Assert.DoesNotContain("Interstitial", log.ToString());
        Run("wait 0.2");
        Assert.Contains("Interstitial ad shown", log.ToString());
        Run("wait 0.3");
        Assert.False(Shown("Pleasewait"));
        Assert.True(ImageOn("Loading"));
        Assert.Equal(0, Application.loadedLevel);
        Run("wait 0.3");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("Level 5", Text("LevelText"));
    }

    [Fact]
    public void EachLevelSetsItsLayoutVehicleCameraTimeAndControls()
    {
        // Tables indexed by level n−1 give the vehicle index and the level time. Tables indexed by
        // vehicle c give the camera distance, height and controls number. For example, level 4
        // gives c=2, the truck, with 300 s, distance 5, height 2 and Controls2.
        int[] child = { 0, 1, 0, 2, 0, 0, 0, 1, 2, 1 };
        float[] time = { 180, 300, 300, 300, 300, 360, 360, 360, 300, 300 };
        string[] vehicles = { "transformer", "malcomBicycle", "truck" };
        float[] distance = { 12, 3.5f, 5 }, height = { 6, 2, 2 };
        int[] controls = { 3, 0, 2 };
        for (int n = 1; n <= 10; n++)
        {
            // Gravity is set to −1 before each load so the test can prove that loading a level
            // restores −9.8.
            Physics.gravity = new Vector3(0, -1, 0);
            PlayerPrefs.SetInt("CurrentLevel", n);
            Host.Load("Level1");
            for (int i = 1; i <= 10; i++)
            {
                Assert.Equal(i == n, Shown("Layout" + i));
            }
            Transform cars = GameObject.Find("Vehicles").transform, pos = GameObject.Find("LevelPos" + n).transform;
            Assert.Equal(pos.localPosition, cars.localPosition);
            Assert.Equal(pos.rotation.eulerAngles, cars.rotation.eulerAngles);
            Assert.Equal("Level " + n, Text("LevelText"));
            Assert.Equal("Ultimate Transformation and Teleportation", Text("ObjectiveText"));
            int c = child[n - 1];
            for (int k = 0; k < 3; k++)
            {
                Assert.Equal(k == c, Shown(vehicles[k]));
                // Each vehicle has its own controls: transformer uses Controls3, bicycle Controls0
                // and truck Controls2. Controls1 is never shown.
                Assert.Equal(k == c, Shown("Controls" + controls[k]));
            }
            Assert.False(Shown("Controls1"));
            VehicleCameraController camera = Object.FindObjectOfType<VehicleCameraController>();
            // The camera follows the bicycle object itself, and for the other two vehicles it
            // follows their CoM child.
            Assert.Same(c == 1 ? cars.GetChild(1) : cars.GetChild(c).FindChild("CoM"), camera.target);
            Assert.Equal(distance[c], camera.smoothFollowSettings.distance);
            Assert.Equal(height[c], camera.smoothFollowSettings.height);
            Assert.Equal(time[n - 1], Object.FindObjectOfType<GameplayScript>().LevelTime);
            Assert.Equal(new Vector3(0, -9.8f, 0), Physics.gravity);
            // Levels start frozen behind the objective dialogue, with time scale 0 and the game
            // buttons hidden.
            Assert.Equal(0, Time.timeScale);
            Assert.False(Shown("GameButtons"));
        }
    }

    [Fact]
    public void OkStartsTheCountdown_TimeOutEndsOnTheFailDialog()
    {
        Level(1);
        Assert.False(Shown("ObjectiveDialogue"));
        Assert.True(Shown("GameButtons"));
        Assert.Equal(1, Time.timeScale);
        // Level 1 lasts 180 s. After 5.5 s, 174.5 s are left and the display shows "2 : 54", so
        // seconds are truncated. After 175.5 s, 4.5 s are left and it shows "0 : 04". The next 4.6
        // s run past zero.
        Run("wait 5.5");
        Assert.Equal("2 : 54", Text("TimeText"));
        Run("wait 170");
        Assert.Equal("0 : 04", Text("TimeText"));
        Run("wait 4.6");
        Assert.True(Shown("FailImage"));
        Assert.False(Shown("GameButtons") || Shown("WaitImage"));
        // The fail image lasts between 1.3 and 1.5 s. The wait image and the ad follow, and the
        // dialog appears within 1.7 s after that and freezes the game.
        Run("wait 1.3");
        Assert.True(Shown("FailImage"));
        Run("wait 0.2");
        Assert.True(Shown("WaitImage"));
        Assert.False(Shown("FailImage"));
        Run("wait 0.7");
        Assert.Contains("Interstitial ad shown", log.ToString());
        Assert.False(Shown("GameFailDialog"));
        Run("wait 1.7");
        Assert.True(Shown("GameFailDialog"));
        Assert.False(Shown("WaitImage"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(Object.FindObjectOfType<VehicleCameraController>().enabled);
    }

    [Fact]
    public void FinishLinePaysAndUnlocksTheNextLevelOnlyFromTheHighest()
    {
        // Level 2 is the highest unlocked level here, so finishing it raises totalLevels to 3 and
        // pays 1000, taking 100 to 1100.
        PlayerPrefs.SetInt("totalLevels", 2);
        PlayerPrefs.SetInt("UserCash", 100);
        Level(2);
        Run("move malcomBicycle " + FinishLine);
        Assert.Equal(1100, Pref("UserCash"));
        Assert.Equal("Reward: 1000", Text("RewardText"));
        Assert.Equal(3, Pref("totalLevels"));
        Assert.False(GameObject.Find("GPSound").GetComponent<AudioSource>().isPlaying);
        Assert.True(Shown("CompleteImage"));
        Assert.False(Shown("GameButtons"));
        Run("wait 1.5");
        Assert.True(Shown("WaitImage"));
        Assert.False(Shown("CompleteImage"));
        // After completion the finish collider stops being a trigger, so it cannot fire a second
        // time.
        Assert.False(GameObject.Find("Finish").GetComponent<BoxCollider>().isTrigger);
        Run("wait 0.7");
        Assert.Contains("Interstitial ad shown", log.ToString());
        Run("wait 1.7");
        Assert.True(Shown("GameCompleteDialog"));
        Assert.Equal(0, Time.timeScale);

        // Finishing level 1, which is not the highest, adds 500 (1100 to 1600) and leaves
        // totalLevels at 3.
        EndLevel(1, FinishLine);
        Assert.Equal(1600, Pref("UserCash"));
        Assert.Equal(3, Pref("totalLevels"));
    }

    [Fact]
    public void FailZoneStopsTheCameraAndEndsOnTheFailDialog()
    {
        Level(1);
        // The camera stops at once in the fail zone, before the fail image sequence runs.
        Run("move transformer " + FailZone);
        Assert.False(Object.FindObjectOfType<VehicleCameraController>().enabled);
        Assert.True(Shown("FailImage"));
        Run("wait 4");
        Assert.True(Shown("GameFailDialog"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void CompleteDialogNextGoesOnPastTenToTheMenu_RestartAndHome()
    {
        EndLevel(3, FinishLine);
        // Next from level 3 loads level 4. From level 10 it returns to the menu, scene 0, and
        // restores the time scale to 1.
        Run("GameCompleteDialog NextButtonClicked");
        Assert.Equal(4, Pref("CurrentLevel"));
        Assert.Equal("Level 4", Text("LevelText"));
        EndLevel(10, FinishLine);
        Run("GameCompleteDialog NextButtonClicked");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1, Time.timeScale);

        EndLevel(5, FinishLine);
        // Restart reloads scene 1 at the same level, and Home goes to scene 0.
        Run("GameCompleteDialog RestartButtonClicked");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("Level 5", Text("LevelText"));
        EndLevel(5, FinishLine);
        Run("GameCompleteDialog HomeButtonClicked");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void FailDialogRestartAndHome()
    {
        EndLevel(4, FailZone);
        Run("GameFailDialog RestartButtonClicked");
        Assert.Equal("Level 4", Text("LevelText"));
        EndLevel(4, FailZone);
        // The log is cleared here so the ad line found next can only come from the Home button.
        log.GetStringBuilder().Clear();
        Run("GameFailDialog HomeButtonClicked");
        Assert.Contains("Unity ad shown", log.ToString());
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void PauseFreezesTheCountdownUntilResumed_SoundAndPauseMenu()
    {
        Level(1);
        // Pausing sets the time scale to 0. The 2 s wait then leaves the displayed time unchanged
        // until Resume.
        Run("wait 1", "Gameplay pausebuttonclicked");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("PauseDialog"));
        Assert.Contains("Unity ad shown", log.ToString());
        string time = Text("TimeText");
        Run("wait 2");
        Assert.Equal(time, Text("TimeText"));
        Run("Gameplay ResumeButtonClicked");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("PauseDialog"));
        // The sound buttons switch AudioListener.volume between 0 and 1.
        Run("Gameplay SoundOff");
        Assert.Equal(0, AudioListener.volume);
        Run("Gameplay SoundOn");
        Assert.Equal(1, AudioListener.volume);
        // Restart from the pause menu brings back the objective dialogue rather than the running
        // level.
        Run("Gameplay pausebuttonclicked", "Gameplay RestartButtonClicked");
        Assert.True(Shown("ObjectiveDialogue"));
        Run("Gameplay HomeButtonClicked");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void ParachuteLowersGravityThenFreesTheTransformer()
    {
        Level(1);
        // The parachute lowers gravity to −1 and keeps the transformer kinematic until somewhere
        // within 0.3 s, then hands it to physics with a wider camera.
        Run("Gameplay parachuteOn");
        Assert.Equal(new Vector3(0, -1, 0), Physics.gravity);
        Rigidbody body = GameObject.Find("transformer").GetComponent<Rigidbody>();
        Assert.True(body.isKinematic);
        Run("wait 0.3");
        Assert.False(body.isKinematic);
        VehicleCameraController.SmoothFollowSettings follow = Object.FindObjectOfType<VehicleCameraController>().smoothFollowSettings;
        Assert.Equal((5f, 12f, 0.2f, 120f), (follow.distance, follow.height, follow.viewHeightRatio, follow.heightDamping));
        // Physics.gravity is global, so this shows that reloading a level resets it to −9.8.
        Host.Load("Level1");
        Assert.Equal(new Vector3(0, -9.8f, 0), Physics.gravity);
    }

    [Fact]
    public void CheckpointHidesWhenThePlayerPasses()
    {
        Level(1);
        // Passing z 50 hides the checkpoint, while the finish stays in place.
        Run("move transformer 0 1 50");
        Assert.False(Shown("Checkpoint"));
        Assert.True(Shown("Finish"));
    }

    [Fact]
    public void FlyingSteerSlidesSidewaysAndStopsAtZero()
    {
        Level(1);
        Transform hero = GameObject.Find("transformer").transform;
        // The expected shift is speed × 31 × Host.FrameSeconds for the one-second wait, with speed
        // = 2 × turnFactor.
        float speed = 2 * hero.GetComponent<HeroFlyingScript>().turnFactor, x = hero.localPosition.x;
        Run("transformer RightButtonDown 2", "wait 1");
        Assert.Equal(x + speed * 31 * Host.FrameSeconds, hero.localPosition.x, 3);
        // Steering left for the same time brings x back to the start.
        Run("transformer LeftButtonDown 2", "wait 1");
        Assert.Equal(x, hero.localPosition.x, 3);
        // With a 15° tilt and an argument of 0, the hero does not move sideways and its z rotation
        // settles back to 0.
        hero.localEulerAngles = new Vector3(0, 0, 15);
        Run("transformer RightButtonDown 0", "wait 1");
        Assert.Equal(x, hero.localPosition.x, 3);
        Assert.Equal(0, hero.localEulerAngles.z);
    }

    [Fact]
    public void GarageBrowsesTheThreeBusesWithTheirLocksAndPrices()
    {
        // Bus5, the first bus, is owned, so it shows no price and no Left arrow. The cash is
        // displayed with a leading space, as " 300".
        Garage(300);
        OnlyPanel("GaragePanel");
        Assert.True(Shown("Bus5"));
        Assert.False(Shown("Bus6") || Shown("Left"));
        Locked(false);
        Assert.Equal("", Text("BusPrice"));
        Assert.Equal(" 300", Text("Cash"));
        // Each Right moves one bus along and updates currentVehicle: Bus6 is 2 at 1000 XPs and
        // Bus7 is 3 at 2000 XPs. The Right arrow hides at the last bus.
        Run("Garage RightButtonClicked");
        Assert.True(Shown("Bus6") && Shown("Unlock"));
        Assert.False(Shown("Bus5"));
        Locked(true);
        Assert.Equal("1000 XPs", Text("BusPrice"));
        Assert.Equal(2, CurrentBusScript.currentVehicle);
        Run("Garage RightButtonClicked");
        Assert.True(Shown("Bus7"));
        Assert.False(Shown("Right"));
        Assert.Equal("2000 XPs", Text("BusPrice"));
        Assert.Equal(3, CurrentBusScript.currentVehicle);
        Run("Garage LeftButtonClicked");
        Assert.True(Shown("Bus6"));
        Assert.Equal("1000 XPs", Text("BusPrice"));
        Assert.Equal(2, CurrentBusScript.currentVehicle);
        Transform model = GameObject.Find("Bus6").transform;
        // The shown model turns −30° on x each second.
        float turn = model.localEulerAngles.x;
        Run("wait 1");
        Assert.Equal(turn - 30, model.localEulerAngles.x, 3);
    }

    [Fact]
    public void BuyWithEnoughCash_NoAndTooLittleCashBringTheLockBack()
    {
        Garage(1200);
        // Bus6 is stored as Bus2Status. Opening the buy dialog hides the lock and the Buy button,
        // and choosing No brings them back.
        Run("Garage RightButtonClicked", "Garage BuyButtonClicked");
        Assert.True(Shown("BuyDialog"));
        Locked(false);
        Run("Garage NoButtonClickedBuyDialog");
        Assert.False(Shown("BuyDialog"));
        Locked(true);
        // Buying deducts 1000 from 1200, leaving 200. It unlocks Bus6 and clears its price.
        Run("Garage BuyButtonClicked", "Garage YesButtonClickedBuyDialog");
        Assert.False(Shown("BuyDialog"));
        Assert.Equal(1, Pref("Bus2Status"));
        Assert.Equal(200, Pref("UserCash"));
        Assert.Equal("200", Text("Cash"));
        Assert.Equal("", Text("BusPrice"));

        // Bus7 costs 2000, which is more than the 200 left, so the shop shows the not-enough-cash
        // dialog and leaves the cash untouched.
        Run("Garage RightButtonClicked", "Garage BuyButtonClicked");
        Assert.True(Shown("NotEnoughCashDialog"));
        Assert.False(Shown("BuyDialog"));
        Locked(false);
        Run("Garage OkButtonNotEnoughCash");
        Assert.False(Shown("NotEnoughCashDialog"));
        Locked(true);
        Assert.Equal(200, Pref("UserCash"));
    }

    [Fact]
    public void SelectAnOpenBusGoesToTheLevels_ALockedOneAsksToBuy()
    {
        Garage(0);
        // Selecting the owned first bus stores 1 and shows loading, and the level panel replaces
        // it by 1.5 s.
        Run("Garage SelectButtonClicked");
        Assert.Equal(1, Pref("SelectedBus"));
        Assert.True(ImageOn("Loading"));
        Run("wait 1.5");
        OnlyPanel("LevelSelectionPanel");
        Assert.False(ImageOn("Loading"));

        Host.Load("MainMenu");
        Garage(0);
        // A locked bus shows the not-enough-cash dialog without loading.
        Run("Garage RightButtonClicked", "Garage SelectButtonClicked");
        Assert.True(Shown("NotEnoughCashDialog"));
        Assert.False(ImageOn("Loading"));
        // Setting Bus2Status directly unlocks Bus6 for the next select, which stores 2.
        PlayerPrefs.SetInt("Bus2Status", 1);
        Run("Garage OkButtonNotEnoughCash", "Garage SelectButtonClicked");
        Assert.Equal(2, Pref("SelectedBus"));
        Assert.True(ImageOn("Loading"));
    }

    [Fact]
    public void FinishedVideoAdds500()
    {
        Garage(300);
        Assert.True(Shown("Video"));
        // A finished video adds 500 cash, taking 300 to 800.
        Run("Garage VideoButtonClicked");
        Assert.Equal(800, Pref("UserCash"));
        Assert.Equal("800", Text("Cash"));
    }

    [Fact]
    public void UnlockAllChangesNothingUnpaid_PaidUnlocksEveryBusNowAndAtTheNextStart()
    {
        Garage(0);
        // While unpaid, unlock-all leaves Bus6 locked and the Unlock button shown.
        Run("Garage RightButtonClicked", "Garage unlockAllButtonClicked");
        Assert.Equal(0, Pref("Bus2Status"));
        Locked(true);
        Assert.True(Shown("Unlock"));

        StoreBilling.Paid = true;
        Run("Garage unlockAllButtonClicked");
        // Once paid, unlock-all sets the status of Bus2 through Bus6 to 1.
        for (int bus = 2; bus <= 6; bus++)
        {
            Assert.Equal(1, Pref("Bus" + bus + "Status"));
        }
        Locked(false);
        Assert.Equal("", Text("BusPrice"));
        Assert.False(Shown("Unlock"));

        Host.Load("MainMenu");
        // Garage writes Bus2Status 0 before opening, so reading 1 here shows the paid unlock being
        // applied again after the reload.
        Garage(0);
        Assert.Equal(1, Pref("Bus2Status"));
    }

    [Fact]
    public void BackShowsAnAdAndTheMenu()
    {
        Garage(0);
        // Back from the garage shows an ad before returning to the menu.
        Run("Garage BackButtonClicked");
        OnlyPanel("MenuPanel");
        Assert.Contains("Unity ad shown", log.ToString());
    }

    [Fact]
    public void ClickOnTheGroundPlacesTheTarget_ClickOnNothingLeavesIt()
    {
        Level(1);
        Transform target = GameObject.Find("Target").transform;
        // Clicking screen point 0,0 hits ground and places the target at y = 1.0, left of x = −1.
        Run("click 0 0");
        Assert.Equal(-0.5f + 1.5f, target.position.y, 3);
        Assert.True(target.position.x < -1);
        Vector3 placed = target.position;
        // This click hits nothing, so the target keeps its earlier place.
        Run("click 400 599");
        Assert.Equal(placed, target.position);
    }
}
