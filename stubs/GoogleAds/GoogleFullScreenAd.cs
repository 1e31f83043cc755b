// Stand-in for the Google Mobile Ads full-screen ad (ads, not rebuilt): loads one ad on Awake, keeps loaded state and a count of ads shown, and prints each.
using UnityEngine;

public class GoogleFullScreenAd : MonoBehaviour
{
    public static GoogleFullScreenAd _Instance;
    public bool isLoaded;
    public int shownCount;

    void Awake()
    {
        if (_Instance != null && _Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _Instance = this;
        DontDestroyOnLoad(gameObject);
        LoadFullScreenAd();
    }

    public void LoadFullScreenAd()
    {
        isLoaded = true;
        Debug.Log("Google full-screen ad: loaded");
    }

    // A loaded ad is shown once and used up; with none loaded nothing shows.
    public void ShowFullScreenAd()
    {
        if (!isLoaded)
        {
            Debug.Log("Google full-screen ad: none loaded");
            return;
        }
        isLoaded = false;
        shownCount++;
        Debug.Log("Google full-screen ad: shown");
    }
}
