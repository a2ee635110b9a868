/*
 * Tracks which vehicle slot the player's selector is touching. Entering a trigger tagged 1 to 4
 * stores that number in a static field and asks BusSelectionScriptNew to show its lock state;
 * leaving such a trigger hides the lock UI and clears the price.
 */
using UnityEngine;

public class CurrentBusScript : MonoBehaviour {

    /// <summary>
    /// Read by BusSelectionScriptNew in Start and on selection; Awake resets it to 1 each time this
    /// object loads.
    /// </summary>
    public static int currentVehicle;

    int statusVehicle;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void Awake()
    {
        currentVehicle = 1;
    }
    void OnTriggerEnter(Collider col)
    {
        // Each tag is checked separately, and since an object has one tag, at most one branch
        // runs. When bus 4 is locked, tag 4 makes BusStatus read busPrices[2].
        if(col.gameObject.CompareTag("1"))
        {
            currentVehicle = 1;

            FindObjectOfType<BusSelectionScriptNew>().BusStatus(currentVehicle);
           
            if (statusVehicle == 0)
            {

            }
            
        }
        if(col.gameObject.CompareTag("2"))
        {
            currentVehicle = 2;

            FindObjectOfType<BusSelectionScriptNew>().BusStatus(currentVehicle);
        }

        if (col.gameObject.CompareTag("3"))
        {
            currentVehicle = 3;

            FindObjectOfType<BusSelectionScriptNew>().BusStatus(currentVehicle);
        }

        if (col.gameObject.CompareTag("4"))
        {
            currentVehicle = 4;

            FindObjectOfType<BusSelectionScriptNew>().BusStatus(currentVehicle);
        }


    }

    /// <summary>
    /// Any of the four tags clears the buy button, lock and price text, whichever vehicle was
    /// entered.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("1"))
        {
            FindObjectOfType<BusSelectionScriptNew>().HideLockedButtons();

            FindObjectOfType<BusSelectionScriptNew>().BusPriceText.text = string.Empty;

        }

        if (other.gameObject.CompareTag("2"))
        {
            FindObjectOfType<BusSelectionScriptNew>().HideLockedButtons();

            FindObjectOfType<BusSelectionScriptNew>().BusPriceText.text = string.Empty;
        }

        if (other.gameObject.CompareTag("3"))
        {
            FindObjectOfType<BusSelectionScriptNew>().HideLockedButtons();

            FindObjectOfType<BusSelectionScriptNew>().BusPriceText.text = string.Empty;
        }

        if (other.gameObject.CompareTag("4"))
        {
            FindObjectOfType<BusSelectionScriptNew>().HideLockedButtons();

            FindObjectOfType<BusSelectionScriptNew>().BusPriceText.text = string.Empty;
        }

    }

    /// <summary>
    /// Reads the lock flag for a vehicle number into statusVehicle, where 0 means locked.
    /// </summary>
    void VehicleStatus( int vehicle)
    {
        statusVehicle = PlayerPrefs.GetInt("Bus" + vehicle + "Status");

        
    }

    

}
