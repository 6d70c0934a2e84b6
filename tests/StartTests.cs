/*
 * Checks that a first launch creates a new toy and Sphere0.dat, unmuted at the pre-tutorial
 * starter, and that a relaunch neither recreates that file nor loses coins.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : TestGame
{
    [Fact]
    public void FirstLaunchSeedsSlotZeroOnceAndASecondLaunchContinuesIt()
    {
        string sphere = Path.Combine(saveFolder, "Sphere0.dat");
        Assert.StartsWith("new", GameController.Instance.newCurrentToy.name);
        Assert.True(File.Exists(sphere));
        Assert.False(SoundPlayer.Instance.isMuted);
        Assert.True(scene.Find("PreTutorialStarter").activeSelf);
        ShopManager.Instance.AddMoney(123);
        File.Delete(sphere);

        Start();

        Assert.False(File.Exists(sphere));
        Assert.StartsWith("new", GameController.Instance.newCurrentToy.name);
        // 500 starting coins plus the 123 added gives 623.
        Assert.Equal(623, RewardedVideoController.Instance.currency);
        Assert.Equal("623", scene.Find("Currency").GetComponent<UILabel>().text);
    }
}
