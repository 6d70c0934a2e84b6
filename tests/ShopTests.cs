/*
 * Drives the shop screens through simulated clicks and touches, then checks balances, bought
 * flags, visible buttons and saved state. As the assertions show, each fact starts from a fresh
 * save folder with 500 coins, after a restart that marks both tutorials as seen. Ad purchases are
 * steered through AdMob.Instance.videoClosedEarly: an early close must grant nothing, and a full
 * view must grant the item. Several tests call Start() partway through to prove that purchases and
 * currency survive a reload from the same folder.
 */
using UnityEngine;
using Xunit;

public class ShopTests : TestGame
{
    /// <summary>
    /// Re-reads Instance on every access, so after Start() reloads the scene these point at the new
    /// singletons rather than at earlier ones.
    /// </summary>
    static RewardedVideoController Rvc => RewardedVideoController.Instance;
    static ShopManager Shop => ShopManager.Instance;
    /// <summary>
    /// Checks activeSelf, not activeInHierarchy, so an object can count as active while a parent is
    /// hidden; Click uses the stricter test.
    /// </summary>
    bool Active(string name) => scene.Find(name).activeSelf;
    string Text(string name) => scene.Find(name).GetComponent<UILabel>().text;

    public ShopTests()
    {
        // The base constructor has already started the game once; this sets both tutorial flags to
        // 0 and starts again, so every test here begins past the tutorials.
        SkipTutorials();
    }

    [Fact]
    public void LuxuryToyIsBoughtWithCoinsOrRefusedAndStaysBoughtAfterARestart()
    {
        Click("BtnLuxury");
        Click("Toy2");
        Engine.RunSeconds(0.5f);
        // Half a second of frames lets the selected toy's widget settle at height 260.
        Assert.Equal(260, scene.Find("Toy2").GetComponent<UIWidget>().height);
        Assert.Equal("new2(Clone)", GameController.Instance.newCurrentToy.name);
        Click("BtnShopBuy");
        Assert.True(Active("ToBuy"));
        Assert.Equal("300", Text("PriceToy"));
        Click("ToBuyYes");
        // 500 starting coins minus the 300 price leaves 200.
        Assert.Equal(200, Rvc.currency);
        Assert.False(Active("BtnShopBuy"));
        Assert.True(Active("BtnShopPlay"));

        Click("Toy3");
        Click("BtnShopBuy");
        // Toy3 needs more than the 200 left, so NoMoney opens instead of the confirmation and the
        // balance is unchanged.
        Assert.True(Active("NoMoney"));
        Assert.False(Active("ToBuy"));
        Assert.Equal(200, Rvc.currency);

        Start();
        // shopToys is zero-based while object names start at 1, so Toy2 is index 1 and Toy3 is
        // index 2.
        Assert.True(Shop.shopToys[1].isBought);
        Assert.False(Shop.shopToys[2].isBought);
        Assert.Equal("200", Text("Currency"));
    }

    [Fact]
    public void AdToyNeedsEachVideoWatchedAndTheDemoMenuBuysItsOwnToy()
    {
        Click("BtnLuxury");
        Click("Toy4");
        // The label counts videos still to watch: 2 at first, unchanged after an early close, 1
        // after a full view, and a second full view buys the toy.
        Assert.Equal("x2", Text("ShopPrice").Trim());
        AdMob.Instance.videoClosedEarly = true;
        Click("BtnShopBuy");
        Assert.Equal("x2", Text("ShopPrice").Trim());
        AdMob.Instance.videoClosedEarly = false;
        Click("BtnShopBuy");
        Assert.Equal("x1", Text("ShopPrice").Trim());
        Click("BtnShopBuy");
        Assert.True(Shop.shopToys[3].isBought);
        Assert.True(Active("BtnShopPlay"));

        // The demo menu buys through BtnDemoBuy and the same ToBuy confirmation; for an owned toy
        // such as Toy4 it shows BtnDemoPlay instead.
        Click("Toy2");
        Click("BtnDemo");
        Assert.True(Active("BtnDemoBuy"));
        Click("BtnDemoBuy");
        Click("ToBuyYes");
        Assert.True(Shop.shopToys[1].isBought);
        Click("BtnCloseDemo");
        Click("Toy4");
        Click("BtnDemo");
        Assert.True(Active("BtnDemoPlay"));
        Assert.False(Active("BtnDemoBuy"));
    }

    [Fact]
    public void ShopColouringPaintsTheChosenToyAndEndsWhenTheShopCloses()
    {
        Click("BtnCreate");
        Click("ModeShop");
        Click("BtnCloseLuxury");
        // Entering shop mode from the create screen, closing it and reopening through BtnLuxury
        // must show BtnShopPlay.
        Click("BtnLuxury");
        Assert.True(Active("BtnShopPlay"));
        Click("BtnCloseLuxury");
        Click("BtnCreate");
        Click("ModeShop");
        Click("Toy1");
        Click("BtnShopColor");
        PsoftBody toy = GameController.Instance.newCurrentToy;
        Assert.Equal("new1(Clone)", toy.name);
        // Colouring gives the cloned toy a material named Paint, and a 20-frame touch at screen
        // centre must add a child under BrushContainer.
        Assert.Equal("Paint", toy.GetComponent<MeshRenderer>().material.name);
        Click("Color2");
        Touch(540, 960, 20);
        Assert.NotEqual(0, scene.Find("BrushContainer").transform.childCount);
        Click("BtnShopColorDone");
        Assert.False(GameController.Instance.texturePainter.isActive);
    }

    [Fact]
    public void ColoursAndStickersAreChosenOrBoughtByCoinsOrByAWatchedVideo()
    {
        Click("BtnCreate");
        Click("ModeYes");
        Click("BtnToPaint");
        Click("Custom2");
        // Custom2 is selected with no dialog; picking a colour afterwards clears its tick and
        // switches the brush back to PAINT.
        Assert.True(scene.Find("BoughtCustom2").GetComponent<BoughtItem>().check.activeSelf);
        Click("Color2");
        Assert.False(scene.Find("BoughtCustom2").GetComponent<BoughtItem>().check.activeSelf);
        Assert.True(scene.Find("Color2").GetComponent<ColorItem>().chosen.activeSelf);
        Assert.Equal(Painter_BrushMode.PAINT, GameController.Instance.texturePainter.GetBrushMode());

        Click("Color3");
        Assert.True(Active("ToBuyColor"));
        Assert.Equal("300", Text("PriceColor"));
        // Buying Color3 for 300 leaves 200, marks it owned with its price hidden, and moves the
        // chosen mark off Color2.
        Click("ToBuyColorYes");
        ColorItem bought = scene.Find("Color3").GetComponent<ColorItem>();
        Assert.Equal(200, Rvc.currency);
        Assert.True(bought.checkbox.activeSelf && bought.chosen.activeSelf);
        Assert.False(bought.price.gameObject.activeSelf);
        Assert.False(scene.Find("Color2").GetComponent<ColorItem>().chosen.activeSelf);

        // Under NoMoney, a touch leaves no stroke and no sticker.
        Transform strokes = scene.Find("BrushContainer").transform;
        int before = strokes.childCount;
        Click("Color4");
        Touch(540, 960, 5);
        Click("NoMoneyOk");
        Click("Custom2");
        Click("Custom3");
        Assert.True(Active("NoMoney"));
        Assert.False(Active("ToBuyCustom"));
        Touch(540, 960, 1);
        Assert.Equal(before, strokes.childCount);
        Assert.False(Active("DecalEditor"));
        Click("NoMoneyOk");
        Assert.False(Shop.shopCustoms[2].isBought);

        // Custom4 is bought by video: an early close leaves it unowned, while a full view buys it,
        // switches the brush to DECAL and costs no coins.
        AdMob.Instance.videoClosedEarly = true;
        Click("Custom4");
        Assert.False(Shop.shopCustoms[3].isBought);
        AdMob.Instance.videoClosedEarly = false;
        Click("Custom4");
        Assert.True(Shop.shopCustoms[3].isBought);
        Assert.Equal(Painter_BrushMode.DECAL, GameController.Instance.texturePainter.GetBrushMode());
        Assert.Equal(200, Rvc.currency);

        // The indices follow the one-based names, so Color3 is shopColors[2] and Custom4 is
        // shopCustoms[3].
        Start();
        Assert.True(Shop.shopColors[2].isBought && Shop.shopCustoms[3].isBought);
    }

    [Fact]
    public void LockItemsArePricedAndBoughtOnlyWithEnoughCoins()
    {
        // LockItem1 maps to item index 2, and each price is read straight from its component.
        Assert.Equal(2, scene.Find("LockItem1").GetComponent<LockItem>().itemIndex);
        Assert.Equal(2500, scene.Find("LockItem1").GetComponent<LockItem>().price);
        Assert.Equal(4750, scene.Find("LockItem2").GetComponent<LockItem>().price);
        Click("BtnLuxury");
        Click("LockItem1");
        Click("ShopLockNo");
        Click("LockItem2");
        Assert.Equal("4750", Text("LockPrice"));
        // With 500 coins the 4750 lock is refused with the Deny sound and no charge; after adding
        // 5000, giving 5500, the purchase succeeds and leaves 750.
        Click("ShopLockYes");
        Assert.Equal("Deny", Engine.played[^1]);
        Assert.Equal(500, Rvc.currency);

        Rvc.AddCurrency(5000);
        Click("ShopLockYes");
        Assert.Equal("Success", Engine.played[^1]);
        Assert.Equal(750, Rvc.currency);
        Assert.False(Active("ShopLockDialog"));
        Assert.Equal(1, PlayerPrefs.GetInt("lockitem_3"));
    }

    [Fact]
    public void RewardDialogGivesTheFreeRewardOrTheVideoRewardOnlyAfterAWatchedVideo()
    {
        Click("FreeGift");
        // The free gift adds freeRewardAmount to the starting 500 and restarts a 60-minute timer.
        Assert.Equal("+" + Rvc.freeRewardAmount, Text("RewardAmount"));
        Click("RewardYes");
        Assert.Equal(500 + Rvc.freeRewardAmount, Rvc.currency);
        Assert.False(Active("RewardDialog"));
        Assert.Equal("60m:00s", Text("FreeGiftTimer"));
        int balance = Rvc.currency;

        AdMob.Instance.videoClosedEarly = true;
        Click("VideoGift");
        Click("RewardYes");
        Assert.Equal(balance, Rvc.currency);
        Click("RewardClose");
        AdMob.Instance.videoClosedEarly = false;
        Click("VideoGift");
        Click("RewardYes");
        Assert.Equal(balance + Rvc.videoRewardAmount, Rvc.currency);
        Assert.True(Active("VideoGiftTimer"));
    }

    [Fact]
    public void AddCurrencyScalesByTheItemMultiplierAndTruncates()
    {
        // Item 1 turns 2000 into 2500 and 3 into 3 with the fraction dropped; without an item,
        // -100 passes unchanged, so the balance is 500 + 2500 + 3 - 100 = 2903.
        Assert.Equal(2500, Rvc.AddCurrency(2000, 1));
        Assert.Equal(3, Rvc.AddCurrency(3, 1));
        Assert.Equal(-100, Rvc.AddCurrency(-100));
        Assert.Equal(2903, Rvc.currency);
        // With dontUseMultipliers set, the same call adds a flat 2000, and the resulting 4903 is
        // already stored under shopcurrency.
        Rvc.dontUseMultipliers = true;
        Assert.Equal(2000, Rvc.AddCurrency(2000, 1));
        Assert.Equal(4903, PlayerPrefs.GetInt("shopcurrency"));
        // 3725 seconds is 1 h 2 min 5 s; the format keeps hours and zero-padded minutes and drops
        // the seconds.
        Assert.Equal("1h:02m", RewardedVideoController.SecondsToTime(3725));
    }
}
