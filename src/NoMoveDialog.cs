/*
 * Close removes this dialog, and New_game calls New_gane_dialog on the MainCanvas found in Start,
 * so Start must have run first.
 */
using UnityEngine;

public class NoMoveDialog : MonoBehaviour
{

    private MainCanvas main_canvas;

    // Start is called before the first frame update
    void Start()
    {
        main_canvas = FindObjectOfType<MainCanvas>();
    }

    public void Close()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    public void New_game()
    {
        main_canvas.setmove_score.New_gane_dialog();
    }
}
