/*
 * Plays music for a state machine in the Animator. On entry it fades to a mixer snapshot over the
 * current base-layer transition and plays an entry clip once on the AudioSource of the object
 * tagged "UI Music Source". It then switches that source to a looping clip. The switch runs as a
 * coroutine hosted by the GameManager singleton, because a StateMachineBehaviour cannot start
 * coroutines itself. On exit the pending switch is stopped and the source is silenced.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public abstract class AbstractGameStateBehaviour : StateMachineBehaviour
{
    public AudioMixerSnapshot musicAudioSnapshot;
    public AudioMixerGroup outputGroup;
    public AudioClip entryMusic;
    public AudioClip loopMusic;
    /// <summary>
    /// Kept so that exit can stop the same coroutine instance that entry started.
    /// </summary>
    private IEnumerator playNextCoroutine;
    private AudioSource audioSource;
    /// <summary>
    /// True only while PlayNext is still waiting for the entry clip to end.
    /// </summary>
    private bool isWaitingForLoop = false;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
        int layer = animator.GetLayerIndex("Base Layer");
        // Music is set up only when entry happens during a transition; entering without one only
        // logs.
        if (animator.IsInTransition(layer)) {
            // transition between whenever animation takes to get into GameStateReady
            float duration = animator.GetAnimatorTransitionInfo(layer).duration;
            musicAudioSnapshot.TransitionTo(duration);
            GameObject sourceParent = GameObject.FindGameObjectWithTag("UI Music Source");
            if (sourceParent != null) {
                audioSource = sourceParent.GetComponent<AudioSource>();
                if (audioSource == null) {
                    // Adds an AudioSource when the tagged object lacks one, so later entries reuse
                    // it.
                    audioSource = sourceParent.AddComponent<AudioSource>();
                }
                // Non-looping so the entry clip ends and isPlaying turns false for PlayNext.
                audioSource.loop = false;
                audioSource.playOnAwake = false;
                audioSource.outputAudioMixerGroup = outputGroup;
                audioSource.clip = entryMusic;
                audioSource.Play();
                playNextCoroutine = PlayNext(audioSource, loopMusic);
                Singleton<GameManager>.Instance.StartCoroutine(playNextCoroutine);
            }
            else {
                Debug.LogWarning("No gameObject with tag UI Music Source");
            }
        }
        else {
            Debug.Log("Not in transition");
        }
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash) {
        if (isWaitingForLoop) {
            Singleton<GameManager>.Instance.StopCoroutine(playNextCoroutine);
        }
        if (audioSource != null) {
            audioSource.Stop();
        }
    }

    private IEnumerator PlayNext(AudioSource source, AudioClip clip) {
        isWaitingForLoop = true;
        // Polls once per frame until the entry clip has finished.
        while (source.isPlaying) {
            yield return new WaitForEndOfFrame();
        }
        source.Stop();
        source.clip = clip;
        source.loop = true;
        source.Play();
        isWaitingForLoop = false;
    }

}
