using System;
using Purchasing;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace UI.View.Popups
{
    /// <summary>
    /// One offer tile of the shop (prefabs Prefabs/UI/PurchaseItemView and, for fast offers,
    /// Prefabs/UI/PurchaseSmallItemView): what it grants, its price and a buy button.
    /// </summary>
    public class PurchaseItemViewBase : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_coinsText;

        [SerializeField]
        private TextMeshProUGUI m_hintsText;

        [SerializeField]
        private TextMeshProUGUI m_priceText;

        [SerializeField]
        private Button m_buyButton;

        public event EventHandler<PurchaseItem> BuyClick = (sender, item) => { };

        public PurchaseItem PurchaseItem { get; private set; }

        private void Awake()
        {
            m_buyButton.onClick.AddListener(() => BuyClick(this, PurchaseItem));
        }

        public void Init(PurchaseItem item, ProductMetadata metadata)
        {
            PurchaseItem = item;
            m_coinsText.text = item.Coins.ToString();
            m_hintsText.text = item.Hint.ToString();
            UpdateItem(metadata);
        }

        /// <summary>
        /// Without store metadata the price from the offer data is shown.
        /// </summary>
        public void UpdateItem(ProductMetadata metadata)
        {
            m_priceText.text = metadata != null ? metadata.localizedPriceString : PurchaseItem.Price;
        }
    }
}
