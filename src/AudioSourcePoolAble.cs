/*
 * Plays clips as one-shots on the attached AudioSource and returns itself to the pool once nothing
 * is playing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourcePoolAble : MonoObjectPoolAble {

    AudioSource audioScoure;
    void Awake()
    {
        audioScoure = GetComponent<AudioSource>();
    }

    public void PlayOnce(AudioClip clip)
    {
        audioScoure.PlayOneShot(clip);
    }

    void Update()
    {
        if(!audioScoure.isPlaying)
        {
            Recycle();
        }
    }
}
