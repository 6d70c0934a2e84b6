using UnityEngine;

/// <summary>
/// The auction's double-reward button; Auction hands it the amount won.
/// </summary>
public class RewardX2 : MonoBehaviour
{
    public int rewardAmount;
}
