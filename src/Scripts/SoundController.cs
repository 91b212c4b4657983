/*
 * Plays sounds by type and mutes or restores the music and sound-effect mixer groups. Sounds come
 * from SoundSource children, indexed once by their Type. Muting writes -80 to the mixer parameter
 * named after the group plus "Volume", unmuting writes the serialized default back, and mute state
 * is read back from that same parameter. Saved mute flags from PlayerData are applied in Start,
 * and toggling stores the new flag there.
 */
using IcyUtils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundController : MonoBehaviour
{
    [Header("Audio Mixer Groups")]
    [SerializeField]
    private AudioMixerGroup soundEffectMixerGroup;
    [SerializeField]
    private AudioMixerGroup musicMixerGroup;

    /// <summary>
    /// Levels in decibels restored on unmute; -80 is the value treated as muted.
    /// </summary>
    [Header("Default Group Audio Volumes")]
    [SerializeField, Range(-80f, 20f)]
    public float soundEffectsVolume;
    [SerializeField, Range(-80f, 20f)]
    public float musicVolume;

    /// <summary>
    /// Keyed by SoundSource.Type; when several children share a type, the first found is kept.
    /// </summary>
    private Dictionary<SoundType, SoundSource> soundDictionary = new Dictionary<SoundType, SoundSource>();

    private static SoundController instance;
    public static SoundController Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        SetDictionaries();
    }

    private void Start()
    {
        var music = PlayerData.Instance.musicMute;
        var sfx = PlayerData.Instance.sfxMute;

        MuteAudioMixerGroup(soundEffectMixerGroup, sfx);
        MuteAudioMixerGroup(musicMixerGroup, music);
    }

    private void SetDictionaries()
    {
        // Fills only while the dictionary is empty, so repeated calls from PlaySound do nothing
        // after the first fill.
        if (soundDictionary.Count > 0) return;
        var sounds = GetComponentsInChildren<SoundSource>();

        foreach (var sound in sounds)
        {
            if (!soundDictionary.ContainsKey(sound.Type))
            {
                soundDictionary.Add(sound.Type, sound);
            }
        }
    }

    public void PlaySound(SoundSource source)
    {
        source.PlaySound(false);
    }

    public void PlaySoundOneShot(SoundSource source)
    {
        source.PlaySound(true);
    }

    public void PlaySoundOneShot(SoundType sound)
    {
        PlaySound(sound, true);
    }

    public void PlaySound(SoundType sound)
    {
        PlaySound(sound, false);
    }

    public void PlaySound(SoundType sound, bool oneShot)
    {
        // Fills the dictionary lazily in case a sound is requested before Awake ran; unknown types
        // are ignored.
        SetDictionaries();
        if (soundDictionary.ContainsKey(sound))
        {
            soundDictionary[sound].PlaySound(oneShot);
        }
    }

    private float GetMixerVolume(AudioMixerGroup group)
    {
        // Groups other than the two assigned ones get 0.
        if (group == musicMixerGroup) return musicVolume;
        else if (group == soundEffectMixerGroup) return soundEffectsVolume;
        else return 0;
    }

    public void MuteAudioMixerGroup(AudioMixType type, bool mute)
    {
        switch (type)
        {
            case AudioMixType.Music:
                MuteAudioMixerGroup(musicMixerGroup, mute);
                break;
            case AudioMixType.SoundFX:
                MuteAudioMixerGroup(soundEffectMixerGroup, mute);
                break;
        }
    }

    public void MuteAudioMixerGroup(AudioMixerGroup group)
    {
        // Flips the state read from the mixer and saves it to the matching PlayerData flag.
        bool mute = !IsMixerMute(group);
        MuteAudioMixerGroup(group, mute);

        if (group == soundEffectMixerGroup)
        {
            PlayerData.Instance.sfxMute = mute;
        }
        else if (group == musicMixerGroup)
        {
            PlayerData.Instance.musicMute = mute;
        }

        Debug.Log("group is mute: " + IsMixerMute(group));
    }

    public void MuteAudioMixerGroup(AudioMixerGroup group, bool mute)
    {
        float vol = -80;
        if (!mute) vol = GetMixerVolume(group);

        // Requires the mixer to expose a parameter named after the group plus "Volume".
        group.audioMixer.SetFloat(group.name + "Volume", vol);
    }

    public bool IsMixerMute(AudioMixerGroup group)
    {
        float currentVol;
        group.audioMixer.GetFloat(group.name + "Volume", out currentVol);

        // Exact compare with -80, the value muting writes.
        return currentVol == -80f;
    }

    private void OnDestroy()
    {
        // Only the live instance clears the reference, so a destroyed duplicate leaves it intact.
        if (instance == this)
            instance = null;
    }
}
