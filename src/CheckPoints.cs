/*
 * Deactivates its own game object when a collider tagged Player enters its trigger.
 */
using UnityEngine;

public class CheckPoints : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.tag == "Player")
        {
            gameObject.SetActive(false);
        }
        
	}
	
}
