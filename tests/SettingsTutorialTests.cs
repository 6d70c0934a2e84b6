/*
 * Covers the sound toggles, language switching, the two tutorials and background selection, all
 * driven by clicks on named scene objects. Restart reloads the scene from the same save folder to
 * check what the game keeps, such as mute state, music and effect flags, and tutorial progress.
 * Log lines and Engine.played, which collects the sounds played, are the evidence for effects that
 * leave no visible state.
 */
using System.Collections.Generic;
using GameToolkit.Localization;
using Pet;
using UnityEngine;
using Xunit;

public class SettingsTutorialTests : TestGame
{
    readonly List<string> log = new List<string>();

    /// <summary>Restarts on the same save folder, keeping what the game logs from its first frame.</summary>
    void Restart()
    {
        scene = Scene.Load(saveFolder);
        Engine.log = log.Add;
        Engine.RunSeconds(1f);
    }

    /// <summary>
    /// activeInHierarchy, unlike activeSelf, is false when any parent is inactive.
    /// </summary>
    bool Active(string name) => scene.Find(name).activeInHierarchy;

    [Fact]
    public void SoundOffMutesIsSavedAndRestoredSilentlyAndTogglesSwitchTheirButtons()
    {
        Click("BtnSoundOn");
        // Muting takes effect at once: claiming the free chest afterwards plays no sound.
        Assert.True(SoundPlayer.Instance.isMuted);
        Click("FreeChestButton");
        Assert.Empty(Engine.played);

        Restart();
        Assert.True(SoundPlayer.Instance.isMuted);
        Assert.True(Active("BtnSoundOff"));
        // Restoring the saved mute state on load logs no Setting call, while unmuting by hand logs
        // CommunicateWithRemote.Setting.
        Assert.DoesNotContain(log, l => l.Contains("Setting"));
        Click("BtnSoundOff");
        Assert.False(SoundPlayer.Instance.isMuted);
        Assert.Contains(log, l => l.Contains("CommunicateWithRemote.Setting"));
        // Once sound is back on, showing the prize popup directly is enough to play its Popup
        // sound.
        scene.Find("PrizePopup").SetActive(true);
        Assert.Equal(new[] { "Popup" }, Engine.played);

        // Music and effects start on. Their Off buttons appear only after each On button is
        // clicked, and both flags are then saved as 0.
        Assert.False(Active("BtnMusicOff") || Active("BtnEffectOff"));
        Click("BtnMusicOn");
        Click("BtnEffectOn");
        Assert.Equal("MusicOff", scene.Find("MusicIcon").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.Equal("EffectOff", scene.Find("EffectIcon").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.True(Active("BtnMusicOff") && Active("BtnEffectOff"));
        Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1) + PlayerPrefs.GetInt("EffectOn", 1));
    }

    [Fact]
    public void ChosenLanguageReachesTheManagerTheExamplesAndTheChestLabels()
    {
        // The log is hooked before the click so the localized example messages are captured.
        Engine.log = log.Add;
        Click("BtnRu");
        Assert.Equal(SystemLanguage.Russian, Localization.Instance.CurrentLanguage);
        Assert.Equal(SystemLanguage.Russian, LocalizationManager.Instance.currentLocalization.language);
        Assert.Equal("Добро пожаловать в мастерскую слаймов!", LocalizationManager.Instance.GetLocalizedString("ExampleNoParams"));
        Assert.Contains(log, l => l.StartsWith("Сила сжатия: "));
        Assert.Contains("Добро пожаловать в мастерскую слаймов!", log);
        Assert.True(Active("RuFader") && !Active("EnFader"));
        Engine.RunSeconds(1f);
        Assert.Equal("БЕСПЛАТНО", scene.Find("AdsChestTimer").GetComponent<UILabel>().text);

        // Clearing the log makes the English messages the first two entries, in order: the
        // squish-power line, then the welcome line.
        log.Clear();
        Click("BtnEn");
        Assert.Equal(SystemLanguage.English, LocalizationManager.Instance.currentLocalization.language);
        Assert.StartsWith("Squish power: ", log[0]);
        Assert.Equal("Welcome to the slime workshop!", log[1]);
        Assert.True(Active("EnFader") && !Active("RuFader"));
        Engine.RunSeconds(1f);
        Assert.Equal("FREE", scene.Find("AdsChestTimer").GetComponent<UILabel>().text);
    }

    [Fact]
    public void MainTutorialAdvancesThroughCreationPaintingAndCollectionWithoutAds()
    {
        Engine.log = log.Add;
        Click("BtnStartTutorial");
        // Three taps finish the pre-tutorial and open screen 0 of the main tutorial.
        for (int i = 0; i < 3; i++) Click("PreTutorialTap" + i);
        Tutorial tutorial = Tutorial.Instance;
        Assert.True(tutorial.isTutorial && Active("TutorialScreen0"));
        Click("TutorialTap0");
        Click("TutorialTap1");
        Click("BtnCreate");
        // During the tutorial, BtnCreate goes straight to Phase1 without asking for mode
        // confirmation.
        Assert.True(Active("Phase1") && !Active("ModeConfirmation"));
        // A long 60-frame squish advances the tutorial from screen 1 to 2, and after the next tap
        // from 2 to 3.
        Touch(540, 960, 60);
        Assert.Equal(2, tutorial.currentScreen);
        Click("TutorialTap2");
        Touch(540, 960, 60);
        Assert.Equal(3, tutorial.currentScreen);

        Click("TutorialTap3");
        Click("TutorialTap4");
        Click("BtnToPaint");
        // After entering paint mode a block covers the screen, and screen 5 replaces it between 5
        // and 5.3 seconds later.
        Engine.RunSeconds(5f);
        Assert.True(Active("TutorialBlock") && !Active("TutorialScreen5"));
        Engine.RunSeconds(0.3f);
        Assert.True(!Active("TutorialBlock") && Active("TutorialScreen5"));
        Click("TutorialTap5");
        Touch(540, 960, 30);
        Assert.Equal(6, tutorial.currentScreen);
        Click("TutorialTap6");
        Click("Custom1");
        Touch(560, 980, 1);
        // Two sticker touches take the tutorial to screen 7.
        Touch(560, 980, 1);
        Assert.Equal(7, tutorial.currentScreen);

        Click("TutorialTap7");
        Click("TutorialTap8");
        Click("BtnApply");
        Click("BtnDone");
        Engine.RunSeconds(2.3f);
        Assert.True(Active("TutorialScreen9"));
        Click("TutorialTap9");
        Click("TutorialTap10");
        Click("BtnPlay");
        Click("BtnDone");
        Assert.True(Active("TutorialScreen11") && Active("MenuCollection"));
        Click("TutorialTap11");
        Assert.False(tutorial.isTutorial);
        // No interstitial ad is logged at any point during the tutorial.
        Assert.DoesNotContain(log, l => l.Contains("interstitial"));
    }

    [Fact]
    public void PreTutorialSquishingLeavesTheMainTutorialItsAdvancesAndItsEndIsKept()
    {
        Click("BtnStartTutorial");
        Click("PreTutorialTap0");
        Click("BtnCreate");
        Touch(540, 960, 60);
        Click("BtnDone");
        Click("PreTutorialTap1");
        Click("PreTutorialTap2");
        Assert.False(PreTutorial.Instance.isTutorial);
        Tutorial tutorial = Tutorial.Instance;
        Click("TutorialTap0");
        Click("TutorialTap1");
        Click("BtnCloseLuxury");
        Click("BtnCreate");
        Touch(540, 960, 60);
        Assert.Equal(2, tutorial.currentScreen);

        Restart();
        tutorial = Tutorial.Instance;
        Assert.True(tutorial.isTutorial && Active("TutorialScreen0"));
        // Twelve NextScreen calls run past the last screen and end the tutorial at index 11. After
        // the following restart neither tutorial shows, and BtnCreate asks for mode confirmation
        // again.
        for (int i = 0; i < 12; i++) tutorial.NextScreen();
        Assert.False(tutorial.isTutorial);
        Assert.Equal(11, tutorial.currentScreen);

        Restart();
        Assert.False(Tutorial.Instance.isTutorial || PreTutorial.Instance.isTutorial);
        Assert.False(Active("TutorialScreen0") || Active("PreTutorialStarter"));
        Click("BtnCreate");
        Assert.True(Active("ModeConfirmation"));
    }

    [Fact]
    public void EnablingABackgroundSetsItsSpriteAndTintAndFiresItsEvent()
    {
        MeshRenderer table = scene.Find("Table").GetComponent<MeshRenderer>();
        // The table material is cleared first, so the check below shows that BtnBG2 assigns
        // TableMenu itself.
        table.material = null;
        Click("BtnBG2");
        UI2DSprite bg = scene.Find("Background").GetComponent<UI2DSprite>();
        Assert.Equal("Background2", bg.sprite2D.name);
        // Background 2 comes with a light blue tint of (0.8, 0.9, 1).
        Assert.Equal(new Color(0.8f, 0.9f, 1f), bg.color);
        Assert.Equal("TableMenu", table.material.name);
    }
}
