/*
 * Plays the attached sound when the object starts and destroys the object once the sound stops.
 */
using UnityEngine;

public class PlayAndDestroy : MonoBehaviour
{
    public virtual void Start() => GetComponent<AudioSource>().Play();

    public virtual void Update()
    {
        if (!GetComponent<AudioSource>().isPlaying) Destroy(gameObject);
    }
}
