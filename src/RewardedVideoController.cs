/*
 * Singleton that holds the shop currency and drives the lock, reward and bonus dialogs. Awake
 * derives reward amounts from the inspector video reward, gives each configured item a multiplier,
 * an index and an optional generated price, and loads the balance saved under shopcurrency; Start
 * then raises a static load event. Lock items register through SetLockItem, and the dialog buttons
 * act on that current item, while time-based items are tied to AdMob's rewarded-video event until
 * a dialog clears them. Every currency change goes through AddCurrency, which saves and relabels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RewardedVideoController : MonoBehaviour {
	public delegate void RVLoadedEvent ();
	public static event RVLoadedEvent OnRewardedVideoControllerLoad;

	public static RewardedVideoController Instance;
	[Header ("Clear All Player Prefs")]
	public bool clearPrefsOnStart = false;
	public bool debug = false;

	[Header ("LockItem Settings")]
	public bool noLockItems;
	public List<ListOfList> lockItems = new List<ListOfList> ();
	public float[] itemsRewardMultiplier = new float[] {1f, 1.25f, 1.25f, 2f, 3f, 4f, 5f};
	public int videoRewardAmount = 2000;
	public int freeRewardAmount = 1500;
	public LockItem currentLockItem;
	
	[Header ("Shop Settings")]
	public bool autogenerateShopPrices;
	public bool useCustomCurrency;
	public int currency = 0;
	public bool dontUseMultipliers = false;
	public UILabel multiplierLabel;
	public UILabel currencyLabel;
	public UILabel currentLockItemPriceLabel;
	public UILabel buyPriceLabel; 
	
	[Header ("Simple Lock UI")]
	public GameObject simpleLockUI;
	public GameObject simpleLockDialogUI;

	[Header ("Shop Lock UI")]
	public GameObject shopLockUI;
	public GameObject shopLockDialogUI;

	[Header ("Reward Settings")]
	public GameObject rewardDialogUI;
	public UILabel rewardAmountLabel;

	private TimeBasedItem currentTimeBasedItem;

	[Header ("Audio Settings")]
	public AudioClip successSound;
	public AudioClip denySound;
	private AudioSource aSource;

	[Header ("BonusWindow")]
	public GameObject bonusDialogUI;

	private List<LockItem> shopItems = new List<LockItem> ();
	private int startVideoRewardAmount;
	private TypeOfReward currentRewardType;
	private int startCurrency;
	private static int secs;
	private static int mins;
	private static int hours;
	/// <summary>  
	/// Microsec of float seconds .for Data &Time  
	/// </summary>  
	private static float microsecs;
	/// <summary>  
	/// Formated Time string  
	/// </summary>  
	private static string result = string.Empty;

	public void FreeReward(){
		// Both rewards pass -1, so no multiplier is applied.
		AddCurrency(freeRewardAmount, -1);
	}

	public void VideoReward(){
		AddCurrency(videoRewardAmount, -1);
	}

	void OnDisable(){
	}

	void Awake(){
		Instance = this;
		// Keeps the inspector reward as the base for prices and reward increases, since
		// CheckForVideoRewardIncrease later overwrites videoRewardAmount; the free reward is reset
		// to a quarter of it, e.g. 2000 gives 500.
		startVideoRewardAmount = videoRewardAmount;
		freeRewardAmount = videoRewardAmount / 4;
		UpdateRewardLabel (-1);

		CheckForVideoAds ();
		InitAudioSource ();
		// Multipliers must be assigned before InitLockItems, which reads them to compute prices.
		InitListItems ();
		InitLockItems ();

		startCurrency = currency;
		currency = PlayerPrefs.GetInt ("shopcurrency", 0);
		
		if (debug && currency == 0)
			AddCurrency (100000, -1);
			
		// On first run with custom currency, the inspector starting amount is granted and saved.
		if (useCustomCurrency && !PlayerPrefs.HasKey ("shopcurrency")) {
			AddCurrency (startCurrency, -1);
		}

        UpdateCurrencyUI();
		if (dontUseMultipliers && multiplierLabel)
			multiplierLabel.transform.parent.gameObject.SetActive (false);
	}

	void Start(){
		if (OnRewardedVideoControllerLoad != null)
			OnRewardedVideoControllerLoad ();
	}

	private void CheckForVideoAds(){
		// Deactivates the controller when AdMob exists without rewarded video; the return only
		// leaves this method, so the rest of Awake still runs.
		if (AdMob.Instance != null && !AdMob.Instance.useRewardBasedVideo) {
			gameObject.SetActive (false);
			return;
		}
	}

	/// <summary>
	/// The k-th entry of each list gets itemsRewardMultiplier[k]; entries past the array's end keep
	/// their existing multiplier and log an error.
	/// </summary>
	private void InitListItems(){
		for (int i = 0; i < lockItems.Count; i++) {
			int multiplierIndex = 0;

			foreach (var item in lockItems[i].listItems) {
				item.useMultiplier = !dontUseMultipliers;
				if (multiplierIndex < itemsRewardMultiplier.Length) {
					item.multiplier = itemsRewardMultiplier [multiplierIndex];
					multiplierIndex++;
				} else 
					Debug.LogError ("LockItems array length more than ItemsRewardMultiplier array length!! LockItems array #" + i);
			}
		}
	}

	private void InitLockItems(){
		if (noLockItems) 
			return;

		if (lockItems.Count == 0) {
			Debug.LogError ("Lock items array is empty!");
		}

		for (int i = 0; i < lockItems.Count; i++) {

			int multiplierIndex = 1;
			int itemIndex = 1;

			// Lists shorter than the multiplier array start counting at 2 instead of 1, shifting
			// both the price step and the saved index.
			if (lockItems[i].listItems.Count < itemsRewardMultiplier.Length) {
				multiplierIndex++;
				itemIndex++;
			}

			foreach (var item in lockItems[i].listItems) {
				LockItem l = item.lockItem;
				// The index is the list number times 100 plus the position, e.g. the first item of
				// list 1 in a short list gets 102.
				l.itemIndex = i * 100 + itemIndex;
				l.InitLockItem ();
				l.typeLock = TypeOfLock.Shop;

				if (autogenerateShopPrices) {
					float itemMultiplier = 1f;
					if (item.useMultiplier)
						itemMultiplier = item.multiplier;

					// With defaults (base 2000, free 500) and multiplier 1 at step 2: 500 * 1 +
					// (int)(1000 * 2 * 1) = 2500; step 3 with 1.25 gives 1000 + 3750 = 4750.
					// startVideoRewardAmount / 2 is integer division.
					item.price = l.price = freeRewardAmount * (multiplierIndex - 1)
						+ (int)(startVideoRewardAmount / 2 * (multiplierIndex * itemMultiplier));
				}

				shopItems.Add (l);
				multiplierIndex++;
				itemIndex++;
			}
		}

		CheckForVideoRewardIncrease ();
	}

	private void InitAudioSource(){
		aSource = gameObject.AddComponent<AudioSource>();
		aSource.spatialBlend = 0f;
	}

	public void SetLockItem(LockItem item) {
		// Replacing a global-lock item first unsubscribes its Unlock from the AdMob rewarded-video
		// event.
		if (currentLockItem != null && currentLockItem.useGlobalLock) {
			ClearLockItem ();
		}

		currentLockItem = item;

		if (currentLockItem.typeLock == TypeOfLock.Shop){
			currentLockItemPriceLabel.text = currentLockItem.price.ToString();
			buyPriceLabel.text = "-" + currentLockItem.price.ToString();
		}

		// The multiplier label shows only for itemIndex 2 up to the multiplier count, e.g. index 3
		// shows entry 2 (1.25 by default); indexes of later lists, 100 and up, exceed the default
		// seven entries.
		if (!dontUseMultipliers && item.itemIndex != 1 && multiplierLabel && item.itemIndex - 1 > 0
		    && item.itemIndex - 1 < itemsRewardMultiplier.Length) {
			multiplierLabel.text = itemsRewardMultiplier [item.itemIndex - 1].ToString ();
			multiplierLabel.transform.parent.gameObject.SetActive (true);
		}
	}

	public void ClearLockItem() {
		if (currentLockItem != null) {
			AdMob.OnRewardedVideoShown -= currentLockItem.Unlock;
			currentLockItem = null;
		}
	}

	public void SetTimeBasedItem(TimeBasedItem item) {
		// The item's OnVideoShown runs when AdMob reports a rewarded video, until
		// ClearTimeBasedItem unsubscribes it.
		currentTimeBasedItem = item;
		AdMob.OnRewardedVideoShown += currentTimeBasedItem.OnVideoShown;
	}

	private void ClearTimeBasedItem() {
		if (currentTimeBasedItem != null) {
			AdMob.OnRewardedVideoShown -= currentTimeBasedItem.OnVideoShown;
			currentTimeBasedItem = null;
		}
	}

	public void ShowVideoBanner(){
		if (AdMob.Instance) {
			AdMob.Instance.ShowVideoBanner ();
		}
        else
        {
            Debug.Log("Video Show");
        }
	}

	private void CheckForVideoRewardIncrease(){
		// Each available shop item adds a quarter of the base reward rounded down to a multiple of
		// 100, or of 10 when the base is below 100; base 2000 with three available items gives
		// 2000 + 3 * 500 = 3500, and a free reward of 875.
		int addIncrease = 0;
		int additorRound = 100;
		if (startVideoRewardAmount < additorRound) {
			additorRound /= 10;
		}
		foreach (var item in shopItems) {
			if (item.available)
				addIncrease += (startVideoRewardAmount / 4) / additorRound * additorRound;
		}

		videoRewardAmount = startVideoRewardAmount + addIncrease;
		freeRewardAmount = videoRewardAmount / 4;
		UpdateRewardLabel (-1);
	}

	private void UpdateRewardLabel(int value = -1){
		// -1 means show the current videoRewardAmount; any other value is shown as given.
		if (value == -1)
			rewardAmountLabel.text = "+" + videoRewardAmount;
		else
			rewardAmountLabel.text = "+" + value;
	}

	public void UpdateLockUI(TypeOfLock typeLock, bool flag){
		switch (typeLock) {
		case TypeOfLock.Simple:
			simpleLockUI.SetActive(!flag);
			break;
		case TypeOfLock.Shop:
			shopLockUI.SetActive(!flag);
			break;
		}
	}

	public void CloseLockUI(TypeOfLock typeLock){
		switch (typeLock) {
		case TypeOfLock.Simple:
			simpleLockUI.SetActive(false);
			break;
		case TypeOfLock.Shop:
			shopLockUI.SetActive(false);
			break;
		default:
			break;
		}
		
		// Also hides the multiplier label's parent, which SetLockItem shows.
		if (multiplierLabel)
			multiplierLabel.transform.parent.gameObject.SetActive (false);
	}

	public void ShowSimpleLockDialog(){
		simpleLockDialogUI.SetActive (true);
	}

	public void CloseSimpleLockDialog(){
		simpleLockDialogUI.SetActive (false);

		// Only local-lock items are released here; global-lock items stay current.
		if(currentLockItem != null && !currentLockItem.useGlobalLock)
			ClearLockItem ();
	}

	public void SimpleLockDialogYes(){
		ClearTimeBasedItem ();
		ShowVideoBanner ();
	}

	public void ShowShopLockDialog(){
		shopLockDialogUI.SetActive (true);
	}

	public void CloseShopLockDialog(){
		shopLockDialogUI.SetActive (false);
	}

	public void ShopLockDialogYes(){		
		if (CanBuy (currentLockItem.price)) {
			CloseShopLockDialog ();
			currentLockItem.Buy();
			UpdateCurrencyUI ();
			// Recounts available items after the purchase so the video reward reflects it.
			CheckForVideoRewardIncrease ();
			PlaySound (successSound);
		} else
			PlaySound (denySound);
	}

	public void PlaySound(AudioClip clip){
		aSource.PlayOneShot (clip);
	}

	void PlayDeny(){
		PlaySound (denySound);
	}

	void PlaySuccess(){
		PlaySound (successSound);
	}

	public void ShowRewardDialog(TypeOfReward rewardType){
		currentRewardType = rewardType;

		switch (rewardType) {
			case TypeOfReward.Free:
				UpdateRewardLabel(freeRewardAmount);
				rewardDialogUI.SetActive (true);
			break;
			case TypeOfReward.Video:
				UpdateRewardLabel(videoRewardAmount);
				rewardDialogUI.SetActive (true);
			break;
			case TypeOfReward.Bonus:
				bonusDialogUI.SetActive (true);
			break;
			default:
			break;
		}
	}

	public void CloseRewardDialog(){
		ClearTimeBasedItem ();
		rewardDialogUI.SetActive (false);
	}

	public void RewardDialogYes(){
		// The current item is cleared, dropping its Unlock subscription; only the free branch
		// restores it, after granting the time-based reward directly without a video.
		LockItem lI = currentLockItem;
		ClearLockItem ();

		switch (currentRewardType) {
			case TypeOfReward.Video:
				ShowVideoBanner ();
			break;
			case TypeOfReward.Free:
				currentTimeBasedItem.OnVideoShown();
				CloseRewardDialog ();
				PlaySuccess ();
				currentLockItem = lI;
			break;
			
			case TypeOfReward.Bonus:
				ShowVideoBanner ();
			break;
		default:
			break;
	}
    }

	public int AddCurrency(int value, int itemIndex = -1){
		float multiplier = 1f;

		// Multipliers apply only when itemIndex is not -1 and below the array length; e.g. value
		// 1000 with index 3 (2 by default) adds and returns 2000, while -1 adds and returns 1000
		// unchanged.
		if (!dontUseMultipliers && itemIndex != -1 && itemIndex < itemsRewardMultiplier.Length) {
			multiplier = itemsRewardMultiplier [itemIndex];
		}

		currency += (int)(value * multiplier);
		SaveCurrency();
		UpdateCurrencyUI ();

		return itemIndex != -1 ? (int)(value * multiplier) : value;
	}

	public int GetItemRewardMultiplierByIndex(int itemIndex){
		// The cast truncates, so 1.25 returns 1.
		return (int)itemsRewardMultiplier [itemIndex];
	}

	public bool CanBuy(int price){
		return currency >= price;
	}
	
	public void UpdateCurrencyUI(){
		currencyLabel.text = currency.ToString();
 	}
 	
	public void SaveCurrency(){
		PlayerPrefs.SetInt("shopcurrency", currency);
	}

    public static string SecondsToTime(float seconds)
    {
        microsecs = seconds - (int)seconds;

        // Above 3600 seconds this formats hours and minutes, otherwise minutes and seconds: 3725
        // gives 1h:02m, 125 gives 2m:05s, and exactly 3600 gives 60m:00s. Results pass through
        // static fields shared by all callers.
        if (seconds > 3600) {
            hours = (int)seconds / 3600;
			mins = (int)seconds / 60 - hours * 60;
			result = string.Format ("{0:0}h:{1:00}m", hours, mins);
		} else {
			secs = (int)seconds % 60;
			mins = (int)seconds / 60;
			result = string.Format ("{0:0}m:{1:00}s", mins, secs);
		}

		return result;
    }
}
