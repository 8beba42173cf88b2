// Stand-in for the ad service's GoogleAds component: no ads are loaded or shown; ShowFull prints
// that an interstitial would show.
using UnityEngine;

public class GoogleAds : MonoBehaviour
{
    public static GoogleAds ins;

    private void Awake()
    {
        ins = this;
    }

    public void ShowFull()
    {
        Debug.Log("ad: interstitial");
    }
}
