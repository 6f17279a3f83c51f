using System;
using System.Collections.Generic;
using Purchasing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.View.Popups
{
    /// <summary>
    /// The shop window: coin balance, the offer tiles in a scroll content, restore, privacy and terms
    /// buttons, and a preloader shown while a store transaction runs.
    /// </summary>
    public class ShopPopupView : BasePopupView
    {
        [SerializeField]
        private TextMeshProUGUI m_coinsText;

        [SerializeField]
        private TextMeshProUGUI m_restoreText;

        [SerializeField]
        private Transform m_content;

        [SerializeField]
        private GameObject m_preloader;

        [SerializeField]
        private Button m_closeButton;

        [SerializeField]
        private Button m_restoreButton;

        [SerializeField]
        private Button m_privacyButton;

        [SerializeField]
        private Button m_termsButton;

        public event EventHandler<PurchaseItem> PurchaseItemClick = (sender, item) => { };
        public event Action ClosePressed = () => { };
        public event Action RestoreClickEvent = () => { };
        public event Action PrivacyClickEvent = () => { };
        public event Action TermsClickEvent = () => { };

        public List<PurchaseItemViewBase> ItemViews { get; private set; } = new List<PurchaseItemViewBase>();

        private void Awake()
        {
            m_closeButton.onClick.AddListener(() => ClosePressed());
            m_restoreButton.onClick.AddListener(() => RestoreClickEvent());
            m_privacyButton.onClick.AddListener(() => PrivacyClickEvent());
            m_termsButton.onClick.AddListener(() => TermsClickEvent());
            // The back key goes the same way as the close button, so the controller lets go of the
            // view.
            OnEscape = () => ClosePressed();
            m_preloader.SetActive(false);
        }

        public void SetCoint(string coins)
        {
            m_coinsText.text = coins;
        }

        /// <summary>
        /// The restore button's caption.
        /// </summary>
        public void SetText(string text)
        {
            m_restoreText.text = text;
        }

        public void AddChildObject(Transform child)
        {
            child.SetParent(m_content, false);
        }

        public void InitProducts(List<PurchaseItemViewBase> items)
        {
            ItemViews = items;
            foreach (var item in items)
            {
                item.BuyClick += OnItemBuyClick;
            }
        }

        public void ShowPreloader()
        {
            m_preloader.SetActive(true);
        }

        public void HidePreloader()
        {
            m_preloader.SetActive(false);
        }

        private void OnItemBuyClick(object sender, PurchaseItem item)
        {
            PurchaseItemClick(this, item);
        }
    }
}
