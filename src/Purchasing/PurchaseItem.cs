using System;
using UnityEngine.Purchasing;

namespace Purchasing
{
    /// <summary>
    /// One store offer: its store product id and what a purchase grants.
    /// </summary>
    [Serializable]
    public class PurchaseItem
    {
        public string InnAppKey;
        public OfferType OfferType;
        public ProductType ProductType;
        public int Coins;
        public int Hint;
        public bool DisablesAdvertising;
        public bool isPremium;

        /// <summary>
        /// Shown until the store reports its localized price.
        /// </summary>
        public string Price;
    }
}
