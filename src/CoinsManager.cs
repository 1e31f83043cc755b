/*
 * Holds a coin total; each instance's Awake makes it the static _instance.
 */
using UnityEngine;

public class CoinsManager : MonoBehaviour
{
    public static CoinsManager _instance;
    public int TotalCoins;

    void Awake()
    {
        _instance = this;
    }
}
