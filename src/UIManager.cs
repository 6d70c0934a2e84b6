/*
 * Singleton view controller for the menus, shop panels and purchase popups, reading item data from
 * ShopManager.Instance and keeping the selected indices for shop toys, creations, colors and
 * customs. The index fields link the calls: the tween and confirmation methods read the stored
 * index, while ShowShopButtons and ShowCreationButtons update it, so their order matters. It also
 * formats times and money for other components and tracks isAnyPopup, clearing it one frame late.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;

public class UIManager : MonoBehaviour {

	public static UIManager Instance;

	public int shopType;

	public GameObject menuLogin, menuGame, menuCollection, menuLuxury, menuDemonstration, paintDelay;

	public GameObject noMoney, toBuy, toBuyColor, toBuyCustom, modeConfirmation;
	public UILabel priceToy, priceColor, priceCustom;

	public GameObject toAds;
	public UILabel priceAds;

	[Space(10)]
	public GameObject btnCollection;

	[Space(10)]
	public int demoToyIndex;
	public GameObject btnDemoPlay, btnDemoBuy;
	public UILabel demoPrice;
	[Space(10)]
	public int shopToyIndex;
	public GameObject btnShopPlay, btnShopBuy, btnShopColor;
	public UILabel shopPrice;

	[Space(10)]
	public int creationIndex;
	public GameObject btnCollPlay, btnCollSell;

	[Space(10)]
	public bool isToyShopColoring;

	/// <summary>
	/// Shared by TimeParser calls; each call clears it first and returns a new string built from
	/// it.
	/// </summary>
	private StringBuilder strBuilder;

	[Space(10)]
	public int shopColorIndex;
	public int shopCustomIndex;

	/// <summary>
	/// Indices into ShopManager.shopCustoms and shopColors whose marks are currently shown;
	/// CheckCustom and CheckColor move them.
	/// </summary>
	public int selectedCustom;
	public int selectedColor;

	public UI2DSprite eraser;
	public Sprite eraserActive, eraserPassive;

	public GameObject buyAdsIcon, buyCoinIcon;

	public UIWidget gui;
	public float guiWidth, guiHeight;

	public bool isAnyPopup;
	public GameObject decalEditor;

	void Awake () {
		Instance = this;
		strBuilder = new StringBuilder();
	}

	void Start () {
		guiWidth = gui.width;
		guiHeight = gui.height;
	}

	public string TimeParser (float val) {
		strBuilder.Length = 0;
		if (val <= 0) {
			strBuilder.Append("00:00:00");
			return strBuilder.ToString();
		}
		// Truncates to whole seconds and splits into hours, minutes and seconds: 3725 gives
		// 1:02:05 and 59.9 gives 0:00:59. Hours are not zero-padded, unlike the zero case.
		strBuilder.AppendFormat("{0:0}:{1:00}:{2:00}", (int)val / 3600, ((int)val / 60) % 60, ((int)val % 60));
		return strBuilder.ToString();
	}

	public string MoneyParser (float val) {
		// The "0" format rounds to a whole number, so 12.6 shows as 13.
		return val.ToString("0");
	}

	public void GoMode () {
		isToyShopColoring = true;
		// In either tutorial the confirmation is skipped and creation starts at once.
		if (Tutorial.Instance.isTutorial || PreTutorial.Instance.isTutorial) {
			menuLogin.SetActive(false);
			menuGame.SetActive(true);
			GameController.Instance.StartCreation();
		} else {
			modeConfirmation.SetActive(true);
		}
	}

	public void SetIsShopColoring (bool val) {
		isToyShopColoring = val;
	}

	public void CloseCollection () {
		menuLogin.SetActive(true);
		menuCollection.SetActive(false);
		btnCollection.SetActive(false);
	}

	public void ShowCollectionButtons (bool f) {
		btnCollPlay.SetActive(f);
		btnCollSell.SetActive(f);
	}

	public void InitCreationShop () {
		ShowCreationButtons(creationIndex);
		ShowCollectionButtons(false);
		// Selects the first created item not yet sold; if all are sold, none is chosen.
		for (int i = 0; i < ShopManager.Instance.shopCreated.Count; i++) {
			if (!ShopManager.Instance.shopCreated[i].createdItem.isSold) {
				ShopManager.Instance.shopCreated[i].createdItem.ChooseMe();
				break;
			}
		}
	}

	public void InitLuxuryShop () {
		GameController.Instance.InstantiateToy(shopToyIndex);
		ShowShopButtons(shopToyIndex);
	}

	public void InitLuxuryShopWithIndex (int index) {
		shopToyIndex = index;
		InitLuxuryShop();
	}

	/// <summary>
	/// Only records the index, which UntweenCreationPortrait reads as the current portrait.
	/// </summary>
	public void ShowCreationButtons (int index) {
		creationIndex = index;
	}

	public void UntweenToyPortrait (int index) {
		// shopToyIndex still names the old portrait here and is not updated, so call this before
		// ShowShopButtons(index); reselecting the same index does nothing.
		if (shopToyIndex != index) {
			ShopManager.ShopToys ss = ShopManager.Instance.shopToys[shopToyIndex];
			ss.newToyItem.GetComponent<TweenHeight>().PlayReverse();
			ss.newToyItem.GetComponent<TweenWidth>().PlayReverse();
			ss.newToyItem.GetComponent<TweenRotation>().PlayReverse();
			ss = ShopManager.Instance.shopToys[index];
			ss.newToyItem.GetComponent<TweenHeight>().PlayForward();
			ss.newToyItem.GetComponent<TweenWidth>().PlayForward();
			ss.newToyItem.GetComponent<TweenRotation>().PlayForward();
		}
	}

	public void TweenToyPortrait (int index) {
		ShopManager.ShopToys ss = ShopManager.Instance.shopToys[index];
		ss.newToyItem.GetComponent<TweenHeight>().PlayForward();
		ss.newToyItem.GetComponent<TweenWidth>().PlayForward();
		ss.newToyItem.GetComponent<TweenRotation>().PlayForward();
	}

	public void CheckCustom (int index) {
		// Colors and customs exclude each other: picking a custom hides the selected color's marks
		// and sets the eraser passive, though selectedColor keeps its value.
		eraser.sprite2D = eraserPassive;
		if (ShopManager.Instance.shopColors[selectedColor].colorBought) {
			ShopManager.Instance.shopColors[selectedColor].colorBought.check.SetActive(false);
		}
		if (ShopManager.Instance.shopColors[selectedColor].colorItem) {
			ShopManager.Instance.shopColors[selectedColor].colorItem.chosen.SetActive(false);
		}
		// An entry may lack its bought or shop widget, hence the checks. The new mark is set
		// before the old one is cleared, so choosing the same index keeps it shown.
		if (ShopManager.Instance.shopCustoms[index].customBought) {
			ShopManager.Instance.shopCustoms[index].customBought.check.SetActive(true);
		}
		if (ShopManager.Instance.shopCustoms[index].customItem) {
			ShopManager.Instance.shopCustoms[index].customItem.chosen.SetActive(true);
		}
		if (selectedCustom != index) {
			if (ShopManager.Instance.shopCustoms[selectedCustom].customBought) {
				ShopManager.Instance.shopCustoms[selectedCustom].customBought.check.SetActive(false);
			}
			if (ShopManager.Instance.shopCustoms[selectedCustom].customItem) {
				ShopManager.Instance.shopCustoms[selectedCustom].customItem.chosen.SetActive(false);
			}
			selectedCustom = index;
		}
	}

	public void CheckColor (int index) {
		// Color index 0 shows the eraser icon as active; any other color shows it passive.
		if (index == 0) {
			eraser.sprite2D = eraserActive;
		} else {
			eraser.sprite2D = eraserPassive;
		}
		// Mirror of CheckCustom: the selected custom's marks are hidden while selectedCustom keeps
		// its value.
		if (ShopManager.Instance.shopCustoms[selectedCustom].customBought) {
			ShopManager.Instance.shopCustoms[selectedCustom].customBought.check.SetActive(false);
		}
		if (ShopManager.Instance.shopCustoms[selectedCustom].customItem) {
			ShopManager.Instance.shopCustoms[selectedCustom].customItem.chosen.SetActive(false);
		}
		if (ShopManager.Instance.shopColors[index].colorBought) {
			ShopManager.Instance.shopColors[index].colorBought.check.SetActive(true);
		}
		if (ShopManager.Instance.shopColors[index].colorItem) {
			ShopManager.Instance.shopColors[index].colorItem.chosen.SetActive(true);
		}
		if (selectedColor != index) {
			if (ShopManager.Instance.shopColors[selectedColor].colorBought) {
				ShopManager.Instance.shopColors[selectedColor].colorBought.check.SetActive(false);
			}
			if (ShopManager.Instance.shopColors[selectedColor].colorItem) {
				ShopManager.Instance.shopColors[selectedColor].colorItem.chosen.SetActive(false);
			}
			selectedColor = index;
		}
	}

	public void UntweenCreationPortrait (int index) {
		// Same rule as UntweenToyPortrait, with creationIndex as the old portrait;
		// ShowCreationButtons then records the new one.
		if (creationIndex != index) {
			ShopManager.ShopCreated ss = ShopManager.Instance.shopCreated[index];
			ss.createdItem.GetComponent<TweenHeight>().PlayForward();
			ss.createdItem.GetComponent<TweenWidth>().PlayForward();
			ss.createdItem.GetComponent<TweenRotation>().PlayForward();
			ss = ShopManager.Instance.shopCreated[creationIndex];
			ss.createdItem.GetComponent<TweenHeight>().PlayReverse();
			ss.createdItem.GetComponent<TweenWidth>().PlayReverse();
			ss.createdItem.GetComponent<TweenRotation>().PlayReverse();
		}
	}

	public void TweenCreationPortrait (int index) {
		ShopManager.ShopCreated ss = ShopManager.Instance.shopCreated[index];
		ss.createdItem.GetComponent<TweenHeight>().PlayForward();
		ss.createdItem.GetComponent<TweenWidth>().PlayForward();
		ss.createdItem.GetComponent<TweenRotation>().PlayForward();
	}

	public void ShowShopButtons (int index) {
		shopToyIndex = index;
		ShopManager.ShopToys shopToy = ShopManager.Instance.shopToys[index];
		btnShopBuy.SetActive(!shopToy.isBought);
		// Bought toys show Play or Color depending on isToyShopColoring, which GoMode and
		// SetIsShopColoring set.
		btnShopPlay.SetActive(shopToy.isBought && !isToyShopColoring);
		btnShopColor.SetActive(shopToy.isBought && isToyShopColoring);
		shopPrice.text = shopToy.price.ToString();
		buyAdsIcon.SetActive(false);
		buyCoinIcon.SetActive(true);
		// Ad-unlocked toys show the remaining video count instead of the price, with the ad icon
		// in place of the coin.
		if (shopToy.isForAds) {
			shopPrice.text = "x" + shopToy.adsLeft + "       ";
			buyAdsIcon.SetActive(true);
			buyCoinIcon.SetActive(false);
		}
	}

	public void OpenDemonstrationMenu (int index) {
		demoToyIndex = index;
		ShopManager.ShopToys shopToy = ShopManager.Instance.shopToys[index];
		menuLuxury.SetActive(false);
		menuDemonstration.SetActive(true);
		btnDemoBuy.SetActive(!shopToy.isBought);
		btnDemoPlay.SetActive(shopToy.isBought);
		demoPrice.text = shopToy.price.ToString();
	}

	public void OpenConfirmation (bool isEnough) {
		// The price comes from shopToyIndex, so that index must be set before this call. isEnough
		// picks the buy popup or the no-money popup, which is shared with the color and custom
		// paths.
		priceToy.text = ShopManager.Instance.shopToys[shopToyIndex].price.ToString();
		toBuy.SetActive(isEnough);
		noMoney.SetActive(!isEnough);
	}

	public void OpenColorConfirmation (bool isEnough) {
		SetIsPopup(true);
		priceColor.text = ShopManager.Instance.shopColors[shopColorIndex].price.ToString();
		toBuyColor.SetActive(isEnough);
		noMoney.SetActive(!isEnough);
	}

	public void OpenCustomConfirmation (bool isEnough) {
		SetIsPopup(true);
		priceCustom.text = ShopManager.Instance.shopCustoms[shopCustomIndex].price.ToString();
		toBuyCustom.SetActive(isEnough);
		noMoney.SetActive(!isEnough);
	}

	public void OpenAdsConfirmation (int num) {
		SetIsPopup(true);
		priceAds.text = num.ToString();
		toAds.SetActive(true);
	}

	public void CloseAdsConfirmation () {
		SetIsPopup(false);
		toAds.SetActive(false);
	}

	IEnumerator DelayedPopup () {
		yield return new WaitForEndOfFrame();
		isAnyPopup = false;
	}

	/// <summary>
	/// Opening takes effect at once, but closing is deferred to the end of the frame by
	/// DelayedPopup, so code still running in the same frame sees isAnyPopup as true. The coroutine
	/// needs this component to be active.
	/// </summary>
	public void SetIsPopup (bool val) {
		if (val) {
			isAnyPopup = val;
		} else {
			StartCoroutine(DelayedPopup());
		}
	}

	public void ActivateDecalEditor (bool val) {
		decalEditor.SetActive(val);
	}
}
