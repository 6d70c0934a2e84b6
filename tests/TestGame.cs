using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game as the host builds it, in its own temp save folder.
/// </summary>
public abstract class TestGame : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "slime-tests-" + Guid.NewGuid().ToString("N"));
    protected Scene scene;

    protected TestGame()
    {
        Start();
    }

    /// <summary>Starts the game (again) on the same save folder and lets the first second pass.</summary>
    protected void Start()
    {
        scene = Scene.Load(saveFolder);
        Engine.log = s => { };
        Engine.RunSeconds(1f);
    }

    /// <summary>Restarts as a player who has already seen both tutorials.</summary>
    protected void SkipTutorials()
    {
        PlayerPrefs.SetInt("IsPreTutorial", 0);
        PlayerPrefs.SetInt("IsTutorial", 0);
        Start();
    }

    protected static void Touch(float x, float y, int frames)
    {
        Engine.Press(new Vector2(x, y));
        Engine.RunFrames(frames);
        Engine.Release();
        Engine.Frame();
    }

    /// <summary>Clicks an object that the player can see, as the host does.</summary>
    protected void Click(string name)
    {
        Assert.True(scene.Find(name).activeInHierarchy, name + " is not shown");
        scene.Find(name).SendMessage("OnClick");
        Engine.Frame();
    }

    public void Dispose()
    {
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
    }
}
