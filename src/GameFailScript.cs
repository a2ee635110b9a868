/*
 * Handles the fail dialog's buttons: Restart reloads the current scene, and Home shows a Unity ad
 * when one is ready and then loads the main menu; both unfreeze time.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class GameFailScript : MonoBehaviour {

	public void RestartButtonClicked()
	{
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevel);
	}

	public void HomeButtonClicked()
	{
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		} 

		Time.timeScale = 1;

		Application.LoadLevel ("MainMenu");
	}
}
