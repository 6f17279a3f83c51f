using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.View.Popups
{
    /// <summary>
    /// The shop tile that plays a rewarded video for coins (prefab Prefabs/UI/PurchaseAdsItemView).
    /// </summary>
    public class PurchaseAdsItemView : MonoBehaviour
    {
        [SerializeField]
        private Button m_watchButton;

        public event Action WatchEvent = () => { };

        /// <summary>
        /// Whether a video is ready; the watch button is interactable only then.
        /// </summary>
        public bool Enabled
        {
            get { return m_watchButton.interactable; }
            set { m_watchButton.interactable = value; }
        }

        private void Awake()
        {
            m_watchButton.onClick.AddListener(() => WatchEvent());
        }
    }
}
