/*
 * Runs a chest that is claimed directly for a money reward every 30 minutes of
 * ShopManager.globalTime, with the claim time saved in PlayerPrefs. Click grants the prize and
 * stamps the time. Update derives the remaining cooldown each frame, enables the shop button and
 * light only when it reaches zero, and refreshes the fader and countdown label.
 */
using UnityEngine;
using Pet;

public class FreeChest : MonoBehaviour {

	public float freeCD = 60*60;

	public UI2DSprite fader;
	public UILabel cdText;
	public UIButton shopButton;
	public GameObject myButton;
	public GameObject light;
	public float cd;
	float pastTime;

	GameController gameController;
	ShopManager shopManager;
	UIManager uiController;

	[Space(5f)]
	public GameObject prizePopup;
	public UILabel prizeTxt;
	public UI2DSprite prizePic;
	public int reward;

	void Awake () {
		freeCD = 30 * 60;
	}

	void Start () {
		gameController = GameController.Instance;
		shopManager = ShopManager.Instance;
		uiController = UIManager.Instance;
		pastTime = PlayerPrefs.GetFloat("FreeChestCD", freeCD);
	}

	void GivePrize () {
		prizePopup.SetActive(true);
		prizeTxt.text = reward.ToString("0");
		RewardManager.Instance.AddCurrency(RewardManager.RewardType.money, reward);
		// The reward is added first, then a static Java method is called with the current Android
		// activity; any exception is caught and ignored, so the reward stays granted.
		try {
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.dallerix.funny.slimetoysforkids.utils.CommunicateWithRemote"))
			using (AndroidJavaObject activity = GetUnityPlayerActivity()) {
				javaClass.CallStatic("GivePrize", activity);
			}
        } catch (System.Exception) {
        }
	}


	public void Click () {
		SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["Click"]);
		GivePrize();
		// Stamping the claim time restarts the cooldown, so cd starts again from freeCD.
		PlayerPrefs.SetFloat("FreeChestCD", globalTime);
		pastTime = PlayerPrefs.GetFloat("FreeChestCD", freeCD);
		pastTime = globalTime;
		if (Analytics.Instance) {
			Analytics.Instance.AddLog(new AnalitycsEvent("FreeChestClick"));
		}
	}

	float textTimer;
	float globalTime;

	bool isDisabled;

	void Update () {
		textTimer -= Time.deltaTime;
		
		globalTime = shopManager.globalTime;

		if (pastTime > globalTime) {
			pastTime = freeCD;
		}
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

		// textTimer is reset to 1 here, so the label and fader refresh about once a second, and
		// only while the label is active in the hierarchy.
		if (cdText.gameObject.activeInHierarchy && textTimer <= 0) {
			fader.fillAmount = cd / freeCD;
			if (cd > 0) {
				cdText.text = uiController.TimeParser(cd);
			} else {
				if (LocalizationManager.Instance.currentLocalization.language == SystemLanguage.Russian) {
					cdText.text = "ЗАБРАТЬ";
				} else {
					cdText.text = "CLAIM";
				}
			}
			textTimer = 1;
		}
	}

	/// <summary>
	/// Reads the static currentActivity field from UnityPlayer; the class handle is disposed here
	/// and the caller disposes the returned object.
	/// </summary>
	private AndroidJavaObject GetUnityPlayerActivity() {
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			return cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}
}
