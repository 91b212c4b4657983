/*
 * Wraps an AudioSource for one tagged sound type. Awake finds or adds the source and assigns the
 * configured clip and mixer group. PlaySound either layers a one-shot or starts normal playback
 * only when idle.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundSource : MonoBehaviour
{
    [SerializeField]
    private SoundType type;
    [SerializeField]
    private AudioClip clip;
    [SerializeField]
    private AudioMixerGroup group;
    private AudioSource source;

    public SoundType Type => type;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
        if (!source) source = gameObject.AddComponent<AudioSource>();

        // With no clip configured, an existing AudioSource keeps its own clip.
        if(clip != null)
        {
            source.clip = clip;
        }
        source.outputAudioMixerGroup = group;
    }
    
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void PlaySound(bool oneShot)
    {
        // Returns quietly if called before Awake has set the source.
        if (source == null) return;
        // One-shot plays can overlap; the other path does nothing while the source is already
        // playing.
        if (oneShot)
        {
            source.PlayOneShot(source.clip);
        }
        else if (!source.isPlaying)
        {
            source.Play();
        }
    }
}
