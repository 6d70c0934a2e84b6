using UnityEngine;

/// <summary>
/// Luxury shop tile of the toy at index in ShopManager.shopToys.
/// </summary>
public class NewToyItem : MonoBehaviour
{
    public int index;

    public void CallMePls()
    {
        OnClick();
    }

    private void OnClick()
    {
        // UntweenToyPortrait leaves the current toy alone, so that one is tweened here.
        if (UIManager.Instance.shopToyIndex == index)
            UIManager.Instance.TweenToyPortrait(index);

        UIManager.Instance.UntweenToyPortrait(index);
        UIManager.Instance.InitLuxuryShopWithIndex(index);
    }
}
