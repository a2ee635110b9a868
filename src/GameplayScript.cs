/*
 * Runs one level inside the shared level scene. Awake reads the saved CurrentLevel and uses it to
 * activate that level's objects, place the vehicle and pick which one is active, fill in the
 * objective text, set the camera framing and time limit, and then switch on the matching control
 * set. Start freezes time until the objective dialogue's OK starts the run, after which Update
 * counts the limit down. Running out of time (ShowGameOver) or a call to ShowGameComplete starts a
 * timed image, ad and dialog sequence chained through Invoke, which ends with time frozen again.
 * The remaining public methods are button handlers for pause, resume, restart, home, sound and the
 * parachute.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using EVP;

public class GameplayScript : MonoBehaviour {

	/// <summary>
	/// These in-run controls stay hidden until ObjectiveOkButtonClicked reveals them, and both end
	/// sequences hide them again.
	/// </summary>
	public GameObject[] GameButtons;

	/// <summary>
	/// These flags are static, so they keep their values across scene reloads; Start clears both
	/// each time the scene loads. Update reads isGameStarted to run the clock and isGameComplete so
	/// the time-out fires only once.
	/// </summary>
	public static bool isGameStarted;
	public static bool isGameComplete;
	public Text TimeText;

	/// <summary>
	/// Awake overwrites this value for levels 1 to 10, so the Inspector value is used only for any
	/// other CurrentLevel; Start copies it into currentTime.
	/// </summary>
	public float LevelTime;
	private float currentTime;

	public GameObject GameCompleteDialog;
    public GameObject GameFailDialog;

	public Text RewardText;

    public GameObject pausedialouge;

    public GameObject completeimg;
    public GameObject failimg;
    public GameObject waitImg;

    public  int selectedCarr;

    private GameObject biCycle;
    private GameObject malcom;
    private GameObject Bus;
    /// <summary>
    /// Levels and LevelPos are indexed by CurrentLevel minus 1, so each needs ten entries; Awake
    /// uses Controls indices 0, 2 and 3.
    /// </summary>
    public GameObject[] Levels;
    public GameObject[] LevelPos;
    public GameObject[] Controls;
    public GameObject parachut;

    void Awake()
    {
      // No default is passed, so an unsaved key reads 0; 0 matches no branch below and leaves
      // every level object inactive.
      int CurrentLevel = PlayerPrefs.GetInt("CurrentLevel");
        // Physics.gravity is global and survives scene loads, so setting it here undoes the weaker
        // gravity that parachuteOn leaves behind.
        Physics.gravity = new Vector3(0, -9.8f, 0);

        print("Level: " + CurrentLevel);
        // Every level is switched off first so that only the branch's chosen one ends up active.
        foreach (GameObject allLevels in Levels)
        {
            allLevels.SetActive(false);
        }
        // All branches share one shape. Levels 2, 8 and 10 activate vehicle child 1 and aim the
        // camera at it directly from 3.5 back and 2 up. The others follow the object named CoM, at
        // 12 and 6 with child 0 or at 5 and 2 with child 2. Time limits are 180 s for level 1, 360
        // s for levels 6 to 8 and 300 s otherwise.
        if (CurrentLevel == 1)
        {
            Levels[0].SetActive(true);
            // The position is copied in local space, but the rotation is copied in world space.
            GameObject.Find("Vehicles").gameObject.transform.localPosition= LevelPos[0].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[0].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 1";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(0).gameObject.SetActive(true);
            
            // GameObject.Find searches only active objects, so which CoM it returns depends on
            // what is active at this point.
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("CoM").transform ;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 12;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 6;
			LevelTime = 180;
            print("Level1 Instatiate");
        }
        else if (CurrentLevel == 2)
        {
            Levels[1].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[1].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[1].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 2";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(1).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("Vehicles").gameObject.transform.GetChild(1).gameObject.transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 3.5f;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 2;
            LevelTime = 300;
            print("Level2 Instatiate");
        }
        else if (CurrentLevel == 3)
        {
            Levels[2].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[2].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[2].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 3";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(0).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("CoM").transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 12;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height =6;
            LevelTime = 300;
            print("Level3 Instatiate");
        }
        else if (CurrentLevel == 4)
        {
            Levels[3].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[3].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[3].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 4";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(2).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("CoM").transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 5;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 2;
            LevelTime = 300;
            print("Level4 Instatiate");
        }
        else if (CurrentLevel == 5)
        {
            Levels[4].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[4].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[4].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 5";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(0).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("CoM").transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 12;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 6;
            LevelTime = 300;
            print("Level5 Instatiate");
        }
        else if (CurrentLevel == 6)
        {
            Levels[5].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[5].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[5].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 6";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(0).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("CoM").transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 12;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 6;
            LevelTime = 360;
            print("Level6 Instatiate");
        }
        else if (CurrentLevel == 7)
        {
            Levels[6].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[6].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[6].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 7";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(0).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("CoM").transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 12;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 6;
            LevelTime = 360;
            print("Level7 Instatiate");
        }
        else if (CurrentLevel == 8)
        {
            Levels[7].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[7].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[7].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 8";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(1).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("Vehicles").gameObject.transform.GetChild(1).gameObject.transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 3.5f;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 2;
            LevelTime = 360;
            print("Level7 Instatiate");
        }
        else if (CurrentLevel == 9)
        {
            Levels[8].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[8].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[8].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 9";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(2).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("CoM").transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 5;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 2;
            LevelTime = 300;
            print("Level9 Instatiate");
        }
        else if (CurrentLevel == 10)
        {
            Levels[9].SetActive(true);
            GameObject.Find("Vehicles").gameObject.transform.localPosition = LevelPos[9].gameObject.transform.localPosition;
            GameObject.Find("Vehicles").gameObject.transform.rotation = LevelPos[9].gameObject.transform.rotation;
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("LevelText").GetComponent<Text> ().text = "Level 10";
			GameObject.Find ("ObjectiveDialogue").transform.FindChild ("ObjectiveText").GetComponent<Text> ().text = "Ultimate Transformation and Teleportation";
            GameObject.Find("Vehicles").gameObject.transform.GetChild(1).gameObject.SetActive(true);
            FindObjectOfType<VehicleCameraController>().target = GameObject.Find("Vehicles").gameObject.transform.GetChild(1).gameObject.transform;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 3.5f;
            FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 2;
            LevelTime = 300;
            print("Level10 Instatiate");
        }

        // The control set follows whichever named vehicle object is active, checked in the order
        // truck, transformer, malcomBicycle; the first match wins, and if none matches every
        // control stays off.
        foreach (GameObject allControl in Controls)
        {
            allControl.SetActive(false);
        }
        if (GameObject.Find("truck"))
        {
            Controls[2].SetActive(true);
        }
        else if (GameObject.Find("transformer"))
        {
            Controls[3].SetActive(true);
        }
        else if (GameObject.Find("malcomBicycle"))
        {
            Controls[0].SetActive(true);
        }
    }

    void Start()
	{
		// Time.timeScale persists across scene loads; keeping it at 0 here holds physics and
		// scaled time until ObjectiveOkButtonClicked sets it to 1.
		Time.timeScale = 0;
		isGameStarted = false;
		isGameComplete = false;
		HideGameButtons ();
		// Start runs after every Awake, so LevelTime already holds this level's limit.
		currentTime = LevelTime;
        print(selectedCarr);
	}

	public void HideGameButtons()
	{
		foreach (GameObject obj in GameButtons) {
			obj.SetActive (false);
		}
	}

	public void ShowGameButtons()
	{
		foreach (GameObject obj in GameButtons) {
			obj.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if (isGameStarted && (currentTime>0) && !(PauseMenuScript.isGamePaused)) {
			// On the frame the clock crosses zero, currentTime can dip slightly negative, for
			// example to -0.02. ToMinuteSeconds truncates that to 0 and shows "0 : 00", and on the
			// next frame control falls into the branch below.
			currentTime -= Time.deltaTime;
			TimeText.text = ToMinuteSeconds (currentTime);
		}else if(isGameStarted && !isGameComplete && (currentTime<=0) && !(PauseMenuScript.isGamePaused))
		{
			ShowGameOver ();
		}
	}

    public void ShowGameOver()
    {
        isGameComplete = true;
        HideGameButtons();
        failimg.SetActive(true);
        // Invoke counts scaled time, so this chain advances only while Time.timeScale is above
        // zero. Each step schedules the next one, and time is frozen only in the last step,
        // failDialouge.
        Invoke("WaitImgFunFail",1.5f);

    }

	public void ShowGameComplete()
	{
		// totalLevels is the unlocked-level count, default 1; LevelSelectionScript hides that many
		// locks.
		int totalLevels = PlayerPrefs.GetInt ("totalLevels",1);
		int playerLevel = PlayerPrefs.GetInt ("CurrentLevel",1);

		int coins = PlayerPrefs.GetInt ("UserCash");

		// The reward is 500 per level number: finishing level 4 adds 2000 to UserCash, which reads
		// 0 when unset.
		coins += (500 * playerLevel);

		RewardText.text = "Reward: "+ (500 * playerLevel)+string.Empty;

		PlayerPrefs.SetInt ("UserCash",coins);

		// Only finishing the highest unlocked level unlocks another. Completing level 3 with
		// totalLevels at 3 saves 4, while replaying level 2 leaves it at 3.
		if (playerLevel == totalLevels) {
			totalLevels++;
			PlayerPrefs.SetInt ("totalLevels", totalLevels);
		}

		isGameComplete = true;
		HideGameButtons ();

        GameObject.Find("GPSound").GetComponent<AudioSource>().Stop();
        completeimg.SetActive(true);
        // This mirrors the failure chain: the image shows for 1.5 s, the wait image for 0.7 s,
        // then the interstitial, and 1.7 s later the dialog, about 3.9 s of scaled time in all.
        Invoke("WaitImgFunComp", 1.5f);

    }

    private void WaitImgFunComp()
    {
        completeimg.SetActive(false);
        waitImg.SetActive(true);
        Invoke("ShowAdComplete", 0.7f);
    }

    private void ShowAdComplete()
    {
        // FindObjectOfType returns null when no GoogleMobileAdsDemoScript is loaded, and the call
        // then throws, which stops the chain before the dialog.
        FindObjectOfType<GoogleMobileAdsDemoScript>().ShowInterstitial();
        Invoke("completeDialouge", 1.7f);
    }

    private void WaitImgFunFail()
    {
        failimg.SetActive(false);
        waitImg.SetActive(true);
        Invoke("ShowAdFail", 0.7f);
    }

    private void ShowAdFail()
    {
        FindObjectOfType<GoogleMobileAdsDemoScript>().ShowInterstitial();
        Invoke("failDialouge", 1.7f);
    }

    private void completeDialouge()
    {
        waitImg.SetActive(false);
        GameCompleteDialog.SetActive(true);
        // The complete dialog's buttons in GameCompleteScript set Time.timeScale back to 1 before
        // they load a scene.
        Time.timeScale = 0;
    }

    private void failDialouge()
    {
        waitImg.SetActive(false);
        GameFailDialog.SetActive(true);
        Time.timeScale = 0;
        // The camera controller is also switched off, so the view stops following behind the fail
        // dialog.
        FindObjectOfType<VehicleCameraController>().enabled = false;
    }

    /// <summary>
    /// For example, 125.7 truncates to 125, which gives 2 minutes and 5 seconds, shown as "2 : 05";
    /// only the seconds get a leading zero.
    /// </summary>
    string ToMinuteSeconds(float time)
	{
		int minutes = ((int)(time))/60;
		int seconds = ((int)(time))%60;
		if (seconds < 10) 
		{
			return minutes+" : 0"+seconds;
		}
		return minutes+" : "+seconds;
	}

    /// <summary>
    /// The objective dialogue's OK: starts the run that Start froze.
    /// </summary>
    public void ObjectiveOkButtonClicked()
    {
        GameObject.Find("ObjectiveDialogue").SetActive(false);
        isGameStarted = true;
        Time.timeScale = 1;
        ShowGameButtons();
    }

    public void pausebuttonclicked()
    {
        
        // Time is frozen before the ad and the pause dialog appear; a ready Unity ad is preferred,
        // otherwise the interstitial is used. ResumeButtonClicked sets the scale back to 1.
        Time.timeScale = 0;
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }else
        {
            FindObjectOfType<GoogleMobileAdsDemoScript>().ShowInterstitial();
        }
        pausedialouge.SetActive(true);
    }

    public void ResumeButtonClicked()
    {
        Time.timeScale = 1;
        GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
        pausedialouge.SetActive(false);
    }

    public void RestartButtonClicked()
    {
        GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
        // Reloading runs Awake again with the same saved CurrentLevel, so the same level restarts
        // from scratch.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void HomeButtonClicked()
    {
        GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
        // Time.timeScale carries into the next scene, so it is reset here, before the menu's timed
        // Invokes need it.
        Time.timeScale = 1;

        Application.LoadLevel("MainMenu");
    }
    public void SoundOn()
    {
        // AudioListener.volume is global, so it mutes or restores every sound and keeps its value
        // across scenes.
        AudioListener.volume = 1f;
    }
    public void SoundOff()
    {
        AudioListener.volume = 0f;
    }

    public void parachuteOn()
    {
        print("parachutOn");
        // Gravity drops from the -9.8 that Awake set to -1 and stays there until a scene load runs
        // Awake again.
        Physics.gravity = new Vector3(0, -1, 0);
        Invoke("gravityOn",0.3f);
        
    }
    private void gravityOn()
    {
        // Find requires an active object named transformer. Turning off isKinematic lets physics
        // drop it under the reduced gravity, and the camera is raised and pulled in to watch it
        // fall.
        GameObject.Find("transformer").GetComponent<Rigidbody>().isKinematic = false;
        FindObjectOfType<VehicleCameraController>().smoothFollowSettings.distance = 5;
        FindObjectOfType<VehicleCameraController>().smoothFollowSettings.height = 12;
        FindObjectOfType<VehicleCameraController>().smoothFollowSettings.viewHeightRatio = 0.2f;
        FindObjectOfType<VehicleCameraController>().smoothFollowSettings.heightDamping = 120;
        
    }
}
