/*
 * Holds the sound settings and mirrors them to buttons, icons, the SoundPlayer and PlayerPrefs.
 * The combined sound toggle sets music and effects together under the SoundOn key, which Start
 * restores; the separate music and effects toggles store MusicOn and EffectOn. After startup, each
 * combined toggle also calls a static Java method with the current Android activity and ignores
 * any failure.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager Instance;

    public bool isMusic;
    public bool isEffect;
    [Space(5)]
    public UI2DSprite musicIcon;
    public Sprite musicOn;
    public Sprite musicOff;
    public GameObject btnMusicOn;
    public GameObject btnMusicOff;
    [Space(5)]
    public UI2DSprite effectIcon;
    public Sprite effectOn;
    public Sprite effectOff;
    public GameObject btnEffectOn;
    public GameObject btnEffectOff;
    [Space(5)]
    public GameObject btnSoundOn;
    public GameObject btnSoundOff;

    /// <summary>
    /// False during Start's restore, so the initial toggle skips the Java call; it is set true once
    /// the saved state is applied.
    /// </summary>
    public bool isStarted;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // A missing key counts as on.
        if (PlayerPrefs.GetInt("SoundOn", 1) == 1)
        {
            ToggleSoundOn();
            isStarted = true;
        }
        else
        {
            ToggleSoundOff();
            isStarted = true;
        }
    }

    public void ToggleSoundOn()
    {
        // Skipped during Start's restore, so applying saved settings does not trigger the Java
        // call.
        if (isStarted)
        {
            try
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.dallerix.funny.slimetoysforkids.utils.CommunicateWithRemote"))
                using (AndroidJavaObject activity = GetUnityPlayerActivity())
                {
                    jc.CallStatic("Setting", activity);
                }
            }
            catch (System.Exception) { }
        }
        isMusic = true;
        isEffect = true;
        btnSoundOn.SetActive(true);
        btnSoundOff.SetActive(false);
        // SaveS both applies muting and persists the choice.
        SaveS();
    }

    public void ToggleSoundOff()
    {
        if (isStarted)
        {
            try
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.dallerix.funny.slimetoysforkids.utils.CommunicateWithRemote"))
                using (AndroidJavaObject activity = GetUnityPlayerActivity())
                {
                    jc.CallStatic("Setting", activity);
                }
            }
            catch (System.Exception) { }
        }
        isMusic = false;
        isEffect = false;
        btnSoundOn.SetActive(false);
        btnSoundOff.SetActive(true);
        SaveS();
    }

    void SaveS()
    {
        // Muting follows isMusic only; isEffect is not consulted.
        SoundPlayer.Instance.MuteSounds(!isMusic);
        if (isMusic)
            PlayerPrefs.SetInt("SoundOn", 1);
        else
            PlayerPrefs.SetInt("SoundOn", 0);
    }

    void SaveM()
    {
        // Same mute rule as SaveS, but stored under MusicOn.
        SoundPlayer.Instance.MuteSounds(!isMusic);
        if (isMusic)
            PlayerPrefs.SetInt("MusicOn", 1);
        else
            PlayerPrefs.SetInt("MusicOn", 0);
    }

    void SaveE()
    {
        // Only persists; SoundPlayer is not touched.
        if (isEffect)
            PlayerPrefs.SetInt("EffectOn", 1);
        else
            PlayerPrefs.SetInt("EffectOn", 0);
    }

    public void ToggleMusicOn()
    {
        isMusic = true;
        // Icon sprite and the on/off button pair change together so the UI matches isMusic.
        musicIcon.sprite2D = musicOn;
        btnMusicOn.SetActive(true);
        btnMusicOff.SetActive(false);
        SaveM();
    }

    public void ToggleMusicOff()
    {
        isMusic = false;
        musicIcon.sprite2D = musicOff;
        btnMusicOn.SetActive(false);
        btnMusicOff.SetActive(true);
        SaveM();
    }

    public void ToggleEffectsOn()
    {
        isEffect = true;
        effectIcon.sprite2D = effectOn;
        btnEffectOn.SetActive(true);
        btnEffectOff.SetActive(false);
        SaveE();
    }

    public void ToggleEffectsOff()
    {
        isEffect = false;
        effectIcon.sprite2D = effectOff;
        btnEffectOn.SetActive(false);
        btnEffectOff.SetActive(true);
        SaveE();
    }

    AndroidJavaObject GetUnityPlayerActivity()
    {
        // Only the class handle is disposed here; callers dispose the returned activity.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

    }
}
