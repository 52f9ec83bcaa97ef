using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sounds. Fx plays effects by name through the engine's audio.
/// </summary>
public class SoundMgr
{
    public SoundFx Fx;

    public SoundMgr(AudioSource source)
    {
        Fx = new SoundFx(source);
    }
}

public class SoundFx
{
    readonly AudioSource source;
    readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public SoundFx(AudioSource source)
    {
        this.source = source;
    }

    public void Play(eSFXType type, string name)
    {
        string key = type + "/" + name;
        if (!clips.TryGetValue(key, out var clip))
        {
            // The clips are art that isn't here: each is a blank placeholder under its name.
            clip = clips[key] = AudioClip.Create(key, 1, 1, 44100, false);
        }
        source.PlayOneShot(clip);
    }
}
