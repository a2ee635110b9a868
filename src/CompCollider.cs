using UnityEngine;

public class CompCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.CompareTag("Player") )
        {

            FindObjectOfType<GameplayScript>().ShowGameComplete();
            // After 1.5 seconds the trigger becomes solid, so the finish line stops firing and
            // blocks the bus.
            Invoke("ColliderOn", 1.5f);
            print("comp");

        }
    }

    void ColliderOn()
    {
        transform.GetComponent<BoxCollider>().isTrigger = false;
    }
}
