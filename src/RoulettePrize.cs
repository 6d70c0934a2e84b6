using UnityEngine;

/// <summary>
/// One slice of the roulette wheel: its prize, its chance in percent and its angle on the wheel.
/// </summary>
public class RoulettePrize : MonoBehaviour
{
    public RewardManager.RewardType type;
    public int chance;
    public float angle;
    public int num;
    public Sprite sprite;

    public UILabel numLabel;
    public UI2DSprite icon;

    public void ItemInit(RewardManager.RewardType type, int chance, float angle, Sprite sprite, int quantity)
    {
        this.type = type;
        this.chance = chance;
        this.angle = angle;
        this.sprite = sprite;
        icon.sprite2D = sprite;
        RecalculateGold(quantity);
    }

    public void RecalculateGold(int quantity)
    {
        num = quantity;
        numLabel.text = num.ToString();
    }
}
