/*
 * Awake keeps the first FacebookManager and destroys any later copy's object. CallFBLogin shows a
 * Loading object, then login runs through AuthCallback to NameCallback, which stores the name and
 * sets the logged-in flag on GameSparkManager.instance. Every failed or finished path that does
 * not hand over to the game screen's controller destroys Loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Signs the player in and out of Facebook (one instance, kept across scene loads) and keeps the
/// player's name and picture for the profile.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public static FacebookManager _Instance;
    public string PlayerName;
    public Sprite profilePic;

    void Awake()
    {
        if (_Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        _Instance = this;
    }

    /// <summary>
    /// A coroutine that reports reachability at once and ends, with no network request, so true
    /// only means a network is reachable.
    /// </summary>
    public IEnumerator checkInternetConnection(Action<bool> action)
    {
        action(Application.internetReachability != NetworkReachability.NotReachable);
        yield break;
    }

    public void CallFBLogin()
    {
        // Only one Loading is made; the new copy is renamed from its clone name so that later
        // Find("Loading") calls match it.
        if (GameObject.Find("Loading") == null)
        {
            GameObject loading = Instantiate(Resources.Load("Loading")) as GameObject;
            if (loading != null)
            {
                loading.name = "Loading";
                GameObject canvas = GameObject.Find("Canvas");
                if (canvas != null)
                {
                    loading.transform.SetParent(canvas.transform);
                }
                loading.transform.localPosition = Vector3.zero;
                loading.transform.localScale = Vector3.one;
            }
        }
        FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, AuthCallback);
    }

    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/me?fields=name", HttpMethod.GET, NameCallback);
        }
        else
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Facebook login error: " + result.Error);
            }
            Destroy(GameObject.Find("Loading"));
        }
    }

    void NameCallback(IGraphResult result)
    {
        // The name is kept only when the response has no error and has a name key, but isLoggedIn
        // is set either way.
        if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null && result.ResultDictionary.ContainsKey("name"))
        {
            PlayerName = result.ResultDictionary["name"].ToString();
        }
        GameSparkManager.instance.isLoggedIn = true;
        if (SceneManager.GetActiveScene().name == "Game" && GameSparkManager.instance.gmController != null)
        {
            GameSparkManager.instance.gmController.checkFacebookinGame();
        }
        else
        {
            Destroy(GameObject.Find("Loading"));
        }
    }

    /// <summary>
    /// Signing out clears the flag on GameSparkManager and the saved Facebook_Logged value.
    /// </summary>
    public void CallFBLogout()
    {
        FB.LogOut();
        GameSparkManager.instance.isLoggedIn = false;
        PlayerPrefs.SetInt("Facebook_Logged", 0);
    }
}
