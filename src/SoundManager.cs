/*
 * Keeps one audio manager alive across scenes, turns the stored sound and music on/off settings
 * into volumes, and plays one-shot effects and the background music.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager _Instance;
    public AudioSource musicAudioSource, soundAudioSource;
    public AudioClip cardTap;
    public AudioClip LevelComplete;
    public AudioClip backgroundMusic;
    public AudioClip cardDeskSlow, cardDeskHigh;

    private void Awake()
    {
        // Limits input to a single touch.
        Input.multiTouchEnabled = false;
        // A later instance destroys its own GameObject, so the first one, kept by
        // DontDestroyOnLoad, stays the only one in _Instance.
        if (_Instance)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            _Instance = this;
        }
        // A missing key counts as on and is saved as 1. When on, sound plays at 0.5 and music at
        // 0.2; when off, the volume is set to zero.
        if (!PlayerPrefs.HasKey("sound"))
        {
            PlayerPrefs.SetInt("sound", 1);
            soundAudioSource.volume = 0.5f;
        }
        else
        {
            if (PlayerPrefs.GetInt("sound") == 1)
            {
                soundAudioSource.volume = 0.5f;
            }
            else
            {
                soundAudioSource.volume = 0f;
            }
        }

        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetInt("music", 1);
            musicAudioSource.volume = 0.2f;
        }
        else
        {

            if (PlayerPrefs.GetInt("music") == 1)
            {
                musicAudioSource.volume = 0.2f;
            }
            else
            {
                musicAudioSource.volume = 0f;
            }
        }

    }


    private void Start()
    {
        bachgroundMusic();
    }

    public void cardTapMusic()
    {
        // Tap sounds play only while a MainCanvas exists and reports the game started.
        if (FindObjectOfType<MainCanvas>() != null)
        {
            if (FindObjectOfType<MainCanvas>().IsGameStarted)
            {
                soundAudioSource.PlayOneShot(cardTap);
            }
        }
    }

    public void GameWinMusic()
    {
        soundAudioSource.PlayOneShot(LevelComplete);
    }

    public void cardDeskMusicSlow()
    {
        soundAudioSource.PlayOneShot(cardDeskSlow);
    }
    public void cardDeskMusicHigh()
    {
        soundAudioSource.PlayOneShot(cardDeskHigh);
    }
    public void bachgroundMusic()
    {
        // Starting only when nothing is playing avoids restarting the track.
        if (!musicAudioSource.isPlaying)
        {
            musicAudioSource.clip = backgroundMusic;
            musicAudioSource.Play();
        }
    }
}
