/*
 * Singleton, set in Awake, that grants rewards; AddCurrency plays the prize sound for every type,
 * but only money changes state and is added to ShopManager as a truncated int.
 */
using UnityEngine;

public class RewardManager : MonoBehaviour {

	public static RewardManager Instance;

	public enum RewardType {
		money = 1,
		crystals = 2,
		milk = 3,
		customs = 4
	}

	void Awake () {
		Instance = this;
	}

	public void AddCurrency (RewardType type, float val) {
		SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["Prize"]);
		switch (type) {
			case RewardType.money:
				ShopManager.Instance.AddMoney((int)val);
				break;
			case RewardType.crystals:
				break;
			case RewardType.milk:
				break;
		}
	}
}
