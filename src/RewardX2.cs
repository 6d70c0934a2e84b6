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
        ShopManager.Instance.WatchVideo(AfterAds);
    }

    void AfterAds()
    {
        ShopManager.Instance.AddMoney(rewardAmount);
        transform.parent.GetComponent<Auction>().RefreshRewardAmount();
        gameObject.SetActive(false);
    }
}
