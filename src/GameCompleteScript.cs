/*
 * Handles the buttons on the level-complete dialog, which froze time, so each handler first sets
 * Time.timeScale back to 1 before loading a scene. Next advances the saved CurrentLevel and, up to
 * level 10, reloads the shared "Level1" scene, which builds whichever level CurrentLevel names.
 */
using UnityEngine;

public class GameCompleteScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void NextButtonClicked()
	{
		Time.timeScale = 1;
		int currentlevel = PlayerPrefs.GetInt ("CurrentLevel", 1);
		currentlevel++;
		PlayerPrefs.SetInt ("CurrentLevel", currentlevel);

		// For example, a saved 10 becomes 11, which is stored and sends the player to MainMenu
		// instead.
		if (currentlevel <= 10) {
			Application.LoadLevel ("Level1");
		} else {
			Application.LoadLevel ("MainMenu");
		}
	}

	public void HomeButtonClicked()
	{
		Time.timeScale = 1;
		Application.LoadLevel ("MainMenu");
	}

	public void RestartButtonClicked()
	{
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevel);
	}
}
