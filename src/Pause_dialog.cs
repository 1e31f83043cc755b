/*
 * Pause menu that shows the saved sound and music settings in its toggle icons, switches between
 * the Facebook login and logout buttons, and offers continue, new game and exit. OnEnable runs
 * before Start, so the icons and the hidden exit confirmation are reset on every enable, while the
 * SetMove_Score_Time lookup and the login state are read once in Start. Continue, FBLogout and
 * exit_yes all set Time.timeScale back to 1 before leaving.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Pause_dialog : MonoBehaviour
{
    public GameObject sound;
    public GameObject music;
    public GameObject exitDilaog;

    SetMove_Score_Time setmove_score;

    public GameObject home_btn;
    public GameObject logout_btn;
    public GameObject fb_login;
    
    void Awake()
    {
        Debug.Log("awak");
    }

    private void OnEnable()
    {

        if (sound)
        {
            // The icon is active when the setting is off: a stored 1 hides it, and a missing key
            // reads as 0 and shows it.
            if (PlayerPrefs.GetInt("sound") == 1)
            {
                sound.SetActive(false);
            }
            else
            {
                sound.SetActive(true);
            }
        }

        if (music)
        {
            if (PlayerPrefs.GetInt("music") == 1)
            {
                music.SetActive(false);
            }
            else
            {
                music.SetActive(true);
            }
        }
        exitDilaog.SetActive(false);

       
    }

    void Start()
    {
        Debug.Log("start");
        setmove_score = FindObjectOfType<SetMove_Score_Time>();

        if (FB.IsLoggedIn)
        {
            fb_login.SetActive(false);
            logout_btn.SetActive(true);
        }
        else
        {
            logout_btn.SetActive(false);
            fb_login.SetActive(true);
        }
    }

    public void Continue()
    {
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so the line after it still runs.
        Time.timeScale = 1;
    }


    public void New_game()
    {
        setmove_score.New_gane_dialog();
    }
    public void Sound()
    {
        if(PlayerPrefs.GetInt("sound") == 1)
        {
            // Nothing changes, not even the stored value, unless a SoundManager exists and the
            // icon is assigned.
            if (SoundManager._Instance && sound != null)
            {
                PlayerPrefs.SetInt("sound", 0);
                SoundManager._Instance.soundAudioSource.volume = 0.0f;
                sound.SetActive(true);
            }
        }
        else
        {
            if (SoundManager._Instance && sound != null)
            {
                PlayerPrefs.SetInt("sound", 1);
                // Turning sound on restores volume 0.5, and turning music on restores 0.2.
                SoundManager._Instance.soundAudioSource.volume = 0.5f;
                sound.SetActive(false);
            }
        }
    }

    public void Music()
    {
        if(PlayerPrefs.GetInt("music") == 1)
        {
            if (SoundManager._Instance && music != null)
            {
                PlayerPrefs.SetInt("music", 0);
                SoundManager._Instance.musicAudioSource.volume = 0.0f;
                music.SetActive(true);
            }
        }
        else
        {
            if (SoundManager._Instance && music != null)
            {
                PlayerPrefs.SetInt("music", 1);
                SoundManager._Instance.musicAudioSource.volume = 0.2f;
                music.SetActive(false);
            }
        }
    }

    public void FBLogout()
    {
        if (FB.IsLoggedIn)
        {
            if (FacebookManager._Instance)
            {

                FacebookManager._Instance.CallFBLogout();
                
            }

            // timeScale is global and survives LoadScene, so it is reset before Main is reloaded.
            Time.timeScale = 1;
            SceneManager.LoadScene("Main");
        }
    }
    public void Fb_login()
    {
       
        if (!FB.IsLoggedIn)
        {
            if (FacebookManager._Instance)
            {
                FacebookManager._Instance.CallFBLogin();
                
            }
        }
        
    }

    public void home()
    {
        // Only shows the exit confirmation; exit_yes then leaves and exit_no hides it again.
        exitDilaog.SetActive(true);
    }

    public void exit_yes()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("Main");
    }

    public void exit_no()
    {
        exitDilaog.SetActive(false);

    }
}
