/*
 * Plays the named sound every time the object is enabled, and skips it while no SoundPlayer
 * exists.
 */
using UnityEngine;

public class SoundOnEnable : MonoBehaviour {

    public string sndName;

    private void OnEnable()
    {
        if(SoundPlayer.Instance)
            SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds[sndName]);
    }
}
