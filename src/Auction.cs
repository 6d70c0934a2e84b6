/*
 * Runs a timed auction each time the object is enabled. It picks a starting price from a range
 * that widens with the stored sale count. Three chained coroutines, one second apart in real time,
 * each light a dot and raise the price. A final step pays the money, records the sale and shows
 * the close and reward buttons. The sale count persists in PlayerPrefs under "Sells" and is capped
 * at 29.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Firebase.Analytics;
public class Auction : MonoBehaviour
{


    int prizeAmount;

    public GameObject completed;
    public GameObject btnClose;
    public GameObject sold;
    public GameObject[] dots;
    public UILabel price;
    public GameObject auctionLight;
    public RewardX2 rewardButton;
    int sells;

    private float timer;
    private int rewardMin;
    private int rewardMax;
    private IEnumerator First()
    {
        yield return new WaitForSecondsRealtime(1f);
        dots[0].SetActive(true);
        SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["AucStuck"]);
        // Each step draws from the current price up to a cap, so the price never falls; int Range
        // excludes its upper bound. With sells 0 this cap is 36 + 6/3 = 38.
        prizeAmount = UnityEngine.Random.Range(prizeAmount, rewardMin + (rewardMax - rewardMin) / 3);
        price.text = prizeAmount.ToString();
        StartCoroutine(Second());
    }

    private IEnumerator Second()
    {
        yield return new WaitForSecondsRealtime(1f);

        dots[1].SetActive(true);
        SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["AucStuck"]);
        // With sells 0 the cap is 36 + 6/2 = 39.
        prizeAmount = UnityEngine.Random.Range(prizeAmount, rewardMin + (rewardMax - rewardMin) / 2);
        price.text = prizeAmount.ToString();
        StartCoroutine(Third());
    }

    private IEnumerator Third()
    {
        yield return new WaitForSecondsRealtime(1f);
        dots[2].SetActive(true);
        SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["AucStuck"]);

        // The final price can reach rewardMax - 1, for example 41 when sells is 0.
        prizeAmount = UnityEngine.Random.Range(prizeAmount, rewardMax);
        price.text = prizeAmount.ToString();
        StartCoroutine(Complete());
    }

    private IEnumerator Complete()
    {
        // Unlike the realtime waits before it, this wait uses scaled time, so it stalls while
        // Time.timeScale is zero.
        yield return new WaitForSeconds(1f);
        sold.SetActive(true);
        completed.SetActive(true);
        ShopManager.Instance.AddMoney(prizeAmount);
        ShopManager.Instance.SellCreation();


        // The reward button receives the final price, which RefreshRewardAmount later shows
        // doubled.
        rewardButton.rewardAmount = prizeAmount;
        rewardButton.gameObject.SetActive(true);


        btnClose.SetActive(true);
        sells += 1;
        // Capping at 29 limits the ranges computed in OnEnable to at most 297 to 390.
        if (sells > 29)
        {
            sells = 29;
        }

        PlayerPrefs.SetInt("Sells", sells);

		// Any exception from the Android call is caught and ignored, so the payout above still
		// stands.
		try
		{
			using (AndroidJavaClass cls = new AndroidJavaClass("com.dallerix.funny.slimetoysforkids.utils.CommunicateWithRemote"))
			using (AndroidJavaObject activity = GetUnityPlayerActivity())
			{
				cls.CallStatic("RewardPrice", activity);
			}
		}
		catch (System.Exception)
		{
		}
    }

    public void RefreshRewardAmount()
    {
        // Only the label doubles; prizeAmount, already paid, stays the same.
        price.text = (prizeAmount * 2).ToString();

    }
    void OnEnable()
    {
        int index = UIManager.Instance.creationIndex;
        timer = PlayerPrefs.GetFloat("Time" + ShopManager.Instance.shopCreated[index].createdItem.creationIndex, 0);
        rewardMin = 36;
        rewardMax = 42;

        sells = PlayerPrefs.GetInt("Sells", 0);

        // Ranges grow with each stored sale: with 2 sales they become 54 to 66.
        rewardMin += 9 * sells;
        rewardMax += 12 * sells;

        rewardButton.gameObject.SetActive(false);
        auctionLight.SetActive(true);

        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].SetActive(false);
        }


        btnClose.SetActive(false);
        sold.SetActive(false);
        // The start is drawn from the lowest quarter of the range; with sells 0 the bound is 36 +
        // 6/4 = 37, so the start is always 36.
        prizeAmount = UnityEngine.Random.Range(rewardMin, rewardMin + (rewardMax - rewardMin) / 4);
        price.text = prizeAmount.ToString();
        StartCoroutine(First());
    }
    void OnDisable()
    {
        auctionLight.SetActive(false);
    }

	private AndroidJavaObject GetUnityPlayerActivity()
	{
		// Returns the current Android activity, which is passed to the RewardPrice call.
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			return cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

}
