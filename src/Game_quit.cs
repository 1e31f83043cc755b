using UnityEngine;

/// <summary>
/// The home screen's quit prompt, opened by the back key: Yes quits the application, No closes the
/// prompt.
/// </summary>
public class Game_quit : MonoBehaviour
{
    public void Yes()
    {
        Application.Quit();
    }

    public void No()
    {
        Destroy(gameObject);
    }
}
