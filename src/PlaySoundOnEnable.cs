/*
 * Starts the attached AudioSource on enable and stops it on disable.
 */
using UnityEngine;

public class PlaySoundOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<AudioSource>().Play();
    }

    void OnDisable()
    {
        GetComponent<AudioSource>().Stop();
    }
}
