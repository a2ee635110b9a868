/*
 * Holds one static flag, false at start, readable from any scene.
 */
using UnityEngine;

public class GameConstant : MonoBehaviour {

	public static bool soomlaInit = false;
}
