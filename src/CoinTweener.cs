/*
 * Holds the flight target and floor marker that CoinJump reads from its parent.
 */
using UnityEngine;

public class CoinTweener : MonoBehaviour {

    public GameObject endPos, floor;
}
