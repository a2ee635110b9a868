/*
 * Drives the level picker. Start covers every level button beyond the saved unlocked count with a
 * lock. Choosing a level saves it as CurrentLevel and, after an ad and a loading image, loads the
 * shared level scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionScript : MonoBehaviour {

	public GameObject[] locks;
	private int currentLevel;
    public GameObject Pleasewait;
    public GameObject[] Selections;

    void Awake()
    {
        GameObject.Find("Loading").GetComponent<Image>().enabled=false;
        Pleasewait.SetActive(false);
    }

	void Start () 
	{
		Time.timeScale = 1;
		int totalLevels = PlayerPrefs.GetInt ("totalLevels",1);

		// All ten locks are shown first and then the first totalLevels are hidden, so a
		// totalLevels of 3 hides locks[0] to locks[2]; the Length check stops at the end of the
		// array.
		for (int i = 0; i < 10; i++) 
		{
			locks [i].SetActive(true);
		}

		for (int i = 0; i < totalLevels && i < locks.Length; i++) 
		{
			locks [i].SetActive(false);
		}
	}

	public void LevelButtonClicked(int level)
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
		// Buttons pass a zero-based index while CurrentLevel is one-based, so button 0 selects
		// level 1.
		PlayerPrefs.SetInt ("CurrentLevel", (level + 1));
		currentLevel = (level + 1);
        Pleasewait.SetActive(true);
        // The steps run as 0.7 s, then the ad, 0.3 s, the loading image, 0.3 s and the load, all
        // on scaled time, which Start set to 1.
        Invoke("LoadAd", 0.7f);
	}

	public void BackButtonClicked()
	{
		GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();
       foreach(GameObject each in Selections)
        {
            each.SetActive(false);
        }
        Selections[0].SetActive(true);
    }

    private void LoadAd()
    {
        FindObjectOfType<GoogleMobileAdsDemoScript>().ShowInterstitial();
        Invoke("showLoading", 0.3f);
    }
    private void showLoading()
    {
        Pleasewait.SetActive(false);
        GameObject.Find("Loading").GetComponent<Image>().enabled = true;
        Invoke("LoadLevel", 0.3f);
    }
     private void LoadLevel()
    {
        Application.LoadLevel("Level1");
    }
}
