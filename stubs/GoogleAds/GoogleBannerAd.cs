// Stand-in for the Google Mobile Ads banner (ads, not rebuilt): keeps whether the banner is shown and prints each change.
using UnityEngine;

public class GoogleBannerAd : MonoBehaviour
{
    public static GoogleBannerAd _Instance;
    public bool isShown;

    void Awake()
    {
        if (_Instance != null && _Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowBannerAd()
    {
        isShown = true;
        Debug.Log("Google banner ad: shown");
    }

    public void HideBannerAd()
    {
        isShown = false;
        Debug.Log("Google banner ad: hidden");
    }
}
