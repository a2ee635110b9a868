/*
 * Runs the main menu. Awake fades the logo out; Start initialises Unity Ads, shows the first
 * Selections panel and offers a rate dialog on every third start until the player presses Like.
 * Play and Garage switch which Selections panel is visible, and Escape or Quit opens the exit
 * dialog after showing an ad.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class MainMenuScriptNew : MonoBehaviour {

	public GameObject MainMenuButtons;
	public GameObject RateUsDialog;
	public GameObject ExitDialog;
    public GameObject[] Selections;

    public Image logoImage;

    void Awake()
    {
        // The fade runs on scaled time over 5 s, and the matching 5 s Invoke switches the image
        // off once it has faded.
        logoImage.GetComponent<Image>().CrossFadeAlpha(0f, 5f, false);
        Invoke("logoimageFalse", 5f);
    }

    private void logoimageFalse()
    {
        logoImage.enabled = false;
    }
	void Start()
	{
		Time.timeScale = 1;
        Selections[0].SetActive(true);
        // The second argument turns test mode off.
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		RateUsDialog.SetActive (false);
		ExitDialog.SetActive (false);
		MainMenuButtons.SetActive (true);

		// The counter defaults to 1 and is incremented on each start, so the dialog appears on
		// starts that read 3, 6, 9 and so on. AlreadyRated reads 0 until LikeButtonClicked stores
		// 1, after which the dialog never appears.
		int showRateDialog = PlayerPrefs.GetInt ("ShowRateDialog", 1);
		int alreadyRated = PlayerPrefs.GetInt ("AlreadyRated");

		if ((alreadyRated == 0) && ((showRateDialog % 3) == 0)) {
			ShowRateDialog ();
		} 

		showRateDialog++;
		PlayerPrefs.SetInt ("ShowRateDialog", showRateDialog);
	}

	public void PlayButtonClicked()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
        foreach(GameObject each in Selections)
        {
            each.SetActive(false);
        }
        Selections[2].SetActive(true);

    }

	public void GarageButtonClicked()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
        foreach(GameObject each in Selections)
        {
            each.SetActive(false);
        }
        // Selections[1] is the garage; BusSelectionScriptNew's back button returns to Selections[0].
        Selections[1].SetActive(true);
    }

	// Update is called once per frame
	void Update () 
	{
		// On Android the back button arrives as KeyCode.Escape, so it also opens the exit dialog.
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			ShowExitDialog();
		}
	}

	public void ShowRateDialog()
	{
		RateUsDialog.SetActive (true);
		MainMenuButtons.SetActive (false);
	}

	public void LikeButtonClicked()
	{
		// The flag is stored before the store page opens, so the rate prompt stops appearing once
		// Like has been pressed.
		PlayerPrefs.SetInt ("AlreadyRated", 1);
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
		RateUsDialog.SetActive (false);
		MainMenuButtons.SetActive (true);

		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.robotgame");
	}

	public void LaterButtonClicked()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
		RateUsDialog.SetActive (false);
		MainMenuButtons.SetActive (true);
	}

	public void ShowExitDialog()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
        // A ready Unity ad is preferred; otherwise the interstitial is used, which needs a
        // GoogleMobileAdsDemoScript in the scene.
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }else
        {
            FindObjectOfType<GoogleMobileAdsDemoScript>().ShowInterstitial();
        }
        MainMenuButtons.SetActive (false);
		ExitDialog.SetActive (true);
	}

	public void YesButtonClicked()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
		Application.Quit ();
	}

	public void NoButtonClicked()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
		MainMenuButtons.SetActive (true);
		ExitDialog.SetActive (false);
	}

	public void QuitButtonClicked()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
		ShowExitDialog ();
	}

	public void MoreAppsButtonClicked()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }
}
