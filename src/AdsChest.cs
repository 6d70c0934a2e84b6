/*
 * Runs a chest whose money reward is claimed by watching a rewarded video, then locks for a
 * cooldown measured against ShopManager.globalTime and saved in PlayerPrefs. AdsYes hooks the two
 * video outcome events and requests the video. AfterAds grants the prize and stamps the claim
 * time, and either handler unhooks both. Update recomputes the remaining cooldown each frame,
 * toggles the shop button and light on the ready state, and refreshes the fader and label about
 * once a second.
 */
using UnityEngine;
using Pet;

public class AdsChest : MonoBehaviour {

	public float freeCD = 60*60;

	public UI2DSprite fader;
	public UILabel cdText;
	public UIButton shopButton;
	public GameObject myButton;
	public GameObject light;
	public float cd;
	float pastTime;

	public GameObject confirmation;
	public UILabel moneyText;

	GameController gameController;
	ShopManager shopManager;
	UIManager uiController;

	[Space(5f)]
	public GameObject prizePopup;
	public UILabel prizeTxt;
	public UI2DSprite prizePic;
	public int reward;

	GameObject newConf;

	void Awake () {
		freeCD = 900;
	}

	void Start () {
		gameController = GameController.Instance;
		shopManager = ShopManager.Instance;
		uiController = UIManager.Instance;
		// With no saved key, pastTime equals freeCD, so the chest is ready once globalTime reaches
		// twice freeCD: 900 - (1800 - 900) = 0.
		pastTime = PlayerPrefs.GetFloat("AdsChestCD", freeCD);
	}

	void AbortedAds () {
		AdMob.OnRewardedVideoShown -= AfterAds;
		AdMob.OnRewardedVideoNotShown -= AbortedAds;
	}

	void GivePrize () {
		prizePopup.SetActive(true);
		prizeTxt.text = reward.ToString("0");
		RewardManager.Instance.AddCurrency(RewardManager.RewardType.money, reward);
	}

	void AfterAds () {
		GivePrize();
		PlayerPrefs.SetFloat("AdsChestCD", globalTime);
		pastTime = PlayerPrefs.GetFloat("AdsChestCD", freeCD);
		pastTime = globalTime;
		AdMob.OnRewardedVideoShown -= AfterAds;
		AdMob.OnRewardedVideoNotShown -= AbortedAds;
	}

	public void AdsYes () {
		if (Analytics.Instance) {
			Analytics.Instance.AddLog(new AnalitycsEvent("VideoChestYesClick"));
		}
		AdMob.OnRewardedVideoShown += AfterAds;
		AdMob.OnRewardedVideoNotShown += AbortedAds;
		RewardedVideoController.Instance.ShowVideoBanner();
		SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["Click"]);
		Destroy(newConf);
	}

	public void Click () {
		AdsYes();
		SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["Click"]);
	}

	float textTimer;
	float globalTime;

	bool isDisabled;

	void Update () {
		textTimer -= Time.deltaTime;
		globalTime = shopManager.globalTime;

		// A saved claim time later than the current clock is replaced by freeCD, the same value
		// used when nothing is saved.
		if (pastTime > globalTime) {
			pastTime = freeCD;
		}
		// Example: freeCD 900, a claim at 1000 and globalTime 1300 give cd 600; zero or less means
		// ready.
		cd = freeCD - (globalTime - pastTime);

		if (cd <= 0) {
			if (isDisabled && !shopButton.isEnabled) {
				shopButton.isEnabled = true;
				isDisabled = false;
			}
			if (!light.activeSelf) {
				light.SetActive(true);
			}
		} else {
			if (!isDisabled && shopButton.isEnabled) {
				shopButton.isEnabled = false;
				isDisabled = true;
			}
			if (light.activeSelf) {
				light.SetActive(false);
			}
		}

		if (cdText.gameObject.activeInHierarchy && textTimer <= 0) {
			fader.fillAmount = cd / freeCD;
			if (cd > 0) {
				cdText.text = uiController.TimeParser(cd);
			} else {
				if (LocalizationManager.Instance.currentLocalization.language == SystemLanguage.Russian) {
					cdText.text = "БЕСПЛАТНО";
				} else {
					cdText.text = "FREE";
				}
			}
			textTimer = 1;
		}
	}
}
