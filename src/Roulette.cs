/*
 * Drives a prize wheel where coins counts available spins. Spins are refilled to at least one when
 * the hourly cooldown on ShopManager.globalTime runs out, and a rewarded video offers a spin while
 * canAds is set. Each spin picks a prize by weighted chance, turns the wheel with a TweenRotation
 * and locks the buttons. Update waits for the tween to stop, then restores the buttons and grants
 * the prize once through isToGive. The spin time and the ad flag persist in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using Pet;

public class Roulette : MonoBehaviour {

	public int coins;
	bool canAds = true;

	/// <summary>
	/// Set when a spin starts and cleared when Update hands out its prize, so each spin pays once.
	/// </summary>
	bool isToGive;

	float rotationForce;

	public UIButton theButton;
	public UIButton adsButton;
	public UIButton cryButton;

	public UIButton btnClose;
	public BoxCollider btnClose2;

	int destination;

	[Space(5f)]
	public GameObject prizePopup;
	public UILabel prizeTxt;
	public UI2DSprite prizePic;

	public float freeCD = 60*60;

	public List<RoulettePrize> roulettePrizes;

	public TweenRotation tr;

	public Animator professor;
	public Animator lamps;

	public float cd;
	public UILabel freeRotateIn;
	float pastTime;
	public GameObject myBtn;

	void Awake () {
		freeCD = 60 * 60;
	}

	GameController gc;
	UIManager ui;
	ShopManager sm;

	/// <summary>
	/// Called every frame. Once the cooldown has passed, coins is raised to at least 1, so the free
	/// spin does not stack and spins granted through AddCoin are kept.
	/// </summary>
	void UpdateCD () {
		if (pastTime > sm.globalTime) {
			pastTime = freeCD;
		}
		cd = freeCD - (sm.globalTime - pastTime);

		if (cd <= 0) {
			coins = Mathf.Max(coins, 1);
			canAds = true;
			if (freeRotateIn.gameObject.activeSelf) {
				freeRotateIn.gameObject.SetActive(false);
			}
		} else {
			if (!freeRotateIn.gameObject.activeSelf) {
				freeRotateIn.gameObject.SetActive(true);
			}
		}

		PlayerPrefs.SetInt("AdsRoulette", canAds ? 1 : 0);

		if (freeRotateIn.gameObject.activeInHierarchy && textTimer <= 0) {
			freeRotateIn.text = ui.TimeParser(cd);
			textTimer = 1;
		}
	}

	void Start () {
		canAds = PlayerPrefs.GetInt("AdsRoulette", 1) == 1;
		pastTime = PlayerPrefs.GetFloat("RouletteCD", freeCD);


		theButton.isEnabled = true;

		// The first spin starts from 0, because ApplyRotation derives its start angle from tr.to.
		tr.from.z = 0;
		tr.to.z = 360 * 4;

		if (coins < 1) {
			theButton.isEnabled = false;
			theButton.gameObject.SetActive(false);
		}

		adsButton.gameObject.SetActive(canAds);

		gc = GameController.Instance;
		sm = ShopManager.Instance;
		ui = UIManager.Instance;
	}

	public void AddCoin (int val) {
		coins += val;
		if (coins > 0) {
			canAds = true;
			theButton.isEnabled = true;
			theButton.gameObject.SetActive(true);
			adsButton.isEnabled = true;
		}
	}

	void AbortedAds () {
		// A failed video also clears canAds, which hides the ad button until the cooldown ends or
		// AddCoin adds spins.
		canAds = false;
		AdMob.OnRewardedVideoShown -= AfterAds;
		AdMob.OnRewardedVideoNotShown -= AbortedAds;
	}

	void AfterAds () {
		canAds = false;
		ApplyRotation();
		AdMob.OnRewardedVideoShown -= AfterAds;
		AdMob.OnRewardedVideoNotShown -= AbortedAds;
	}

	public void ApplyRotationAds () {
		if (Analytics.Instance) {
			Analytics.Instance.AddLog(new AnalitycsEvent("RouletteVideoAds"));
		}
		// Both handlers are hooked before the video is requested, and each one unhooks both, so
		// only one outcome is handled per request.
		AdMob.OnRewardedVideoShown += AfterAds;
		AdMob.OnRewardedVideoNotShown += AbortedAds;
		RewardedVideoController.Instance.ShowVideoBanner();
	}

	public void ApplyRotationCrystals () {
	}

	public void ApplyRotationStartBtn () {
		PlayerPrefs.SetFloat("RouletteCD", sm.globalTime);
		pastTime = PlayerPrefs.GetFloat("RouletteCD", freeCD);
		pastTime = sm.globalTime;
		ApplyRotation();
	}

	public void ApplyRotation () {
		SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["Roulette"]);
		// Weighted pick: with chances 50, 30 and 20, rand 65 passes limit 50 and stops at 80,
		// giving index 1. If the chances sum to less than 100 and rand is past them, index 0
		// stays.
		int rand = Random.Range(0, 100);
		int limit = 0;
		destination = 0;
		for (int i = 0; i < roulettePrizes.Count; i++) {
			limit += roulettePrizes[i].chance;
			if (rand < limit) {
				destination = i;
				break;
			}
		}
		// The wheel starts at the previous landing angle and ends four turns later at the new
		// prize's angle: after landing on 90, from is 90 and to is 1440 plus the new angle.
		tr.from.z = tr.to.z - 360 * 4;
		tr.to.z = 360 * 4 + roulettePrizes[destination].angle;
		tr.ResetToBeginning();
		tr.PlayForward();
		isToGive = true;
		// The spin is spent up front, and every button, including both close controls, stays
		// locked until Update sees the tween stop.
		coins--;
		theButton.isEnabled = false;
		adsButton.isEnabled = false;
		btnClose2.enabled = false;
		btnClose.isEnabled = false;
	}

	void GivePrize () {
		prizePopup.SetActive(true);
		prizeTxt.text = roulettePrizes[destination].num.ToString("0");
		if (roulettePrizes[destination].type == RewardManager.RewardType.money) {
			prizeTxt.text = ui.MoneyParser(roulettePrizes[destination].num);
		}
		prizePic.sprite2D = roulettePrizes[destination].sprite;
		RewardManager.Instance.AddCurrency(roulettePrizes[destination].type, roulettePrizes[destination].num);
		try {
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.dallerix.funny.slimetoysforkids.utils.CommunicateWithRemote"))
			using (AndroidJavaObject activity = GetUnityPlayerActivity()) {
				javaClass.CallStatic("GivePrize", activity);
			}
        } catch (System.Exception) {
        }
	}

	float textTimer;

	void Update () {
		textTimer -= Time.deltaTime;
		UpdateCD();
		if (coins > 0 && !theButton.gameObject.activeSelf) {
			theButton.gameObject.SetActive(true);
		}
		// Runs once tr is disabled while the panel is shown. With spins left, the spin button
		// comes back; otherwise the ad button shows according to canAds. The pending prize is then
		// granted.
		if (btnClose.gameObject.activeInHierarchy && !tr.enabled) {
			if (coins > 0) {
				if (!theButton.isEnabled) {
					theButton.isEnabled = true;
				}
				if (!theButton.gameObject.activeSelf) {
					theButton.gameObject.SetActive(true);
				}
				adsButton.gameObject.SetActive(false);
			} else {
				if (theButton.gameObject.activeSelf) {
					theButton.gameObject.SetActive(false);
				}
				if (!adsButton.isEnabled) {
					adsButton.isEnabled = true;
				}
				adsButton.gameObject.SetActive(canAds);
			}
			btnClose2.enabled = true;
			btnClose.isEnabled = true;
			if (isToGive) {
				isToGive = false;
				GivePrize();
			}
		}
	}

	private AndroidJavaObject GetUnityPlayerActivity() {
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			return cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}
}
