using System;
using UnityEngine;

namespace Assets._Scripts.Store
{
    /// <summary>
    /// Creates and connects the store and passes purchases on to it.
    /// </summary>
    public class InAppPurchaseController : MonoBehaviour
    {
        public string GetUnlockKeyCurrency() { throw new NotImplementedException(); }
        public float GetUnlockKeyPrice() { throw new NotImplementedException(); }
        public float GetPremiumVersionPrice() { throw new NotImplementedException(); }
        public void PurchaseUnlockLevelKeyProduct() { throw new NotImplementedException(); }
    }
}
