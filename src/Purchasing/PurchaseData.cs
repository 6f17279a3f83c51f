using System.Collections.Generic;
using UnityEngine;

namespace Purchasing
{
    /// <summary>
    /// The store's offers (asset so/PurchaseData).
    /// </summary>
    public class PurchaseData : ScriptableObject
    {
        public List<PurchaseItem> Items = new List<PurchaseItem>();
    }
}
