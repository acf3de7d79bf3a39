using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    public static SoundPlayer Instance;

    public AudioSource audioSource;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Returns the source the clip plays on, so the caller can stop it.
    /// </summary>
    public AudioSource PlaySound(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
        return audioSource;
    }
}
