/*
 * Awake keeps the first instance alive across loads and gives it a GamesparksDataManager as its
 * IDataManager, while later copies destroy their own object. Callers go through instance. The
 * three Set methods switch on a string key and forward the value, so a key that is not listed is
 * dropped with no error. Dictionary values round-trip as JSON through DictionaryToString and
 * StringToDictionary.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The player's state shared by both scenes (one instance, kept across scene loads) and the way
/// to the backend: every Set call is handed by its key to the IDataManager.
/// </summary>
public class GameSparkManager : MonoBehaviour
{
    public static GameSparkManager instance;
    /// <summary>
    /// FacebookManager.NameCallback calls it when the Game scene is active and this field is not
    /// null.
    /// </summary>
    public GameController gmController;
    public bool isLoggedIn;
    public int banner_width = 320;
    public int banner_height = 50;
    public int Play_5Game;
    public int Play_10Game;
    public Dictionary<string, string> day2_dict = new Dictionary<string, string>();
    public Dictionary<string, string> day3_dict = new Dictionary<string, string>();
    public Dictionary<string, string> day5_dict = new Dictionary<string, string>();
    public Dictionary<string, string> Cardback_dict = new Dictionary<string, string>();
    public Dictionary<string, string> Background_dict = new Dictionary<string, string>();
    IDataManager dataManager;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
        dataManager = new GamesparksDataManager();
    }

    /// <summary>
    /// A null dictionary serializes as {}, which StringToDictionary reads back as an empty
    /// dictionary.
    /// </summary>
    public string DictionaryToString(Dictionary<string, string> dic)
    {
        return JsonSerializer.Serialize(dic ?? new Dictionary<string, string>());
    }

    // Reads what DictionaryToString wrote, keeping the order; an empty string is an empty dictionary.
    public Dictionary<string, string> StringToDictionary(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new Dictionary<string, string>();
        }
        // A JSON null literal deserializes to null and becomes an empty dictionary; text that is
        // not a JSON object of strings throws.
        return JsonSerializer.Deserialize<Dictionary<string, string>>(str) ?? new Dictionary<string, string>();
    }

    public void SetOtherAchievemntsData(int count, string key)
    {
        // Keys match exactly and case-sensitively: "HighScore" goes to Set_Highscore_Data, while
        // "Highscore" matches nothing and is ignored.
        switch (key)
        {
            case "Play_5Game":
                dataManager.SetPlay_5GameData(count);
                break;
            case "Play_10Game":
                dataManager.SetPlay_10GameData(count);
                break;
            case "firstPurchase":
                dataManager.Set1_time_purchaseData(count);
                break;
            case "Achieve_2Deck":
                // The 2-deck and 5-deck rows both read this counter.
                dataManager.SetDeck_2Data(count);
                dataManager.SetDeck_5Data(count);
                break;
            case "HighScore":
                dataManager.Set_Highscore_Data(count);
                break;
            case "Facebook_Logged":
                dataManager.Set1_time_fb_loginData(count);
                break;
            case "UndoCounter":
                dataManager.Set_UndoMove_Data(count);
                break;
        }
    }

    public void SetPlayDaysData(Dictionary<string, string> dic, string key)
    {
        // Card_back and Background also go through this method even though they are not day
        // counts; the dictionary is forwarded as it is.
        switch (key)
        {
            case "Play_2Days":
                dataManager.SetPlay_2DaysData(dic);
                break;
            case "Play_3Days":
                dataManager.SetPlay_3DaysData(dic);
                break;
            case "Play_5Days":
                dataManager.SetPlay_5DaysData(dic);
                break;
            case "Card_back":
                dataManager.Set_CardBack_Data(dic);
                break;
            case "Background":
                dataManager.Set_Background_Data(dic);
                break;
        }
    }

    public void setPurchseData(string value, string key)
    {
        // NoADS is the only purchase key; any other key does nothing.
        if (key == "NoADS")
        {
            dataManager.Set_NoADS_Data(value);
        }
    }
}
