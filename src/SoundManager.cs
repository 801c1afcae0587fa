using UnityEngine;

/// <summary>
/// Plays one-off sounds on the AudioSource of its own GameObject.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void PlaySingle(AudioClip clip)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clip;
        source.Play();
    }
}
