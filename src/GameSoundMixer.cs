/*
 * Fades the music track in over its first seconds and out near its end, then asks GameController
 * for the next track.
 */
using UnityEngine;

public class GameSoundMixer : MonoBehaviour
{
    public AudioSource audioSource;
    public float maxVolume = 0.9f;

    private void Update()
    {
        if (audioSource.time <= 10 && audioSource.volume < maxVolume)
        {
            // The volume rises by maxVolume/5 per second, so a maxVolume of 0.9 is reached after
            // about 5 seconds.
            audioSource.volume += maxVolume * Time.deltaTime / 5f;
        }

        if (audioSource.time >= audioSource.clip.length - 5 && audioSource.volume > 0)
        {
            audioSource.volume -= maxVolume * Time.deltaTime / 5f;
        }

        if (audioSource.time >= audioSource.clip.length - 1)
        {
            GameController.Instance.ChangeMusic();
        }

    }
}
