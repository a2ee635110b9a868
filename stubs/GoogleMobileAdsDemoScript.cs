// Stand-in for the interstitial ad script that the scenes hold (Google Mobile Ads): no ad network is
// reached; showing the interstitial logs it.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public void ShowInterstitial()
    {
        Debug.Log("Interstitial ad shown");
    }
}
