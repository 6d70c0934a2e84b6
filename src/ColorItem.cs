/*
 * Drives one paint-colour cell in the shop. On Start it reads its entry from
 * ShopManager.shopColors by index and shows the sprite plus either a bought check or a price. Ad
 * colours show an ads badge and a blank price instead. Clicking an ad colour goes straight to
 * ShopManager.TryToBuyColor, while other colours check the coin balance first. AfterBuy marks the
 * cell owned and selects the colour as the brush.
 */
using UnityEngine;

public class ColorItem : MonoBehaviour
{
    public int index;
    public bool isForAds;

    public UI2DSprite mySprite;
    public GameObject checkbox;
    public GameObject chosen;
    public GameObject ads;
    public UILabel price;

    private ShopManager.ShopColor shopColor;

	private void Start ()
    {
        shopColor = ShopManager.Instance.shopColors[index];

        mySprite.sprite2D = shopColor.sprite;
        checkbox.SetActive(shopColor.isBought);
        price.gameObject.SetActive(!shopColor.isBought);

        price.text = shopColor.price.ToString();

        // Ad colours override the price text set just above.
        if (shopColor.isForAds)
        {
            price.text = string.Empty;
            ads.SetActive(true);
        }
	}

    public void AfterBuy()
    {
        checkbox.SetActive(true);
        price.gameObject.SetActive(false);

        SetBrush();
    }

    private void OnClick()
    {
        if (shopColor.isForAds)
        {
            UIManager.Instance.shopColorIndex = index;
            ShopManager.Instance.TryToBuyColor();
        }
        else
            TryToBuy();
    }

    public void SetBrush()
    {
        UIManager.Instance.CheckColor(index);
        // The painter is switched to PAINT before the colour is set, then the texture is saved.
        GameController.Instance.texturePainter
            .SetBrushMode(Painter_BrushMode.PAINT);
        GameController.Instance.texturePainter.SetBrushColor(shopColor.color);
        GameController.Instance.texturePainter.SaveTexture();
    }

    public void TryToBuy()
    {
        // The index is stored on UIManager before either branch, because TryToBuyColor and the
        // confirmation take no item argument.
        UIManager.Instance.shopColorIndex = index;
        // Too few coins opens NoMoney through this shop's own confirmation, which sets the popup flag.
        if (ShopManager.Instance.CheckMoney(shopColor.price))
            ShopManager.Instance.TryToBuyColor();
        else
            UIManager.Instance.OpenColorConfirmation(false);
    }
}
