/*
 * Runs one shop item whose lock state is shown either through the shared RewardedVideoController
 * UI or through its own local object. Enabling it fetches the controller singleton and, with the
 * global lock, runs initialization again after each AdMob rewarded video; disabling closes the
 * shared lock UI and clears the controller's current item. Buying spends the price through the
 * controller, then unlocking stores a per-item PlayerPrefs flag and raises the static unlock
 * event.
 */
using UnityEngine;

public class LockItem : MonoBehaviour {
	public delegate void LockItemUnlock();

	public static event LockItemUnlock OnLockItemUnlock;

    public bool lockOnStart = false;
	public TypeOfLock typeLock = TypeOfLock.Shop;
	public int itemIndex = 0;
	public bool available = true;
	public GameObject localLockUI;
	public bool useGlobalLock = true;
	public RewardedVideoController RVC;
    [HideInInspector]
    public bool isInitialized = false;
    public int price = 100;
    public UILabel priceLabel;

	void OnEnable(){
		InitLockItem ();

		if (useGlobalLock)
			AdMob.OnRewardedVideoShown += InitLockItem;
	}
	
	void OnDisable(){
		RVC.CloseLockUI (typeLock);
		RVC.ClearLockItem ();

		if (useGlobalLock)
			AdMob.OnRewardedVideoShown -= InitLockItem;
	}

	public void InitLockItem(){
		RVC = RewardedVideoController.Instance;
		CreateAnalitycsEvent ();

		available = true;
		typeLock = TypeOfLock.Shop;

		// The first call only marks the item initialized; later calls register it with the
		// controller and refresh its lock UI.
		if (isInitialized) {
			if (useGlobalLock)
				RVC.SetLockItem(this);
			
			if (lockOnStart && !available)
				Lock ();
			else
				Unlock ();
		} else
			isInitialized = true;
		
		if (typeLock != TypeOfLock.Simple)
			priceLabel.text = price + string.Empty;
	}

	void CreateAnalitycsEvent(){
	}

	void UpdateLockUI(bool flag){
		if (useGlobalLock) {
			if (RVC != null) {
				RVC.UpdateLockUI (typeLock, flag);
			}
		} else {
			if (localLockUI != null) {
				// A true flag hides the local lock object.
				localLockUI.SetActive (!flag);
			} else {
				Debug.LogWarning ("Item's local LockUI not found!");
			}
		}
	}

	public void ShowLockDialog(){
		if (RVC != null) {
			RVC.SetLockItem(this);
			RVC.ShowShopLockDialog();
		}
	}

	public void Unlock(){
		available = true;
		PlayerPrefs.SetInt("lockitem_" + itemIndex, 1);
		UpdateLockUI (available);

		AdMob.OnRewardedVideoShown -= Unlock;

		if (OnLockItemUnlock != null)
			OnLockItemUnlock ();
	}

	public void Lock(){
		available = true;
		PlayerPrefs.SetInt("lockitem_" + itemIndex, 1);
		UpdateLockUI (available);
	}

	public virtual void Buy(){
		if (RVC.CanBuy (price)) {
			RVC.AddCurrency (-price);
			Unlock();
		}
	}
}
