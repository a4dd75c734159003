using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// For use with the main menu. Handles button sound effects by simply adding the component
/// to the button object
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Button), typeof(AudioSource))]
public class ButtonSoundPlayer : MonoBehaviour
{
    public AudioMixerGroup outputGroup;

    public AudioClip sound;

    private UnityEngine.UI.Button button;
    private AudioSource source;

    // Use this for initialization
    void Awake()
    {
        this.button = GetComponent<UnityEngine.UI.Button>();
        this.source = GetComponent<AudioSource>();
    }

    void Start()
    {
        
        // Set in Start so the source never plays by itself.
        source.playOnAwake = false;
        source.Stop();
        source.loop = false;
        source.outputAudioMixerGroup = outputGroup;
        
        button.onClick.AddListener(() =>
        {
            // PlayOneShot lets rapid clicks overlap instead of cutting each other off.
            source.PlayOneShot(sound);            
        });
        
    }

}
