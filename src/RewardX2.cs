using UnityEngine;

/// <summary>
/// The auction's double-reward button; Auction hands it the amount won. A watched rewarded video
/// pays that amount once more and shows the doubled price.
/// </summary>
public class RewardX2 : MonoBehaviour
{
    public int rewardAmount;

    void OnClick()
    {
        AdMob.OnRewardedVideoShown += AfterAds;
        AdMob.OnRewardedVideoNotShown += AbortedAds;
        RewardedVideoController.Instance.ShowVideoBanner();
    }

    void AbortedAds()
    {
        AdMob.OnRewardedVideoShown -= AfterAds;
        AdMob.OnRewardedVideoNotShown -= AbortedAds;
    }

    void AfterAds()
    {
        AbortedAds();
        ShopManager.Instance.AddMoney(rewardAmount);
        transform.parent.GetComponent<Auction>().RefreshRewardAmount();
        gameObject.SetActive(false);
    }
}
