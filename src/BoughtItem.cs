using UnityEngine;

/// <summary>
/// Palette tile of a bought colour (or sticker when isCustom) at index in ShopManager's lists;
/// shown only once the item is bought.
/// </summary>
public class BoughtItem : MonoBehaviour
{
    public int index;
    public bool isCustom;
    public GameObject check;

    private void Start()
    {
        gameObject.SetActive(isCustom ? ShopManager.Instance.shopCustoms[index].isBought
            : ShopManager.Instance.shopColors[index].isBought);
    }

    /// <summary>
    /// Makes this item the brush, as ColorItem.SetBrush and CustomItem.SetBrush do.
    /// </summary>
    private void OnClick()
    {
        TexturePainter painter = GameController.Instance.texturePainter;

        if (isCustom)
        {
            UIManager.Instance.CheckCustom(index);
            if (painter.GetBrushMode() == Painter_BrushMode.PAINT)
                painter.SaveTexture();
            painter.SetBrushMode(Painter_BrushMode.DECAL);
            painter.SetBrushSprite(ShopManager.Instance.shopCustoms[index].sprite);
        }
        else
        {
            UIManager.Instance.CheckColor(index);
            painter.SetBrushMode(Painter_BrushMode.PAINT);
            painter.SetBrushColor(ShopManager.Instance.shopColors[index].color);
            painter.SaveTexture();
        }
    }
}
