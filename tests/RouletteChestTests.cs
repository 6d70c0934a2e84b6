/*
 * Checks the roulette wheel and the two chests on the main menu: prizes, coin payouts, ad-gated
 * rewards and cooldown labels. Time comes from ShopManager.globalTime. Cooldowns are forced by
 * writing RouletteCD, FreeChestCD or AdsChestCD to PlayerPrefs and restarting through Restart.
 * Engine log lines are collected in log so tests can confirm analytics events and GivePrize calls,
 * and AdMob.videoClosedEarly simulates a video that was left before its end. Landed recovers the
 * prize the wheel stopped on from the tween's target angle.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RouletteChestTests : TestGame
{
    readonly List<string> log = new List<string>();

    /// <summary>
    /// Called again after each restart so messages from the new run are captured too.
    /// </summary>
    void Listen() { Engine.log = log.Add; }
    static int Coins { get { return RewardedVideoController.Instance.currency; } }
    static float Now { get { return ShopManager.Instance.globalTime; } }
    T Get<T>(string name) where T : Component { return scene.Find(name).GetComponent<T>(); }
    bool Shown(string name) { return scene.Find(name).activeSelf; }
    /// <summary>
    /// The tween's end angle is four full turns plus the prize angle, so a prize at 247.5 degrees
    /// matches when tr.to.z is 1687.5. If no prize matches within 0.01, Find returns the default
    /// value.
    /// </summary>
    static RoulettePrize Landed(Roulette r) { return r.roulettePrizes.Find(p => System.Math.Abs(360 * 4 + p.angle - r.tr.to.z) < 0.01f); }

    /// <summary>Writes a saved value, then starts the game again on it.</summary>
    void Restart(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        Start();
        Listen();
    }

    [Fact]
    public void FreeSpinTurnsTheWheelPaysOnceThenTheAdSpinSpinsOnce()
    {
        Listen();
        Click("BtnRoulette");
        Engine.Frame();
        Roulette roulette = Get<Roulette>("Roulette");
        Assert.Equal(8, roulette.roulettePrizes.Count);
        Assert.True(Shown("SpinButton"));
        int before = Coins;
        Click("SpinButton");
        Assert.True(roulette.tr.enabled);
        // While the wheel spins, the spin, ad and close buttons are all disabled.
        Assert.False(roulette.theButton.isEnabled || roulette.adsButton.isEnabled || roulette.btnClose.isEnabled);
        Engine.RunSeconds(4.2f);
        RoulettePrize prize = Landed(roulette);
        // Only money prizes change the balance; other reward types add nothing here.
        int paid = prize.type == RewardManager.RewardType.money ? prize.num : 0;
        Assert.Equal(before + paid, Coins);
        Assert.True(Shown("PrizePopup"));
        Assert.Equal(prize.num.ToString(), Get<UILabel>("PrizeText").text);
        Assert.Same(prize.sprite, Get<UI2DSprite>("PrizePic").sprite2D);
        Assert.Contains(log, l => l.Contains("GivePrize"));
        Assert.True(roulette.btnClose.isEnabled);
        Assert.False(Shown("SpinButton"));
        Assert.True(Shown("SpinAdsButton") && roulette.adsButton.isEnabled);
        // The free spin's one-hour cooldown reads 1:00:00, or 0:59:4x or 0:59:5x once a few
        // seconds have passed.
        Assert.Matches("^(1:00:00|0:59:[45])", Get<UILabel>("FreeRotateIn").text);

        before = Coins;
        Click("SpinAdsButton");
        Assert.Contains("FirebaseAnalytics: RouletteVideoAds", log);
        Assert.True(roulette.tr.enabled);
        // The ad spin is given eight seconds, against 4.2 for the free one, before the landed
        // prize is read.
        Engine.RunSeconds(8f);
        prize = Landed(roulette);
        Assert.Equal(before + (prize.type == RewardManager.RewardType.money ? prize.num : 0), Coins);
        Assert.False(Shown("SpinAdsButton"));
        // Each of the two spins calls GivePrize exactly once.
        Assert.Equal(2, log.FindAll(l => l.Contains("GivePrize()")).Count);
    }

    [Fact]
    public void GrantedSpinsAddToTheFreeOneAndTheWeightedPickSumsChancesInOrder()
    {
        Click("BtnRoulette");
        Engine.Frame();
        Roulette roulette = Get<Roulette>("Roulette");
        // Two granted spins on top of the free one give a count of 3.
        roulette.AddCoin(2);
        Engine.Frame();
        Assert.Equal(3, roulette.coins);
        // Prize angles are 45 degrees apart starting at 22.5, so index 2 sits at 112.5 and index 5
        // at 247.5.
        Assert.Equal(22.5f, roulette.roulettePrizes[0].angle);
        Assert.Equal(112.5f, roulette.roulettePrizes[2].angle);
        // Zeroing every chance but one forces the weighted pick. Later, with every chance at zero,
        // the pick lands on prize 0, the first in order.
        foreach (RoulettePrize p in roulette.roulettePrizes) p.chance = 0;
        roulette.roulettePrizes[5].chance = 100;
        roulette.ApplyRotation();
        Assert.Equal(360 * 4 + 247.5f, roulette.tr.to.z);
        roulette.roulettePrizes[5].chance = 0;
        Engine.RunSeconds(4.2f);
        roulette.ApplyRotation();
        // The next spin starts from the previous stop angle without the four extra turns: 1687.5
        // becomes 247.5.
        Assert.Equal(247.5f, roulette.tr.from.z);
        Assert.Equal(360 * 4 + 22.5f, roulette.tr.to.z);
    }

    [Fact]
    public void FreeSpinCooldownAcrossRestartsAndAnEarlyClosedAdUsesTheAdSpin()
    {
        // A stamp 100 seconds in the past leaves about 58 minutes of cooldown, so only the ad spin
        // is offered.
        Restart("RouletteCD", Now - 100);
        Click("BtnRoulette");
        Engine.RunSeconds(1.1f);
        Roulette roulette = Get<Roulette>("Roulette");
        Assert.False(Shown("SpinButton"));
        Assert.True(Shown("SpinAdsButton"));
        Assert.StartsWith("0:58:", Get<UILabel>("FreeRotateIn").text);
        int before = Coins;
        // An ad closed early uses up the ad spin without turning the wheel or paying anything.
        AdMob.Instance.videoClosedEarly = true;
        Click("SpinAdsButton");
        Engine.RunSeconds(1f);
        Assert.False(roulette.tr.enabled);
        Assert.False(Shown("SpinAdsButton"));
        Assert.Equal(before, Coins);

        // The used ad spin stays used after a restart; the free spin comes back after an hour.
        Start();
        Click("BtnRoulette");
        Engine.Frame();
        Assert.False(Shown("SpinAdsButton") || Shown("SpinButton"));
        // 3601 seconds ago is just past the hour, so the free spin returns and the countdown
        // hides. A stamp 5000 seconds in the future also gives the free spin.
        Restart("RouletteCD", Now - 3601);
        Click("BtnRoulette");
        Engine.Frame();
        Assert.True(Shown("SpinButton") && Get<UIButton>("SpinButton").isEnabled);
        Assert.False(Shown("FreeRotateIn"));
        Restart("RouletteCD", Now + 5000);
        Click("BtnRoulette");
        Engine.Frame();
        Assert.True(Shown("SpinButton"));
    }

    [Fact]
    public void FreeChestPaysThenCountsDownHalfAnHourAcrossRestarts()
    {
        Listen();
        // An available chest shows CLAIM instead of a countdown.
        Assert.Equal("CLAIM", Get<UILabel>("FreeChestTimer").text);
        int before = Coins;
        Click("FreeChestButton");
        Assert.Equal(before + 100, Coins);
        Assert.True(Shown("PrizePopup"));
        Assert.Equal("100", Get<UILabel>("PrizeText").text);
        Assert.Contains("FirebaseAnalytics: FreeChestClick", log);
        Assert.Contains(log, l => l.Contains("GivePrize()"));
        Engine.RunSeconds(1.1f);
        Assert.False(Get<UIButton>("FreeChestButton").isEnabled);
        Assert.False(Shown("FreeChestLight"));
        // The half-hour cooldown (1800 seconds) reads 0:30:00, or 0:29:4x or 0:29:5x after a few
        // seconds, and the fader starts almost full.
        Assert.Matches("^(0:30:00|0:29:[45])", Get<UILabel>("FreeChestTimer").text);
        Assert.InRange(Get<UI2DSprite>("FreeChestFader").fillAmount, 0.99f, 1f);

        Start();
        Assert.False(Get<UIButton>("FreeChestButton").isEnabled);
        // 1801 seconds ago is just past the half hour, so the chest can be claimed again.
        Restart("FreeChestCD", Now - 1801);
        Assert.True(Get<UIButton>("FreeChestButton").isEnabled);
        Assert.True(Shown("FreeChestLight"));
        Click("BtnRu");
        Engine.RunSeconds(1.1f);
        // After switching to Russian, both chest captions are translated once a second has passed.
        Assert.Equal("ЗАБРАТЬ", Get<UILabel>("FreeChestTimer").text);
        Assert.Equal("БЕСПЛАТНО", Get<UILabel>("AdsChestTimer").text);
        Restart("FreeChestCD", Now + 5000);
        Assert.True(Get<UIButton>("FreeChestButton").isEnabled);
    }

    [Fact]
    public void VideoChestPaysOnlyAfterAWatchedVideoAndThenCoolsDown()
    {
        Listen();
        int before = Coins;
        // With the video left early, the click is logged but nothing is paid and the chest stays
        // available.
        AdMob.Instance.videoClosedEarly = true;
        Click("AdsChestButton");
        Engine.RunSeconds(1.1f);
        Assert.Contains("FirebaseAnalytics: VideoChestYesClick", log);
        Assert.Equal(before, Coins);
        Assert.True(Get<UIButton>("AdsChestButton").isEnabled);
        Assert.Equal("FREE", Get<UILabel>("AdsChestTimer").text);

        AdMob.Instance.videoClosedEarly = false;
        Click("AdsChestButton");
        Assert.Equal(before + 300, Coins);
        Assert.Equal("300", Get<UILabel>("PrizeText").text);
        Engine.RunSeconds(1.1f);
        Assert.False(Get<UIButton>("AdsChestButton").isEnabled);
        // The video chest pays 300 and then cools down for 15 minutes (900 seconds), which is why
        // a stamp 901 seconds in the past reopens it.
        Assert.Matches("^(0:15:00|0:14:[45])", Get<UILabel>("AdsChestTimer").text);
        // A later video elsewhere pays the chest nothing more.
        RewardedVideoController.Instance.ShowVideoBanner();
        Assert.Equal(before + 300, Coins);
        Restart("AdsChestCD", Now - 901);
        Assert.True(Get<UIButton>("AdsChestButton").isEnabled);
    }
}
