/*
 * Drives one decal cell in the shop. On Start it reads its entry from ShopManager.shopCustoms by
 * index and shows the sprite plus either a bought check or a price. Ad decals show an ads badge
 * and a blank price. Clicking an ad decal goes straight to ShopManager.TryToBuyCustom, while other
 * decals check coins first. SetBrush saves the painted texture when leaving PAINT mode, then
 * switches the painter to DECAL with this decal's sprite.
 */
using UnityEngine;

public class CustomItem : MonoBehaviour
{
    public int index;
    public bool isForAds;

    public UI2DSprite mySprite;
    public GameObject checkbox;
    public GameObject chosen;
    public GameObject ads;
    public UILabel price;

    private ShopManager.ShopCustoms shopCustom;

	private void Start ()
    {
        shopCustom = ShopManager.Instance.shopCustoms[index];

        mySprite.sprite2D = shopCustom.sprite;
        checkbox.SetActive(shopCustom.isBought);
        price.gameObject.SetActive(!shopCustom.isBought);

        price.text = shopCustom.price.ToString();

        // Ad decals override the price text set just above.
        if (shopCustom.isForAds)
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
        if (shopCustom.isForAds)
        {
            UIManager.Instance.shopCustomIndex = index;
            ShopManager.Instance.TryToBuyCustom();
        }
        else
            TryToBuy();
    }

    public void SetBrush()
    {
        UIManager.Instance.CheckCustom(index);

        // The texture is saved only when coming from PAINT mode, so switching between decals does
        // not save again.
        if (GameController.Instance.texturePainter.GetBrushMode() ==
            Painter_BrushMode.PAINT)
        {
            GameController.Instance.texturePainter.SaveTexture();
        }

        GameController.Instance.texturePainter
            .SetBrushMode(Painter_BrushMode.DECAL);
        GameController.Instance.texturePainter.SetBrushSprite(shopCustom.sprite);
    }

    public void TryToBuy()
    {
        // The index is stored on UIManager before either branch, because TryToBuyCustom and the
        // confirmation take no item argument.
        UIManager.Instance.shopCustomIndex = index;
        // Too few coins opens NoMoney through this shop's own confirmation, which sets the popup flag.
        if(ShopManager.Instance.CheckMoney(shopCustom.price))
            ShopManager.Instance.TryToBuyCustom();
        else
            UIManager.Instance.OpenCustomConfirmation(false);
    }
}
