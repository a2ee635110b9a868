using UnityEngine;

/// <summary>
/// Holds the pause flag that GameplayScript reads before it counts down.
/// </summary>
public class PauseMenuScript : MonoBehaviour {

	public static bool isGamePaused;
}
