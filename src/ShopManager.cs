using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shops' items and what is bought of them, the collection of saved creations, and the real
/// clock that cooldowns are measured against. Coins are RewardedVideoController's balance.
/// PlayerPrefs: "Toy"/"ToyAds"/"Color"/"Custom"+index, "Creations" and, per creation slot,
/// "Type", "Time" and "Sold"+slot.
/// </summary>
public class ShopManager : MonoBehaviour
{
    [Serializable]
    public class ShopToys
    {
        public NewToyItem newToyItem;
        public bool isBought;
        public int price;
        public bool isForAds;
        public int adsLeft;
    }

    [Serializable]
    public class ShopColor
    {
        public BoughtItem colorBought;
        public ColorItem colorItem;
        public Sprite sprite;
        public Color color;
        public int price;
        public bool isBought;
        public bool isForAds;
    }

    [Serializable]
    public class ShopCustoms
    {
        public BoughtItem customBought;
        public CustomItem customItem;
        public Sprite sprite;
        public int price;
        public bool isBought;
        public bool isForAds;
    }

    [Serializable]
    public class ShopCreated
    {
        public CreatedItem createdItem;
    }

    public static ShopManager Instance;

    // Seconds since 2025-01-01 UTC, not 1970, so that the float stays within a few seconds.
    private static readonly DateTime clockStart = new DateTime(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public float globalTime;

    public bool isRateUsReady;
    public GameObject rateUsWindow;

    public List<ShopToys> shopToys;
    public List<ShopColor> shopColors;
    public List<ShopCustoms> shopCustoms;
    public List<ShopCreated> shopCreated;

    //collection tile and the parent it goes under
    public GameObject createdPrefab;
    public Transform createdParent;

    private Action afterVideo;

    private void Awake()
    {
        Instance = this;
        // The clock is right before anything reads it in its first Update.
        Update();

        for (int i = 0; i < shopToys.Count; i++)
        {
            shopToys[i].isBought |= PlayerPrefs.GetInt("Toy" + i, 0) == 1;
            shopToys[i].adsLeft = PlayerPrefs.GetInt("ToyAds" + i, shopToys[i].adsLeft);
        }
        for (int i = 0; i < shopColors.Count; i++)
        {
            shopColors[i].isBought |= PlayerPrefs.GetInt("Color" + i, 0) == 1;
        }
        for (int i = 0; i < shopCustoms.Count; i++)
        {
            shopCustoms[i].isBought |= PlayerPrefs.GetInt("Custom" + i, 0) == 1;
        }

        // Slot 0 is the working sphere, so creations are kept from slot 1 on.
        int creations = PlayerPrefs.GetInt("Creations", 0);
        for (int slot = 1; slot <= creations; slot++)
        {
            if (PlayerPrefs.GetInt("Sold" + slot, 0) == 0)
                AddCreatedTile(slot);
        }
    }

    private void Update()
    {
        globalTime = (float)(DateTime.UtcNow - clockStart).TotalSeconds;
    }

    public void AddMoney(int amount)
    {
        RewardedVideoController.Instance.AddCurrency(amount);
    }

    public bool CheckMoney(int price)
    {
        return RewardedVideoController.Instance.CanBuy(price);
    }

    /// <summary>
    /// The reward runs once the rewarded video has been watched; a video not shown drops it.
    /// </summary>
    public void WatchVideo(Action reward)
    {
        afterVideo = reward;
        AdMob.OnRewardedVideoShown += AfterAds;
        AdMob.OnRewardedVideoNotShown += AbortedAds;
        RewardedVideoController.Instance.ShowVideoBanner();
    }

    private void AbortedAds()
    {
        AdMob.OnRewardedVideoShown -= AfterAds;
        AdMob.OnRewardedVideoNotShown -= AbortedAds;
    }

    private void AfterAds()
    {
        AbortedAds();
        afterVideo();
    }

    //the luxury shop's Buy button
    public void TryToBuyToy()
    {
        int index = UIManager.Instance.shopToyIndex;
        ShopToys toy = shopToys[index];

        if (toy.isBought)
            return;

        if (toy.isForAds)
            WatchVideo(() => ToyVideoWatched(index));
        else
            UIManager.Instance.OpenConfirmation(CheckMoney(toy.price));
    }

    //Yes of the toBuy popup
    public void BuyToy()
    {
        int index = UIManager.Instance.shopToyIndex;
        UIManager.Instance.toBuy.SetActive(false);
        AddMoney(-shopToys[index].price);
        GiveToy(index);
    }

    private void ToyVideoWatched(int index)
    {
        shopToys[index].adsLeft--;
        PlayerPrefs.SetInt("ToyAds" + index, shopToys[index].adsLeft);
        if (shopToys[index].adsLeft <= 0)
            GiveToy(index);
        else
            UIManager.Instance.ShowShopButtons(index);
    }

    private void GiveToy(int index)
    {
        shopToys[index].isBought = true;
        PlayerPrefs.SetInt("Toy" + index, 1);
        UIManager.Instance.ShowShopButtons(index);
    }

    public void TryToBuyColor()
    {
        int index = UIManager.Instance.shopColorIndex;
        ShopColor item = shopColors[index];

        if (item.isBought)
            item.colorItem.SetBrush();
        else if (item.isForAds)
            WatchVideo(() => GiveColor(index));
        else
            UIManager.Instance.OpenColorConfirmation(CheckMoney(item.price));
    }

    //Yes of the toBuyColor popup
    public void BuyColor()
    {
        int index = UIManager.Instance.shopColorIndex;
        UIManager.Instance.toBuyColor.SetActive(false);
        UIManager.Instance.SetIsPopup(false);
        AddMoney(-shopColors[index].price);
        GiveColor(index);
    }

    private void GiveColor(int index)
    {
        ShopColor item = shopColors[index];
        item.isBought = true;
        PlayerPrefs.SetInt("Color" + index, 1);
        if (item.colorBought)
            item.colorBought.gameObject.SetActive(true);
        item.colorItem.AfterBuy();
    }

    public void TryToBuyCustom()
    {
        int index = UIManager.Instance.shopCustomIndex;
        ShopCustoms item = shopCustoms[index];

        if (item.isBought)
            item.customItem.SetBrush();
        else if (item.isForAds)
            WatchVideo(() => GiveCustom(index));
        else
            UIManager.Instance.OpenCustomConfirmation(CheckMoney(item.price));
    }

    //Yes of the toBuyCustom popup
    public void BuyCustom()
    {
        int index = UIManager.Instance.shopCustomIndex;
        UIManager.Instance.toBuyCustom.SetActive(false);
        UIManager.Instance.SetIsPopup(false);
        AddMoney(-shopCustoms[index].price);
        GiveCustom(index);
    }

    private void GiveCustom(int index)
    {
        ShopCustoms item = shopCustoms[index];
        item.isBought = true;
        PlayerPrefs.SetInt("Custom" + index, 1);
        if (item.customBought)
            item.customBought.gameObject.SetActive(true);
        item.customItem.AfterBuy();
    }

    /// <summary>
    /// Keeps the painted toy in a new slot: its type, squish time, sphere shape, texture and shot,
    /// and adds its tile to the collection.
    /// </summary>
    public void SaveCreation()
    {
        GameController gameController = GameController.Instance;
        int slot = PlayerPrefs.GetInt("Creations", 0) + 1;

        PlayerPrefs.SetInt("Creations", slot);
        PlayerPrefs.SetInt("Type" + slot, gameController.toyType);
        PlayerPrefs.SetFloat("Time" + slot, gameController.newSolver.timer);
        if (gameController.toyType == 0)
            gameController.saver.SaveMySphere(slot);
        gameController.texturePainter.SaveMyTex(slot);

        AddCreatedTile(slot);
    }

    private void AddCreatedTile(int slot)
    {
        GameObject tile = Instantiate(createdPrefab, createdParent);
        tile.name = "Created" + slot;
        CreatedItem item = tile.GetComponent<CreatedItem>();
        item.creationIndex = slot;
        item.arrayIndex = shopCreated.Count;
        shopCreated.Add(new ShopCreated { createdItem = item });
    }

    /// <summary>
    /// Sells the creation chosen in the collection: it is marked sold and its tile hidden.
    /// </summary>
    public void SellCreation()
    {
        CreatedItem item = shopCreated[UIManager.Instance.creationIndex].createdItem;
        item.isSold = true;
        PlayerPrefs.SetInt("Sold" + item.creationIndex, 1);
        item.gameObject.SetActive(false);
    }
}
