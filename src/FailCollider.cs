using UnityEngine;

public class FailCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            FindObjectOfType<GameplayScript>().ShowGameOver();

            // Disables the vehicle camera controller, so the view stops following once the run has
            // failed.
            FindObjectOfType<EVP.VehicleCameraController>().enabled = false;

            print("fail");
        }
    }

}
