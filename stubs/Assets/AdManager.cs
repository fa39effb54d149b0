// Stand-in for the ad service: nothing is shown; each call logs what would show.
using UnityEngine;

public class AdManager : ALRORIOSingleton<AdManager>
{
    public bool isNativeReady;
    public void DisplayInterstitial() { Debug.Log("Ad: interstitial"); }
    public void DisplayBanner() { Debug.Log("Ad: banner shown"); }
    public void HideBanner() { Debug.Log("Ad: banner hidden"); }
}
