/*
 * Keeps a stack of popup views created by a factory and parented under this object. Opening goes
 * through Push, which may close the previous top and then applies the new window's banner setting;
 * closing takes a window out of any stack position and reactivates whatever is left on top. Escape
 * goes to the top popup's own handler, or to OnEscape and an optional escape popup when none is
 * open. It also runs full-screen fades and, in debug builds, flashes an image whenever an
 * exception is logged. Initialize must run first, because it creates the Windows stack that every
 * other member reads.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Extensions;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.Managers
{
    public class PopupManager : MonoBehaviour, IInitializable, ILateDisposable
    {
        const string RESOURCE_FOLDER = "Popups/";
        [Inject] private BasePopupView.Factory _popupFactory;
        public Camera Camera { get; private set; }
        /// <summary>
        /// Raised on Escape only while no popup is open.
        /// </summary>
        public Action OnEscape;
        /// <summary>
        /// Resource name opened by ShowEscapeWindow; null or empty means no escape popup.
        /// </summary>
        private string _escapeWindow = null;

        [Header("Links")] [SerializeField] private RectTransform root;
        [SerializeField] private RectTransform container;

        [Header("Back sprites")] [SerializeField]
        private Sprite arrowBack;

        [SerializeField] private Sprite xBack;

        [Header("Ads")] [SerializeField] private GameObject backgroundReward;

        public bool DefaultEscape = true;
        public Stack<BasePopupView> Windows { get; private set; }

        public Vector2 CanvasSize
        {
            get { return root.rect.size; }
        }

        [SerializeField] private Image _exceptionImage;
        [SerializeField] private Image _fadeImage;
        [SerializeField] private Image _fadeImageLoader;

        private void Update()
        {
            // With popups open, Escape is handled by the top window alone; otherwise OnEscape
            // fires and, if DefaultEscape is set, the escape popup opens.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (Windows.Count == 0)
                {
                    OnEscape.SafeInvoke();
                    if (DefaultEscape)
                    {
                        ShowEscapeWindow();
                    }
                }
                else
                {
                    Windows.Peek().OnEscape.SafeInvoke();
                }
            }
        }

        private BasePopupView Push(BasePopupView window)
        {
            // The current top is closed when it asks to hide on any new popup or when the new
            // window asks to hide its predecessor; Close then reactivates whatever sits below it
            // before the new window is pushed.
            if (Windows.Count > 0)
            {
                var anotherWindow = Windows.Peek();
                if (anotherWindow.hideOnNewPopupOpen || window.hidePreviosWindow)
                {
                    Close(anotherWindow);
                }
            }

            WindowActivate(window);
            // The index is the stack count before pushing, so the bottom window gets 0.
            window.indexInStack = Windows.Count;
            Windows.Push(window);
            return window;
        }

        private void SetBannerActive(bool active)
        {
            if (active)
                AppodealManager.Instance.ShowBanner();
            else
                AppodealManager.Instance.HideBanner();
        }

        public void CloseTop()
        {
            if (Windows.Count > 0)
            {
                // Unlike Close, this pops without checking membership and does not show the banner
                // when the stack becomes empty.
                var window = Windows.Pop();
                window.OnExit.SafeInvoke();
                window.CloseNative();

                if (Windows.Count > 0)
                {
                    WindowActivateBack(Windows.Peek());
                }
                else
                    OnClosedAll();
            }
        }

        public void Close(BasePopupView window)
        {
            if (!window)
            {
                return;
            }

            if (!Windows.Contains(window))
            {
                Debug.LogError("no popup found");
                return;
            }

            // Windows above the target are moved onto a temporary stack and pushed back in reverse
            // order. With A, B, C from bottom to top, closing A moves C then B aside, pops A, and
            // pushes B then C, so the order stays A-less but otherwise unchanged.
            Stack<BasePopupView> tempStack = new Stack<BasePopupView>();
            while (Windows.Peek() != window)
                tempStack.Push(Windows.Pop());
            window.OnExit.SafeInvoke();
            window.CloseNative();
            Windows.Pop();
            while (tempStack.Count > 0)
                Windows.Push(tempStack.Pop());


            if (Windows.Count > 0) WindowActivateBack(Windows.Peek());
            else
            {
                OnClosedAll();
            }

            // With no popup left, the banner is shown regardless of the last window's setting.
            if (!IsPopupOpened)
            {
                AppodealManager.Instance.ShowBanner();
            }
        }

        void WindowActivate(BasePopupView window)
        {
            SetBannerActive(window.Banner);
        }

        /// <summary>
        /// Used when a window becomes the top again after the one above it leaves; it is
        /// reactivated and told through OnOpenBack.
        /// </summary>
        void WindowActivateBack(BasePopupView window)
        {
            WindowActivate(window);
            window.gameObject.SetActive(true);
            window.OnOpenBack.SafeInvoke();
        }

        public void CloseAll()
        {
            // OnExit is not invoked for these windows, only CloseNative.
            while (Windows.Count > 0)
            {
                var currentPopup = Windows.Pop();
                currentPopup.CloseNative();
            }

            OnClosedAll();
        }

        void OnClosedAll()
        {
        }

        public BasePopupView OpenWindow(string resourceNameWindow)
        {
            // The name is resolved under the Popups/ resource folder, so "Pause" becomes
            // "Popups/Pause".
            BasePopupView window = _popupFactory.Create(RESOURCE_FOLDER + resourceNameWindow);
            window.transform.SetParent(transform, false);
            return Push(window);
        }


        #region ANIMATIONS

        /// <summary>
        /// Both images fade to transparent over half a second; only the main fade image is
        /// deactivated, and the callback runs after its tween completes.
        /// </summary>
        public void FadeOut(Action action = null)
        {
            Debug.LogError("fadein");
            _fadeImageLoader.DOFade(0f, .5f);
            _fadeImage.DOFade(0f, .5f).OnComplete(() =>
            {
                _fadeImage.gameObject.SetActive(false);
                action?.Invoke();
            });
        }

        public void FadeIn(Action action = null)
        {
            Debug.LogError("fadeout");
            // The main image is activated before fading so the half-second fade to opaque is
            // visible.
            _fadeImage.gameObject.SetActive(true);
            _fadeImageLoader.DOFade(1f, .5f);
            _fadeImage.DOFade(1f, .5f).OnComplete(() => { action?.Invoke(); });
        }

        #endregion

        public void SetEscapeWindow(string resourceNameWindow)
        {
            _escapeWindow = resourceNameWindow;
        }

        public void ShowEscapeWindow()
        {
            if (!string.IsNullOrEmpty(_escapeWindow))
            {
                OpenWindow(_escapeWindow);
            }
        }

        public void SetActiveRewardBG(bool active)
        {
            backgroundReward.SetActive(active);
        }

        public T GetView<T>() where T : BasePopupView
        {
            // If the top popup is already exactly of type T it is returned as is; a subclass or a
            // T lower in the stack gets a new instance pushed instead.
            if (Windows.Count > 0 && Windows.Peek().GetType() == typeof(T)) return (T) Windows.Peek();
            T popupView = _popupFactory.Create<T>();
            popupView.transform.SetParent(transform, false);
            Push(popupView);
            return popupView.GetComponent<T>();
        }

        public int GetOpenedWindowsCount()
        {
            return Windows.Count;
        }

        public bool IsPopupOpened
        {
            get { return Windows.Count > 0; }
        }

        public BasePopupView GetCurrentPopupView => this.Windows.Peek();

        public void Initialize()
        {
            Debug.LogError("init popup manager");
            // Windows stays null until this runs, so Update and the other members depend on it.
            Windows = new Stack<BasePopupView>();
            if (Debug.isDebugBuild)
            {
                Application.logMessageReceived += ApplicationOnLogMessageReceived;
            }
        }

        private void ApplicationOnLogMessageReceived(string condition, string stacktrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                // Six yoyo loops of half a second fade to 0.5 and back three times, about three
                // seconds in all, and then hide the image.
                _exceptionImage.DOFade(0.5f, 0.5f).SetLoops(6, LoopType.Yoyo).OnStart(() =>
                {
                    _exceptionImage.gameObject.SetActive(true);
                }).OnComplete(() => { _exceptionImage.gameObject.SetActive(false); });
            }
        }

        public void LateDispose()
        {
            if (Debug.isDebugBuild)
            {
                // Unsubscribes under the same debug-build condition as Initialize, so the handler
                // is added and removed symmetrically.
                Application.logMessageReceived -= ApplicationOnLogMessageReceived;
            }
        }
    }
}
