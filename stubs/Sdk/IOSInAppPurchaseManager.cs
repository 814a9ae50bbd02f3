// Stands in for the iOS plugin's StoreKit store: IOSInAppPurchaseManager, its results and product templates.
using System;
using System.Collections.Generic;

/// <summary>
/// The App Store. Every purchase is answered as not paid (a failed transaction) unless a test
/// called PayNextPurchase for that product first.
/// </summary>
public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
    /// <summary>Error code of an unpaid purchase.</summary>
    public const int NotPaidErrorCode = 2;

    /// <summary>Error code of a purchase of a product the host did not register.</summary>
    public const int UnknownProductErrorCode = 0;

    public static event Action<ISN_Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

    private readonly List<IOSProductTemplate> _products = new List<IOSProductTemplate>();
    private readonly HashSet<string> _payNext = new HashSet<string>();
    private readonly List<string> _paidProductIds = new List<string>();
    private int _receiptCount;

    static IOSInAppPurchaseManager()
    {
        StandIn.Resetting += () =>
        {
            OnStoreKitInitComplete = null;
            OnTransactionComplete = null;
            OnRestoreComplete = null;
        };
    }

    /// <summary>The products the host registered with AddProduct.</summary>
    public List<IOSProductTemplate> Products
    {
        get { return _products; }
    }

    /// <summary>Host hook: registers a product the store sells (price in micros, e.g. 990000 for 0.99).</summary>
    public void AddProduct(string id, string currencyCode, int priceInMicros)
    {
        _products.RemoveAll(p => p.Id == id);
        _products.Add(new IOSProductTemplate(id, currencyCode, priceInMicros));
    }

    /// <summary>
    /// For tests only (the example must never call it): the next BuyProduct of this product is
    /// answered as paid (Purchased, with a receipt).
    /// </summary>
    public void PayNextPurchase(string productId)
    {
        _payNext.Add(productId);
    }

    /// <summary>Raises OnStoreKitInitComplete with a succeeded result.</summary>
    public void LoadStore(bool forceLoad)
    {
        StandIn.Log("AppStore", "LoadStore -> " + _products.Count + " products");
        if (null != OnStoreKitInitComplete)
        {
            OnStoreKitInitComplete(new ISN_Result(true));
        }
    }

    public IOSProductTemplate GetProductById(string productId)
    {
        return _products.Find(p => p.Id == productId);
    }

    /// <summary>Raises OnTransactionComplete: Failed (not paid) unless PayNextPurchase was called for it.</summary>
    public void BuyProduct(string productId)
    {
        IOSStoreKitResult result;
        if (null == GetProductById(productId))
        {
            result = new IOSStoreKitResult(productId,
                new ISN_Error(UnknownProductErrorCode, "Unknown product: " + productId));
        }
        else if (_payNext.Remove(productId))
        {
            _receiptCount++;
            result = new IOSStoreKitResult(productId, InAppPurchaseState.Purchased,
                "stand-in-receipt-" + _receiptCount + "-" + productId);
            if (!_paidProductIds.Contains(productId))
            {
                _paidProductIds.Add(productId);
            }
        }
        else
        {
            result = new IOSStoreKitResult(productId,
                new ISN_Error(NotPaidErrorCode, "The purchase was not paid."));
        }
        StandIn.Log("AppStore", "BuyProduct " + productId + " -> " + result.State
            + (null != result.Error ? " (" + result.Error.Code + " " + result.Error.Description + ")" : string.Empty));
        if (null != OnTransactionComplete)
        {
            OnTransactionComplete(result);
        }
    }

    /// <summary>Raises OnTransactionComplete (Restored) for each product paid before, then OnRestoreComplete.</summary>
    public void RestorePurchases()
    {
        StandIn.Log("AppStore", "RestorePurchases -> " + _paidProductIds.Count + " restored");
        foreach (string productId in new List<string>(_paidProductIds))
        {
            _receiptCount++;
            if (null != OnTransactionComplete)
            {
                OnTransactionComplete(new IOSStoreKitResult(productId, InAppPurchaseState.Restored,
                    "stand-in-receipt-" + _receiptCount + "-" + productId));
            }
        }
        if (null != OnRestoreComplete)
        {
            OnRestoreComplete(new IOSStoreKitRestoreResult());
        }
    }
}

/// <summary>States of a StoreKit transaction.</summary>
public enum InAppPurchaseState
{
    Purchased,
    Restored,
    Deferred,
    Failed
}

/// <summary>Outcome of one transaction: product, state, receipt (when paid) or error (when failed).</summary>
public class IOSStoreKitResult : ISN_Result
{
    public IOSStoreKitResult(string productIdentifier, InAppPurchaseState state, string receipt)
        : base(true)
    {
        ProductIdentifier = productIdentifier;
        State = state;
        Receipt = receipt;
    }

    public IOSStoreKitResult(string productIdentifier, ISN_Error error)
        : base(error)
    {
        ProductIdentifier = productIdentifier;
        State = InAppPurchaseState.Failed;
        Receipt = string.Empty;
    }

    public string ProductIdentifier { get; private set; }

    public InAppPurchaseState State { get; private set; }

    public string Receipt { get; private set; }
}

/// <summary>Outcome of a restore.</summary>
public class IOSStoreKitRestoreResult : ISN_Result
{
    public IOSStoreKitRestoreResult()
        : base(true)
    {
    }
}

/// <summary>A product the store sells.</summary>
public class IOSProductTemplate
{
    public IOSProductTemplate(string id, string currencyCode, int priceInMicros)
    {
        Id = id;
        CurrencyCode = currencyCode;
        PriceInMicros = priceInMicros;
    }

    public string Id { get; private set; }

    public string CurrencyCode { get; private set; }

    public int PriceInMicros { get; private set; }
}
