/*
 * Each method stores one achievement or purchase value. GameSparkManager's three Set methods pick
 * which method to call by key, so a new key needs a method here and a case there.
 */
using System.Collections.Generic;

/// <summary>
/// The backend that keeps the player's achievements and purchases.
/// </summary>
public interface IDataManager
{
    void SetPlay_5DaysData(Dictionary<string, string> dic);
    void SetPlay_2DaysData(Dictionary<string, string> dic);
    void SetPlay_3DaysData(Dictionary<string, string> dic);
    void SetPlay_10GameData(int count);
    void SetPlay_5GameData(int count);
    void SetDeck_2Data(int count);
    void SetDeck_5Data(int count);
    void Set1_time_fb_loginData(int count);
    void Set1_time_purchaseData(int count);
    void Set_Highscore_Data(int count);
    void Set_UndoMove_Data(int count);
    void Set_NoADS_Data(string value);
    void Set_CardBack_Data(Dictionary<string, string> dic);
    void Set_Background_Data(Dictionary<string, string> dic);
}
