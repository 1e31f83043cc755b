// Stand-in for iOS Native's in-app purchase manager (the iPhone store, billing, not rebuilt): loads the added ids without prices; every purchase answers Failed (unpaid) unless a test paid the next one.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum InAppPurchaseState
{
    Purchased,
    Restored,
    Deferred,
    Failed
}

public class ISN_Result
{
    public bool IsSucceeded;
}

public class IOSStoreKitResult
{
    public string ProductIdentifier;
    public InAppPurchaseState State;
}

public class IOSStoreKitVerificationResponse
{
}

public class IOSStoreKitRestoreResult
{
}

public class IOSProductTemplate
{
    public string Id;
    public string LocalizedPrice = "";
    public bool IsAvaliable;
}

public class IOSInAppPurchaseManager
{
    public static event Action<ISN_Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    // Never raised: no receipt verification or restore happens here.
    public static Action<IOSStoreKitVerificationResponse> OnVerificationComplete;
    public static Action<IOSStoreKitRestoreResult> OnRestoreComplete;

    static bool payNext;

    public List<IOSProductTemplate> Products = new List<IOSProductTemplate>();
    List<string> ids = new List<string>();

    // Tests only: the next BuyProduct (of a loaded product) answers Purchased.
    public static void PayNextPurchaseForTest()
    {
        payNext = true;
    }

    public void AddProductId(string id)
    {
        if (!ids.Contains(id))
        {
            ids.Add(id);
        }
    }

    public void LoadStore(bool forceReload)
    {
        Products.Clear();
        foreach (string id in ids)
        {
            Products.Add(new IOSProductTemplate { Id = id, IsAvaliable = true });
        }
        Debug.Log("iPhone store: loaded " + Products.Count + " products (no prices)");
        OnStoreKitInitComplete?.Invoke(new ISN_Result { IsSucceeded = true });
    }

    public void BuyProduct(string id)
    {
        bool paid = payNext && Products.Exists(p => p.Id == id);
        payNext = false;
        Debug.Log("iPhone store: " + id + (paid ? " purchased (paid by test)" : " failed (unpaid)"));
        OnTransactionComplete?.Invoke(new IOSStoreKitResult { ProductIdentifier = id, State = paid ? InAppPurchaseState.Purchased : InAppPurchaseState.Failed });
    }
}
