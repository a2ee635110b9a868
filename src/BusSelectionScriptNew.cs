/*
 * Drives a vehicle selection screen: left and right buttons step a static index through buses 1 to
 * 3 and swap which of three models is shown, and BusStatus reads each bus's lock flag from
 * PlayerPrefs to show either the lock, price and buy button or nothing. Buying goes through
 * BuyButtonClicked to a confirm or not-enough-cash dialog, and confirming deducts the price from
 * the stored cash. A Soomla purchase of the lifetime product, or a positive balance of it found at
 * start or store init, unlocks every bus, and a fully watched Unity Ads rewarded video adds 500
 * cash. Selecting an unlocked bus saves it and switches panels after a delay.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class BusSelectionScriptNew : MonoBehaviour {

    public Text cashText;

    public GameObject BuyButton;

    public GameObject Locked;

    /// <summary>
    /// Prices are indexed from bus 2: bus n costs busPrices[n - 2], so bus 2 reads element 0 and
    /// bus 3 element 1; bus 1 has no price.
    /// </summary>
    public int[] busPrices;

    public Text BusPriceText;

    public GameObject BuyDialog;

    public GameObject NotEnoughCashDialog;

    public GameObject leftButton;

    public GameObject rightButton;

    public GameObject VideoButton;

    public GameObject Bus5;

    public GameObject Bus6;

    public GameObject Bus7;

    /// <summary>
    /// Static and also written from CurrentBusScript, which calls BusStatus on its own; the arrow
    /// buttons keep it within 1 to 3.
    /// </summary>
    public static int currentBus;

    public GameObject unlockAll;

    /// <summary>
    /// Menu panels; BackButtonClicked leaves only element 0 active and LoadLevelSelection leaves
    /// only element 2 active.
    /// </summary>
    public GameObject[] Selections;

    /// <summary>
    /// Last lock flag read from PlayerPrefs: 0 means locked, 1 unlocked.
    /// </summary>
    public static int status;

    /// <summary>
    /// Handlers are attached in Awake so they are in place before Start initializes the store and
    /// OnSoomlaStoreInitialized can fire.
    /// </summary>
    private void Awake()
    {
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;

        StoreEvents.OnItemPurchased += onItemPurchased;

        BuyButton.SetActive(false);
    }
    // Use this for initialization
    void Start () {

        currentBus = CurrentBusScript.currentVehicle;

        Debug.Log("Current Bus: " + currentBus);

        unlockAll.SetActive(false);

        // The GameConstant flag keeps the store from being initialized more than once across scene
        // loads.
        if (!GameConstant.soomlaInit)
        {
            GameConstant.soomlaInit = true;
            SoomlaStore.Initialize(new SoomlaIAPScript());
        }

        // Handles a store that is already initialized; if it is not ready yet,
        // onSoomlaStoreInitialized repeats the same balance check later.
        if (StoreInventory.GetItemBalance(SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID) > 0 && SoomlaStore.Initialized)
        {
            UnLockEveryThing();
        }

        // Restores normal time so the scaled 1.5 second Invoke in SelectButtonClicked can elapse.
        Time.timeScale = 1;

        // Bus5 is the model the arrow buttons pair with bus 1, the starting index.
        HideAllBuses();

        Bus5.SetActive(true);

        cashText.text =  " " + PlayerPrefs.GetInt("UserCash");
    }

    public void unlockAllButtonClicked()
    {
        StoreInventory.BuyItem(SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID);
    }
    /// <summary>
    /// Marks buses 2 through 6 unlocked in PlayerPrefs, refreshes the current bus's display, and
    /// hides the unlock-all button, looked up by the name Unlock when the field evaluates false.
    /// </summary>
    public void UnLockEveryThing()
    {
        PlayerPrefs.SetInt("Bus2Status", 1);
        PlayerPrefs.SetInt("Bus3Status", 1);
        PlayerPrefs.SetInt("Bus4Status", 1);
        PlayerPrefs.SetInt("Bus5Status", 1);
        PlayerPrefs.SetInt("Bus6Status", 1);

        BusStatus(currentBus);
        if(unlockAll)
        {
            unlockAll.SetActive(false);
        }
        else
        {
            GameObject.Find("Unlock").SetActive(false);
        }
    }

    public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        if(pvi.ItemId.Equals(SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID))
        {
            UnLockEveryThing();
        }
    }

    public void onSoomlaStoreInitialized()
    {
        if (StoreInventory.GetItemBalance(SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID) > 0)
        {
            UnLockEveryThing();
        }
    }
    void HideAllInfo () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The arrow buttons are hidden at the ends of the 1 to 3 range, re-evaluated every frame.
        if(currentBus == 1)
        {
            leftButton.SetActive(false);
        }
        else
        {
            leftButton.SetActive(true);
        }

        if(currentBus == 3)
        {
            rightButton.SetActive(false);
        }
        else
        {
            rightButton.SetActive(true);
        }
        // The video button is shown only while an ad is ready, checked every frame.
        if (Advertisement.IsReady())
        {
            VideoButton.SetActive(true);
        }

        else
        {
            VideoButton.SetActive(false);
        }

        
    }

    public void BackButtonClicked()
    {
        if(Advertisement.IsReady())
        {
            Advertisement.Show();
        }

        foreach (GameObject gm in Selections)
        {
            gm.SetActive(false);
        }

        Selections[0].SetActive(true);
    }

    /// <summary>
    /// Shows the model for the bus one step lower, then decrements; at bus 1 it wraps to 3 without
    /// changing the model. Example: from bus 3, Bus6 is shown and currentBus becomes 2.
    /// </summary>
    public void LeftButtonClicked()
    {
        if (currentBus == 1)
        {

        }

        else if (currentBus == 2)
        {
            HideAllBuses();

            Bus5.SetActive(true);
        }

        else if (currentBus == 3)
        {
            HideAllBuses();

            Bus6.SetActive(true);
        }

        if (currentBus == 1)
        {
            currentBus = 3;
        }

        else
        {
            currentBus--;
        }

        BusStatus(currentBus);
    }

    void HideAllBuses()
    {
        Bus5.SetActive(false);
        Bus6.SetActive(false);
        Bus7.SetActive(false);
    }

    /// <summary>
    /// Mirror of LeftButtonClicked: from 1 it shows Bus6, from 2 Bus7, then increments, wrapping 3
    /// to 1. Needs an active object named buttonclick with an AudioSource.
    /// </summary>
    public void RightButtonClicked()
    {
        GameObject.Find("buttonclick").GetComponent<AudioSource>().Play();

        if (currentBus == 1)
        {
            HideAllBuses();

            Bus6.SetActive(true);

            HideAllInfo();
        }
        else if (currentBus == 2)
        {
            HideAllBuses();

            Bus7.SetActive(true);

            HideAllInfo();
        }

        if (currentBus == 3)
        {
            currentBus = 1;
        }

        else
        {
            currentBus++;
        }

        BusStatus(currentBus);
    }

    void Cheat()
    {
        for (int i = 1; i <= 3; i++)
            PlayerPrefs.SetInt("Bus" + i + "Status", 1);
    }

    /// <summary>
    /// Bus 1 has no lock flag and is always treated as unlocked. Example: bus 3 with Bus3Status 0
    /// shows the lock, the buy button, busPrices[1] followed by XPs, and the unlock-all button;
    /// with status 1 the lock and price are cleared instead.
    /// </summary>
    public void BusStatus(int busNumber) {

         
        print("StartbusNumber:" + busNumber);

        if (busNumber != 1)
        {
            status = PlayerPrefs.GetInt("Bus" + busNumber + "Status");

            if (status == 0)
            {
                print("busNumber:" + busNumber);

                Locked.SetActive(true);

                BuyButton.SetActive(true);

                BusPriceText.text = busPrices[busNumber - 2] + " XPs";

                unlockAll.SetActive(true);
            }

            else if (status == 1)
            {
                print("elsebusNumber:" + busNumber);

                HideLockAndResetPriceAfterInApp();

                unlockAll.SetActive(false);
            }
        }

        else if(busNumber == 1)
        {
            HideLockAndResetPriceAfterInApp();

            unlockAll.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the lock sprite, buy button and price text; Locked is looked up by the name locked
    /// when its field evaluates false, as Unity reports for destroyed objects.
    /// </summary>
    void HideLockAndResetPriceAfterInApp()
    {
        if (Locked )
        {
            Locked.SetActive(false);
        }
        else
        {
            GameObject.Find("locked").SetActive(false);
        }

        if (BuyButton)
        {
            BuyButton.SetActive(false);
        }
        else if(BuyButton != null)
        {
            GameObject.Find("Buy").SetActive(false);
        }

        if(BusPriceText)
        {
            BusPriceText.text = string.Empty;
        }
        else if(BusPriceText != null)
        {
            GameObject.Find("BusPrice").GetComponent<Text>().text = string.Empty;
        }
    }
    
    /// <summary>
    /// Compares stored cash with the current bus's price, which needs currentBus of at least 2.
    /// Example: 800 cash against a price of 1000 opens the not-enough-cash dialog; either way the
    /// lock and buy button are hidden while the dialog is open.
    /// </summary>
    public void BuyButtonClicked()
    {
        int userCash = PlayerPrefs.GetInt("UserCash");

        if(userCash >= busPrices[currentBus - 2])
        {
            BuyDialog.SetActive(true);

            HideLockedButtons();
        }

        else
        {
            NotEnoughCashDialog.SetActive(true);

            HideLockedButtons();
        }
    }

    /// <summary>
    /// Public so CurrentBusScript can clear the lock UI when a vehicle leaves its trigger.
    /// </summary>
    public void HideLockedButtons()
    {
        BuyButton.SetActive(false);

        Locked.SetActive(false);
    }

    void ShowLockedButtons()
    {
        BuyButton.SetActive(true);

        Locked.SetActive(true);
    }

    /// <summary>
    /// Closing either dialog without buying restores the lock and buy button hidden when it opened.
    /// </summary>
    public void OkButtonNotEnoughCash()
    {
        NotEnoughCashDialog.SetActive(false);

        ShowLockedButtons();
    }
    public void NoButtonClickedBuyDialog()
    {
        BuyDialog.SetActive(false);

        ShowLockedButtons();
    }

    /// <summary>
    /// Unlocks the current bus and writes back the reduced cash, e.g. 1500 minus a price of 1000
    /// leaves 500. The lock and buy button stay hidden because the dialog already hid them.
    /// </summary>
    public void YesButtonClickedBuyDialog()
    {
        BuyDialog.SetActive(false);

        PlayerPrefs.SetInt("Bus" + currentBus + "Status", 1);

        int userCash = PlayerPrefs.GetInt("UserCash");

        userCash = userCash - busPrices[currentBus - 2];

        PlayerPrefs.SetInt("UserCash", userCash);

        cashText.text = userCash + string.Empty;

        BusPriceText.text = string.Empty;
    }
    public void nextButtonClicked()
    {
    }

    /// <summary>
    /// Re-reads the bus from CurrentBusScript rather than trusting the arrow index. Bus 1 or an
    /// unlocked bus is saved as SelectedBus, the Loading image is shown, and LoadLevelSelection
    /// runs 1.5 seconds later; a locked bus goes to the buy flow instead.
    /// </summary>
    public void SelectButtonClicked()
    {
        currentBus = CurrentBusScript.currentVehicle;

        status = PlayerPrefs.GetInt("Bus" + currentBus + "Status");

        if(status == 1 || currentBus == 1)
        {
            PlayerPrefs.SetInt("SelectedBus", currentBus);

            GameObject.Find("Loading").GetComponent<Image>().enabled = true;

            // Invoke resolves the method by its name string, so renaming LoadLevelSelection breaks
            // this call.
            Invoke("LoadLevelSelection", 1.5f);
        }

        else
        {
            BuyButtonClicked();
        }
    }

    /// <summary>
    /// Switches to panel 2 and hides the Loading image; GameObject.Find still reaches it because
    /// only its Image component was disabled, not the object.
    /// </summary>
    void LoadLevelSelection()
    {
        foreach (GameObject gm in Selections)
        {
            gm.SetActive(false);
        }

        Selections[2].SetActive(true);

        GameObject.Find("Loading").GetComponent<Image>().enabled = false;
    }
    /// <summary>
    /// Plays the rewardedVideo placement; the reward is granted in HandleShowResult.
    /// </summary>
    public void VideoButtonClicked()
    {
        if(Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };

            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Only a fully watched video pays: 500 is added to UserCash and the label updated. Skipped or
    /// failed results only log.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:

                Debug.Log("The ad was successfully shown.");

                int userCash = PlayerPrefs.GetInt("UserCash");

                userCash = userCash + 500;

                PlayerPrefs.SetInt("UserCash", userCash);

                cashText.text = userCash + string.Empty;

                break;

            case ShowResult.Skipped:

                Debug.Log("The ad was skipped before reaching the end.");

                break;

            case ShowResult.Failed:

                Debug.LogError("The ad failed to be shown.");

                break;
        }
    }
}
