/*
 * Plays a random clip from the array as a sound effect, skipping null or empty arrays.
 */
using UnityEngine;

public class AudioPool : MonoBehaviour 
{
    public AudioClip[]  clips;

    public void PlayRandomClip(float volume = 1.0f)
    {
        if (clips != null && clips.Length > 0)
        {
            SoundManager.PlaySfx(clips[Random.Range(0, clips.Length)], volume);
        }
    }
}
