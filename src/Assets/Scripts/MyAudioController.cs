/*
 * Awake plays one randomly chosen clip once through the attached AudioSource, but only when clips
 * is non-empty.
 */
using UnityEngine;

public class MyAudioController : MonoBehaviour {
    public AudioClip[] clips;
    private AudioSource aSource;

    void Awake() {
        aSource = GetComponent<AudioSource>();

        if (clips.Length > 0) {
            aSource.PlayOneShot(clips[Random.Range(0, clips.Length)]);
        }
    }
    
}
