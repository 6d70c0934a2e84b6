// Stand-in for the AdMob ad service plug-in: logs the ads it would show and reports the rewarded video's outcome.
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public static AdMob Instance;

    public static event System.Action OnRewardedVideoShown;
    public static event System.Action OnRewardedVideoNotShown;

    public bool useRewardBasedVideo = true;
    // The game never sets this; the host or a test sets it to say the viewer closed the video early.
    public bool videoClosedEarly;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowInterstitialBanner()
    {
        Debug.Log("AdMob: an interstitial ad would show here");
    }

    public void ShowVideoBanner()
    {
        Debug.Log("AdMob: a rewarded video would show here" + (videoClosedEarly ? " (closed early)" : ""));
        System.Action handler = videoClosedEarly ? OnRewardedVideoNotShown : OnRewardedVideoShown;
        if (handler != null)
        {
            handler();
        }
    }
}
