// Stand-in for Android Native's billing (not rebuilt): never initialized, no products; a purchase only prints and stays unpaid.
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
    public string SKU;
    public string LocalizedPrice;
}

public static class AndroidIAP
{
    public static bool isInited;

    public static void purchase(string id)
    {
        Debug.Log("Android billing: " + id + " not purchased (unpaid)");
    }

    public static List<GoogleProductTemplate> ProductDetails()
    {
        return new List<GoogleProductTemplate>();
    }
}
