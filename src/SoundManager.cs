using UnityEngine;

/// <summary>
/// Singleton kept across scenes that plays the effects by clip name, the looped run sound and
/// the background music; it stays silent while sound is off (SaveManager.GetSoundStatus).
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    /// <summary>
    /// Effects looked up by clip name, e.g. "levelStart", "blockDrag", "blockDrop", "neccessaryGet".
    /// </summary>
    public AudioClip[] sounds = new AudioClip[0];
    public AudioClip runSound;
    public AudioClip backgroundMusic;

    AudioSource effectSource;
    AudioSource runSource;
    AudioSource musicSource;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        effectSource = gameObject.AddComponent<AudioSource>();
        runSource = gameObject.AddComponent<AudioSource>();
        runSource.clip = runSound;
        runSource.loop = true;
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.clip = backgroundMusic;
        musicSource.loop = true;
    }

    public void PlaySound(string soundName)
    {
        if (!SaveManager.GetSoundStatus())
            return;

        foreach (AudioClip clip in sounds)
        {
            if (clip.name == soundName)
            {
                effectSource.PlayOneShot(clip);
                return;
            }
        }
    }

    public void PlaySoundRun(bool isRun)
    {
        if (isRun && SaveManager.GetSoundStatus())
        {
            if (!runSource.isPlaying)
                runSource.Play();
        }
        else
        {
            runSource.Stop();
        }
    }

    /// <summary>
    /// Keeps the music going when it already plays, so a new scene does not restart it.
    /// </summary>
    public void PlayBackgroundMusic()
    {
        if (!SaveManager.GetSoundStatus() || musicSource.isPlaying)
            return;
        musicSource.Play();
    }

    public void StopBackgroundMusic()
    {
        musicSource.Stop();
    }
}
