// Stand-in for the ad service: no ad is shown here, each call logs what would show.
using UnityEngine;

public class NewAdManager : MonoBehaviour
{
    public void ShowBanner()
    {
        Debug.Log("Ad: banner shown");
    }

    public void HideBanner()
    {
        Debug.Log("Ad: banner hidden");
    }

    public void ShowInterstitial()
    {
        Debug.Log("Ad: interstitial shown");
    }
}
