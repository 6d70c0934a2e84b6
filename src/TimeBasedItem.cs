using UnityEngine;

/// <summary>
/// Offers a reward each time its cooldown is over; the time of the last grant (ShopManager's
/// clock) is kept in PlayerPrefs under prefsKey.
/// </summary>
public class TimeBasedItem : MonoBehaviour
{
    public TypeOfReward rewardType;
    public float cooldown = 60 * 60;
    public UILabel timeLabel;
    public string prefsKey = "TimeBasedItem";

    private float lastTime;

    private void Start()
    {
        lastTime = PlayerPrefs.GetFloat(prefsKey, 0f);
    }

    private float TimeLeft()
    {
        return cooldown - (ShopManager.Instance.globalTime - lastTime);
    }

    private void OnClick()
    {
        if (TimeLeft() <= 0f)
        {
            RewardedVideoController.Instance.SetTimeBasedItem(this);
            RewardedVideoController.Instance.ShowRewardDialog(rewardType);
        }
    }

    /// <summary>
    /// Grants the reward and restarts the cooldown; closing the dialog unregisters this item, so
    /// a later video does not grant it again.
    /// </summary>
    public void OnVideoShown()
    {
        if (rewardType == TypeOfReward.Free)
            RewardedVideoController.Instance.FreeReward();
        else
            RewardedVideoController.Instance.VideoReward();

        lastTime = ShopManager.Instance.globalTime;
        PlayerPrefs.SetFloat(prefsKey, lastTime);
        RewardedVideoController.Instance.CloseRewardDialog();
    }

    private void Update()
    {
        float left = TimeLeft();
        timeLabel.gameObject.SetActive(left > 0f);
        if (left > 0f)
            timeLabel.text = RewardedVideoController.SecondsToTime(left);
    }
}
