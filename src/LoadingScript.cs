/*
 * Shows a loading screen: on enable inside the Game scene it hides the banner ad and the custom ad
 * object, and in the Main scene a coroutine cycles the loading text's dots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class LoadingScript : MonoBehaviour
{
    public GameObject loading_text;

    private void OnEnable()
    {
        // Only the Game scene has ads on screen to hide; the banner may have no instance, hence
        // its null check.
        if (SceneManager.GetActiveScene().name == "Game")
        {
            GameController gameController = FindObjectOfType<GameController>();
            if (GoogleBannerAd._Instance != null)
            {
                GoogleBannerAd._Instance.HideBannerAd();
            }
            gameController.customAds.SetActive(false);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(loadingText());
    }

    /// <summary>
    /// The loop never ends by itself: timer goes 1, 2, 3, 4 with a 0.3 s wait after each, then
    /// resets to 0, so the text cycles every 1.2 s until the coroutine stops with the object. In
    /// any other scene it returns at once and the text is left unchanged.
    /// </summary>
    public IEnumerator loadingText()
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            float timer = 0;

            while (timer <= 4)
            {
                timer++;

                if (timer == 1)
                {
                    loading_text.GetComponent<TextMeshProUGUI>().text = "LOADING";
                }
                if (timer == 2)
                {
                    loading_text.GetComponent<TextMeshProUGUI>().text = "LOADING.";
                }
                if (timer == 3)
                {
                    loading_text.GetComponent<TextMeshProUGUI>().text = "LOADING..";
                }
                if (timer == 4)
                {
                    loading_text.GetComponent<TextMeshProUGUI>().text = "LOADING...";
                    timer = 0;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
}
