using System;
using UI.Managers;
using UnityEngine;
using Zenject;

namespace UI.View.Popups
{
    /// <summary>
    /// A window on the PopupManager stack. Close asks the manager, which calls OnExit and then
    /// CloseNative; each GetView creates a fresh instance, so CloseNative destroys this one.
    /// </summary>
    public class BasePopupView : MonoBehaviour
    {
        private const string RESOURCE_FOLDER = "Popups/";

        public Action OnEscape;
        public Action OnExit;
        public Action OnOpenBack;

        public bool hideOnNewPopupOpen;
        public bool hidePreviosWindow;

        [SerializeField] private bool _banner;

        [Inject] private PopupManager _popupManager;

        public int indexInStack { get; set; }

        /// <summary>
        /// Whether the ad banner may show while this window is on top.
        /// </summary>
        public bool Banner => _banner;

        /// <summary>
        /// The back key closes the window unless a subclass set its own escape action.
        /// </summary>
        public virtual void ShowPopup(bool state = true)
        {
            if (OnEscape == null)
            {
                OnEscape = Close;
            }

            gameObject.SetActive(state);
        }

        public virtual void Close()
        {
            _popupManager.Close(this);
        }

        public void CloseNative()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Creates popups from Resources "Popups/&lt;type name&gt;" through the container, so their
        /// [Inject] fields are filled.
        /// </summary>
        public class Factory : PlaceholderFactory<BasePopupView>
        {
            [Inject] private DiContainer _container;

            public T Create<T>() where T : BasePopupView
            {
                return _container.InstantiatePrefabResourceForComponent<T>(RESOURCE_FOLDER + typeof(T).Name);
            }

            /// <summary>
            /// A popup by its resource path, for callers that know only its name.
            /// </summary>
            public BasePopupView Create(string resourcePath)
            {
                return _container.InstantiatePrefabResourceForComponent<BasePopupView>(resourcePath);
            }
        }
    }
}
