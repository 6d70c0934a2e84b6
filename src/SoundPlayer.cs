using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects by name through one AudioSource; the clips given in the scene
/// are keyed by their names.
/// </summary>
public class SoundPlayer : MonoBehaviour
{
    public static SoundPlayer Instance;
    public AudioClip[] clips;
    public Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
    public bool isMuted;

    private AudioSource source;

    private void Awake()
    {
        Instance = this;
        source = gameObject.AddComponent<AudioSource>();
        foreach (AudioClip clip in clips)
        {
            sounds[clip.name] = clip;
        }
    }

    public void PlaySound(AudioClip clip)
    {
        if (!isMuted)
            source.PlayOneShot(clip);
    }

    public void DestroyAllSounds()
    {
        source.Stop();
    }

    public void MuteSounds(bool mute)
    {
        isMuted = mute;
        source.mute = mute;
    }
}
