/*
 * Exercises the collection and free-play flows end to end through UI clicks and simulated touches,
 * reading coins from RewardedVideoController and state from GameController, UIManager and
 * ShopManager. The constructor skips tutorials so each test starts at the main menu. MakeCreation
 * builds and saves a creation and hands back its vertex array, so later steps can check that
 * choosing an entry reloads that exact shape. Tests assert on coin totals, the Sells counter in
 * PlayerPrefs and which widgets are active, and some restart the game with Start to check what
 * survives.
 */
using UnityEngine;
using Xunit;

public class CollectionTests : TestGame
{
    /// <summary>
    /// Read on every access, so it reflects any reward paid since the last read.
    /// </summary>
    static int Coins => RewardedVideoController.Instance.currency;

    public CollectionTests()
    {
        SkipTutorials();
    }

    /// <summary>Creates a sphere squished at a screen point, paints it and keeps it; returns its shape.</summary>
    Vector3[] MakeCreation(float x, float y)
    {
        Click("BtnCreate");
        Click("ModeYes");
        Touch(x, y, 20);
        Click("BtnToPaint");
        Touch(540, 960, 3);
        // The shape is captured before BtnDone, while this toy is still the current one, so it is
        // the shape that gets saved.
        Vector3[] shape = GameController.Instance.newCurrentToy.mesh.vertices;
        Click("BtnDone");
        Engine.RunSeconds(1f);
        return shape;
    }

    [Fact]
    public void ALongFreePlayPressPaysItsMultiplierInCoinsAndAShortTapNothing()
    {
        Click("BtnPlay");
        Engine.Press(new Vector2(540, 960));
        // A single press held for 150 frames; by then the multiplier label is expected to read x3,
        // and releasing spawns that many coin objects.
        Engine.RunFrames(150);
        Assert.True(scene.Find("X50").activeSelf);
        Assert.Equal("x3", scene.Find("X50").GetComponent<UILabel>().text);
        Engine.Release();
        Engine.Frame();
        Transform coins = scene.Find("CoinParent").transform;
        Assert.Equal(3, coins.childCount);
        // Coins are not credited at release. The balance stays at 500 until the three coin objects
        // are gone 3.5 seconds later, when it reaches 503.
        Assert.Equal(500, Coins);
        Engine.RunSeconds(3.5f);
        Assert.Equal(503, Coins);
        Assert.Equal(0, coins.childCount);

        // A three-frame touch is the short tap, and it spawns no coins.
        Touch(540, 960, 3);
        Assert.Equal(0, coins.childCount);
        Click("BtnDone");
        Assert.True(scene.Find("MenuLogin").activeSelf);
    }

    [Fact]
    public void ChoosingACreationLoadsItsOwnShapeAndSellingItPaysAndRemovesIt()
    {
        Vector3[] first = MakeCreation(540, 960);
        Vector3[] second = MakeCreation(480, 900);
        // Restarting after both creations makes the collection load the shapes from the save.
        // Opening it twice, with a close in between, still shows the first creation loaded.
        Start();
        Click("BtnCollection");
        Click("BtnCloseCollection");
        Click("BtnCollection");
        Assert.Equal(first, GameController.Instance.newCurrentToy.mesh.vertices);
        Click("Created2");
        Engine.RunSeconds(0.5f);
        Assert.Equal(second, GameController.Instance.newCurrentToy.mesh.vertices);
        // Index 1 is the second creation. The selected entry grows to height 260 while the other
        // stays at 200.
        Assert.Equal(1, UIManager.Instance.creationIndex);
        Assert.Equal(260, scene.Find("Created2").GetComponent<UIWidget>().height);
        Assert.Equal(200, scene.Find("Created1").GetComponent<UIWidget>().height);

        Click("BtnCollSell");
        Engine.RunSeconds(4.5f);
        // With no earlier sales the payout falls between 36 and 41. The amount varies, so the
        // doubling below is checked against whatever was actually paid.
        Assert.InRange(Coins, 500 + 36, 500 + 41);
        Assert.True(scene.Find("AuctionSold").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Sells", 0));
        int paid = Coins - 500;
        Click("RewardX2");
        // RewardX2 pays the same amount again. For example, a sale of 38 takes the balance from
        // 538 to 576, and the price label shows 76.
        Assert.Equal(500 + 2 * paid, Coins);
        Assert.Equal((2 * paid).ToString(), scene.Find("AuctionPrice").GetComponent<UILabel>().text);
        Assert.False(scene.Find("RewardX2").activeSelf);
        Click("AuctionClose");
        // Closing the auction drops the sold entry, so selection falls back to index 0 and the
        // first creation's shape is loaded.
        Assert.Equal(0, UIManager.Instance.creationIndex);
        Assert.Equal(first, GameController.Instance.newCurrentToy.mesh.vertices);

        Click("BtnCollPlay");
        Assert.True(GameController.Instance.texturePainter.isActive);
        Assert.NotNull(GameController.Instance.texturePainter.baseMaterial.mainTexture);
        Assert.True(GameController.Instance.isPainting);

        Start();
        Assert.Single(ShopManager.Instance.shopCreated);
        // Only one creation survives the restart, and its stored creationIndex reads 1.
        Assert.Equal(1, ShopManager.Instance.shopCreated[0].createdItem.creationIndex);
    }

    [Fact]
    public void TheMultiplierGrowsInStepsUpToFifty()
    {
        PsoftExampleScript solver = GameController.Instance.newSolver;
        // Each tap count pairs with its expected multiplier. 59 taps still give 1 and 60 give 2,
        // and from 1580 taps on the value stays capped at 50.
        int[] taps = { 0, 59, 60, 600, 1200, 1580, 5000 };
        int[] expected = { 1, 1, 2, 11, 31, 50, 50 };
        for (int i = 0; i < taps.Length; i++)
        {
            solver.xTaps = taps[i];
            solver.ShowX50();
            Assert.Equal(expected[i], solver.x50);
        }
        // ShowX50 also leaves the multiplier text fully opaque.
        Assert.Equal(1f, solver.x50text.color.a);
    }

    [Fact]
    public void EachSaleRaisesTheAuctionRange()
    {
        MakeCreation(540, 960);
        // Set after MakeCreation, so this sale counts as the eleventh. The expected payout range
        // moves from 36–41 up to 126–161.
        PlayerPrefs.SetInt("Sells", 10);
        Click("BtnCollection");
        Click("BtnCollSell");
        Engine.RunSeconds(4.5f);
        Assert.InRange(Coins, 500 + 36 + 90, 500 + 42 + 120 - 1);
        Assert.Equal(11, PlayerPrefs.GetInt("Sells", 0));
    }
}
