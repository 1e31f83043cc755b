/*
 * Confirms starting over: Yes resumes time, resets game data through MainCanvas and closes this
 * and any open pause or no-moves dialog, while No just closes it.
 */
using UnityEngine;

public class New_game_dialog : MonoBehaviour
{
    private MainCanvas main_canvas;

    // Start is called before the first frame update
    void Start()
    {
        main_canvas = FindObjectOfType<MainCanvas>();
    }

    public void Yes()
    {
        Time.timeScale = 1;
        main_canvas.ResetAllData();
        Destroy(gameObject);
        // GameObject.Find sees only active objects and returns one match per name.
        if(GameObject.Find("Pause_Dialog") != null)
        {
            Destroy(GameObject.Find("Pause_Dialog"));
        }
        if (GameObject.Find("NoMovesDialog") != null)
        {
            Destroy(GameObject.Find("NoMovesDialog"));
        }
        
    }
    public void No()
    {
        Destroy(gameObject);
    }
}
