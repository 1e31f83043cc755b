using UnityEngine;

/// <summary>
/// The Win_Dialog: plays the win music when it opens; New game closes it and resets the table.
/// </summary>
public class Win_game : MonoBehaviour
{
    void Start()
    {
        if (SoundManager._Instance)
        {
            SoundManager._Instance.GameWinMusic();
        }
    }

    public void NewGame()
    {
        Destroy(gameObject);
        MainCanvas main_canvas = FindObjectOfType<MainCanvas>();
        if (main_canvas != null)
        {
            main_canvas.ResetAllData();
        }
    }
}
