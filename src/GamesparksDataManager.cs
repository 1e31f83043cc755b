/*
 * Forwards game progress and purchase facts to the GameSparks backend as logged events, one public
 * method per event. Each method builds a fresh LogEventRequest, sets a fixed event key and a
 * single attribute, and sends it. Dictionary arguments are first serialized to a JSON string with
 * GSJson.To, while int and string arguments are sent as they are. The class holds no state, so the
 * methods can be called in any order and any number of times. Replies arrive through the Send
 * callback, where success is ignored and failure is only written to the Unity log.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IDataManager without keeping anything locally; every call becomes one request.
/// </summary>
public class GamesparksDataManager : IDataManager
{
    /// <summary>
    /// Nothing to set up, since each method creates its own request.
    /// </summary>
    public GamesparksDataManager()
    {
    }

    /// <summary>
    /// Sends the dictionary as one JSON string under attribute "Play_5Day" of event "Play_5Days";
    /// the attribute name lacks the trailing s of the key. For example, a dictionary with the
    /// single entry "day1" to "true" goes out as the text of one JSON object.
    /// </summary>
    public void SetPlay_5DaysData(Dictionary<string, string> dic)
    {
        new LogEventRequest()
            .SetEventKey("Play_5Days")
            .SetEventAttribute("Play_5Day", GameSparks.Core.GSJson.To(dic))
            .Send((response) => {
                // Nothing happens on success, and the method returns nothing, so the caller is
                // never told whether the save worked.
                if (!response.HasErrors)
                {
                }
                else
                {
                    // The error JSON is appended so the server's reason shows in the console.
                    Debug.Log("Error Saving Play_5Days Data..." + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Same pattern as the five-day method, with event "Play_2Days" and attribute "Play_2Day".
    /// </summary>
    public void SetPlay_2DaysData(Dictionary<string, string> dic)
    {
        new LogEventRequest()
            .SetEventKey("Play_2Days")
            .SetEventAttribute("Play_2Day", GameSparks.Core.GSJson.To(dic))
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving Play_2Days Data..." + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Same pattern, with event "Play_3Days" and attribute "Play_3Day".
    /// </summary>
    public void SetPlay_3DaysData(Dictionary<string, string> dic)
    {
        new LogEventRequest()
            .SetEventKey("Play_3Days")
            .SetEventAttribute("Play_3Day", GameSparks.Core.GSJson.To(dic))
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving Play_3Days Data..." + response.Errors.JSON);
                }
            });
    }
    /// <summary>
    /// Sends the count as a number, not as JSON, under event "10Game". The value is passed on as
    /// given, with no range check.
    /// </summary>
    public void SetPlay_10GameData(int count)
    {
        new LogEventRequest()
            .SetEventKey("10Game")
            .SetEventAttribute("Game_10", count)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving Play 10 game Data..." + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Same numeric pattern, under event "5Game" and attribute "Game_5".
    /// </summary>
    public void SetPlay_5GameData(int count)
    {
        new LogEventRequest()
            .SetEventKey("5Game")
            .SetEventAttribute("Game_5", count)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving Play 5 game Data..." + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Numeric attribute "Deck_2" on event "2Deck".
    /// </summary>
    public void SetDeck_2Data(int count)
    {
        new LogEventRequest()
            .SetEventKey("2Deck")
            .SetEventAttribute("Deck_2", count)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving collect 2 deck Data..." + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Numeric attribute "Deck_5" on event "5Deck".
    /// </summary>
    public void SetDeck_5Data(int count)
    {
        new LogEventRequest()
            .SetEventKey("5Deck")
            .SetEventAttribute("Deck_5", count)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving collect 5 deck Data..." + response.Errors.JSON);
                }
            });
    }
    /// <summary>
    /// Uses event key "Facebook" with attribute "Facebook_after". These names don't echo the method
    /// name, so search by the key when tracing this event.
    /// </summary>
    public void Set1_time_fb_loginData(int count)
    {
        new LogEventRequest()
            .SetEventKey("Facebook")
            .SetEventAttribute("Facebook_after", count)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving fb login Data..." + response.Errors.JSON);
                }
            });
    }
    /// <summary>
    /// Event "Purchase" with attribute "first_purchase", and the count is sent as a number.
    /// </summary>
    public void Set1_time_purchaseData(int count)
    {
        new LogEventRequest()
            .SetEventKey("Purchase")
            .SetEventAttribute("first_purchase", count)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving first_purchase Data..." + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Sends the score under "HighScore"; it is not compared with any earlier score here.
    /// </summary>
    public void Set_Highscore_Data(int count)
    {
        new LogEventRequest()
            .SetEventKey("HighScore")
            .SetEventAttribute("highScore", count)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving high score Data..." + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Sends the undo counter under event "UndoMove".
    /// </summary>
    public void Set_UndoMove_Data(int count)
    {
        new LogEventRequest()
            .SetEventKey("UndoMove")
            .SetEventAttribute("undoMove_counter", count)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving undo move  Data..." + response.Errors.JSON);
                }
            });
    }
    /// <summary>
    /// This is the only method that sends a string value; it goes unchanged as attribute "noADS".
    /// </summary>
    public void Set_NoADS_Data(string value)
    {
        new LogEventRequest()
            .SetEventKey("NoADS")
            .SetEventAttribute("noADS", value)
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving No ADS  Data..." + response.Errors.JSON);
                }
            });
    }
    /// <summary>
    /// Serializes the dictionary to JSON like the play-day methods, under event "CardBack" and
    /// attribute "Card_back".
    /// </summary>
    public void Set_CardBack_Data(Dictionary<string, string> dic)
    {
        new LogEventRequest()
            .SetEventKey("CardBack")
            .SetEventAttribute("Card_back", GameSparks.Core.GSJson.To(dic))
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving Card Back Data..." + response.Errors.JSON);
                }
            });
    }

    /// <summary>
    /// Same JSON pattern, under event "Background" and attribute "background".
    /// </summary>
    public void Set_Background_Data(Dictionary<string, string> dic)
    {
        new LogEventRequest()
            .SetEventKey("Background")
            .SetEventAttribute("background", GameSparks.Core.GSJson.To(dic))
            .Send((response) => {
                if (!response.HasErrors)
                {
                }
                else
                {
                    Debug.Log("Error Saving background Data..." + response.Errors.JSON);
                }
            });
    }
}
