/*
 * Plays a given UI clip once through the object's AudioSource.
 */
using UnityEngine;

public class AudioManagerMenu : MonoBehaviour
{
    public AudioClip click;

    public void Play_UI_Sound(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
