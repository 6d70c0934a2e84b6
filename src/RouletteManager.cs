/*
 * Builds the wheel at Start with one prefab per item, rotated to the center of its slice and
 * initialised with the item's data. Each prize is registered in both prizes and
 * roulette.roulettePrizes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouletteManager : MonoBehaviour {

	[System.Serializable]
	public class RouletteItem {
		public RewardManager.RewardType type;
		public Sprite sprite;
		public int chance = 10;
		public int quantity = 5;
	}

	public GameObject prefab;

	public Roulette roulette;

	public GameObject par;
	public Sprite gold;
	public Sprite crystals;
	public RouletteItem[] items;

	public List<RoulettePrize> prizes;

	/// <summary>
	/// Unity calls OnEnable before Start, so prize i is matched to items[i] by position, and prizes
	/// must not hold more entries than items.
	/// </summary>
	void OnEnable () {
		int len = 0;
		for (int i = 0; i < prizes.Count; i++) {
			prizes[i].RecalculateGold(items[len].quantity);
			len++;
		}
	}

	void Start () {

		int len = 0;
		prizes = new List<RoulettePrize>();
		for (int i = 0; i < items.Length; i++) {
			RouletteItem ri = items[i];
			// Slice center: with 8 items, prize 0 sits at 22.5 degrees and prize 1 at 67.5.
			float ang = 360 * ((float)len/items.Length) + 360/((float)items.Length*2);
			var instItem = Instantiate(prefab, par.transform.position, Quaternion.Euler(0, 0, -ang), par.transform);
			instItem.name = "Prize" + (len + 1);
			RoulettePrize rp = instItem.GetComponent<RoulettePrize>();
			prizes.Add(rp);
			Sprite s = gold;
			if (ri.type == RewardManager.RewardType.crystals) {
				s = crystals;
			}
			rp.ItemInit(ri.type, ri.chance, ang, s, ri.quantity);
			
			roulette.roulettePrizes.Add(rp);
			len++;
		}
	}

}
