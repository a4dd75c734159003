/*
 * Plays one sound when the effect starts, after setting two exposed mixer parameters to random
 * values within their ranges. Start first checks that each named parameter exists on the mixer;
 * for a missing one it logs an error and skips randomising that parameter.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Attaches to all the effects so that thier sounds can be played when instantiated.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class VFXAudioCompanion : MonoBehaviour
{
    #region VARIABLES
    public AudioClip sound;
    public AudioMixerGroup outputGroup;
    public AudioMixer mixer;

    public string pitchVarName;
    [Tooltip("x is the minimum, y is the maximum")]
    public Vector2 pitchMinMax;

    public string highpassFreqVarName;
    [Tooltip("x is the minimum, y is the maximum")]
    public Vector2 highpassFreqMinMax;

    private AudioSource audioSource;

    private bool varyPitch = true;
    private bool varyHighpass = true;

    #endregion

    void Awake()
    {
        this.audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;
    }

    void Start()
    {
        float temp;
        // GetFloat returns false when the mixer has no exposed parameter of that name; the value
        // read is discarded.
        varyPitch = mixer.GetFloat(pitchVarName, out temp);
        varyHighpass = mixer.GetFloat(highpassFreqVarName, out temp);

        if (!varyPitch)
        {
            Debug.LogError("No variable on mixer " + mixer.name + " named " + pitchVarName);
        }
        if (!varyHighpass)
        {
            Debug.LogError("No variable on mixer " + mixer.name + " named " + highpassFreqVarName);
        }

        PlaySound();
        
    }

    private void PlaySound()
    {
        if (varyPitch)
        {
            SetRandomMixerVariable(pitchVarName, pitchMinMax);
        }
        if (varyHighpass)
        {
            SetRandomMixerVariable(highpassFreqVarName, highpassFreqMinMax);
        }

        audioSource.clip = sound;
        audioSource.Play();

    }

    private void SetRandomMixerVariable(string name, Vector2 range)
    {
        // The float overload of Range includes both ends, so for (0.9, 1.1) the result lies in
        // that span. The parameter belongs to the mixer, so it also applies to other sounds routed
        // through it.
        float randomValue = UnityEngine.Random.Range(range.x, range.y);
        mixer.SetFloat(name, randomValue);
    }
}
