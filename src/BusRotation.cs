using UnityEngine;

public class BusRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Turns 30 degrees per second about the left axis, whatever the frame rate.
        transform.Rotate(Vector3.left * Time.deltaTime * 30);
    }
}
