/*
 * Builds the shop popup from the store catalogue on ShowShopPopupSignal and sends purchase and
 * restore taps to StoreManager. Store events then come back here: a bought item updates the
 * profile, coins and hints and fires the success popup, while a failed purchase fires the Oops
 * popup. The popup view and the item views for rewarded video, ad removal and premium are kept
 * between showing the shop and those callbacks, so a purchase can detach the offers it makes
 * obsolete. The rewarded-video item's enabled state follows reward availability and is rechecked
 * on several signals.
 */
using System;
using System.Linq;
using Crossword;
using Enums;
using Extensions;
using JetBrains.Annotations;
using Purchasing;
using Services;
using Signals;
using UI.Managers;
using UI.View.Popups;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace UI.Controllers.Popups
{
    public class ShopViewController : IInitializable, ILateDisposable
    {
        [Inject] private PopupManager _popupManager;
        [Inject] private StoreManager _storeManager;
        [Inject] private IPurchaseHelper _purchaseHelper;
        [Inject] private SignalBus _signalBus;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private InternetManager _internetManager;
        [Inject] private DataManager _dataManager;
        [Inject] private AnalyticsManager analyticsManager;
        [Inject] private GameParamsScriptableObject _gameParamsScriptableObject;
        
        /// <summary>
        /// Created only when ads are enabled for the player.
        /// </summary>
        private PurchaseAdsItemView _adsWatchItem;
        /// <summary>
        /// Views of ad-removing offers, kept so a successful purchase can detach them from the
        /// popup.
        /// </summary>
        private PurchaseItemViewBase _adsItem;
        private PurchaseItemViewBase _premiumItem;
        private ShopPopupView _popupView;
        private ScreenId _sceneId;
        /// <summary>
        /// InnAppKey of the last tapped item, used for failure analytics.
        /// </summary>
        private string item_id;
        private bool _isOpenView = false;

        public void Initialize()
        {
            _dataManager.CoinsCountChanged += CoinsCountChanged;
            _purchaseHelper.Initialized += PurchaseHelperOnInitialized;
            _storeManager.StoreItemBought += StoreItemBought;
            _storeManager.StoreItemPurchaseFailedResponse += StoreItemPurchaseFailedResponse;
            _storeManager.ItemsRestorField += RestorePurchaseFailedResponse;
            _signalBus.Subscribe<ShowShopPopupSignal>(ShowShopPopup);
            _signalBus.Subscribe<LoadRewardSignal>(LoadReward);
            // Both a reward-loaded signal and a restored connection recheck whether a rewarded
            // video can be shown.
            _signalBus.Subscribe<YesInternetConnectionSignal>(LoadReward);
        }
        
        public void Dispose()
        {
            _dataManager.CoinsCountChanged -= CoinsCountChanged;
            _storeManager.StoreItemBought -= StoreItemBought;
            _storeManager.StoreItemPurchaseFailedResponse -= StoreItemPurchaseFailedResponse;
            _storeManager.ItemsRestorField -= RestorePurchaseFailedResponse;
        }
        
        private void CoinsCountChanged()
        {
            // Coin changes can arrive before the shop was ever opened.
            if (_popupView == null) return;
            _popupView.SetCoint(_dataManager.CoinsCount.ToString());
        }
        
        private void PurchaseHelperOnInitialized(object sender, EventArgsGeneric<bool> e)
        {
            Debug.LogError("helper " + e.SomeObject);
            // Item metadata is refreshed only when the helper reports a successful init and a
            // popup view exists.
            if (e.SomeObject && _popupView != null)
            {
                _popupView.ItemViews.ForEach(p =>
                {
                    p.UpdateItem(_purchaseHelper.GetMetadata(p.PurchaseItem));
                });
            }
        }

        public void ShowShopPopup(ShowShopPopupSignal signal)
        {
            // Kept for the analytics calls of every later tap, success and failure.
            _sceneId = signal.sceneId;
            analyticsManager.shop_open(_sceneId);
            _popupView = _popupManager.GetView<ShopPopupView>();
            _popupView.SetText(I2.Loc.LocalizationManager.GetTranslation("restore"));
            _popupView.SetCoint(_playerProfile.Coins.ToString());
            _popupView.ShowPopup(true);

            var list = new System.Collections.Generic.List<PurchaseItemViewBase>();
            if (_playerProfile.ADSEnabled)
            {
                _adsWatchItem = UnityEngine.Object.Instantiate(Resources.Load<PurchaseAdsItemView>("Prefabs/UI/PurchaseAdsItemView"));
                _adsWatchItem.WatchEvent += WatchEvent;
                _popupView.AddChildObject(_adsWatchItem.transform);
            }

            // Premium offers are left out once the player owns premium.
            if (!_playerProfile.isPremium)
            {
                list.AddRange(CreateOffer(OfferType.Premium, "PREMIUM OFFER"));
            }

            list.AddRange(CreateOffer(OfferType.Special, "SPECIAL OFFER"));
            list.AddRange(CreateOffer(OfferType.Fast, "FAST MONEY"));

            // The close handler later removes the item-click and close subscriptions made here.
            _popupView.PurchaseItemClick += PopupViewOnPurchaseItemClick;
            _popupView.ClosePressed += PopupViewOnClosePressed;
            _popupView.RestoreClickEvent += RestorePurchase;
            _popupView.PrivacyClickEvent += OnPrivacyButtonTapEvent;
            _popupView.TermsClickEvent += OnEulaButtonTapEvent;
            _popupView.InitProducts(list);

            // Set after the popup is built, so the watch button starts disabled when no reward is
            // ready.
            if (_adsWatchItem != null)
            {
                _adsWatchItem.Enabled = AppodealManager.Instance.IsExistReward();
            }
        }

        private void OnPrivacyButtonTapEvent()
        {
            Application.OpenURL(_gameParamsScriptableObject.GameParameters.PrivacyUrl);
        }

        private void OnEulaButtonTapEvent()
        {
            Application.OpenURL(_gameParamsScriptableObject.GameParameters.PolicyUrl);
        }

        /// <summary>
        /// Returns a view for each store item of the given offer type, or an empty list when none
        /// match.
        /// </summary>
        private System.Collections.Generic.List<PurchaseItemViewBase> CreateOffer(OfferType type, string title)
        {
            var list = new System.Collections.Generic.List<PurchaseItemViewBase>();
            var result = _storeManager.Items.Where(x =>
                x.OfferType == type);

            if (result.Count() > 0)
            {
                foreach (var store in result)
                {
                    // Non-premium offers that remove ads are skipped once ads are off; premium
                    // offers are kept even if they remove ads.
                    if (type != OfferType.Premium && store.DisablesAdvertising && !_playerProfile.ADSEnabled) continue;
                    var store1 = CreatePurchaseItem(store, _popupView.transform, type);

                    if (store.DisablesAdvertising)
                    {
                        // If several ad-removing items match, the last one created is the one
                        // kept.
                        if (store.isPremium) _premiumItem = store1;
                        else _adsItem = store1;
                    }
                    list.Add(store1);
                }
            }

            return list;
        }

        private PurchaseItemViewBase CreatePurchaseItem(PurchaseItem pItem, Transform parent, OfferType type)
        {
            // Fast offers use the small item prefab; all other types use the full-size one.
            string resourceName = type == OfferType.Fast ? "Prefabs/UI/PurchaseSmallItemView" : "Prefabs/UI/PurchaseItemView";
            
            var itemView = UnityEngine.Object.Instantiate(Resources.Load<PurchaseItemViewBase>(resourceName));
            itemView.Init(pItem, _storeManager.GetMetadataFromStore(pItem));

            _popupView.AddChildObject(itemView.transform);
            return itemView;
        }

        private void PopupViewOnClosePressed()
        {
            _popupView.Close();
            _popupView.PurchaseItemClick -= PopupViewOnPurchaseItemClick;
            _popupView.ClosePressed -= PopupViewOnClosePressed;
        }

        private void PopupViewOnPurchaseItemClick(object sender, PurchaseItem e)
        {
            // The tap is logged even when offline; without a connection no preloader is shown and
            // nothing is bought.
            item_id = e.InnAppKey;
            analyticsManager.purchase_tapped(item_id, _sceneId);
            if (_internetManager.CheckInternetConnection())
            {
                _popupView.ShowPreloader();
                _storeManager.Buy(e);
            }
        }

        private void WatchEvent()
        {
            if (AppodealManager.Instance.IsExistReward())
            {
                AppodealManager.Instance.ShowVideoIfAvailable(() =>
                {
                    // Runs only after the video finishes, granting CoinsForWideo coins and then
                    // rechecking whether another reward is ready.
                    _dataManager.AddCoins(AddCoinsType.Video, _playerProfile.CoinsForWideo);
                    if (_adsWatchItem != null)
                    {
                        _adsWatchItem.Enabled = AppodealManager.Instance.IsExistReward();
                    }
                });
            }
            else if(_adsWatchItem != null)
            {
                // With no reward ready the button is disabled so it can't be tapped again.
                _adsWatchItem.Enabled = false;
            }
        }
        
        [UsedImplicitly]
        private void LoadReward()
        {
            if (_adsWatchItem != null)
            {
                _adsWatchItem.Enabled = AppodealManager.Instance.IsExistReward();
            }
        }

        private void RestorePurchase()
        {
            if (_internetManager.CheckInternetConnection())
            {
                _popupView.ShowPreloader();
                _storeManager.RestoreTransactions();
            }
        }

        public void LateDispose()
        {
            // The store and coin event handlers are removed in Dispose instead.
            _signalBus.Unsubscribe<ShowShopPopupSignal>(ShowShopPopup);
        }

        private void StoreItemPurchaseFailedResponse()
        {
            if (!string.IsNullOrEmpty(item_id))
            {
                analyticsManager.purchase_fail(item_id, _sceneId);
            }
            // The Oops popup is opened by OopsPopupController, which listens for this signal.
            _signalBus.Fire<OopsPopupSignal>();
            _popupView.HidePreloader();
        }

        private void RestorePurchaseFailedResponse()
        {
            // A restore failure only hides the preloader; no popup is shown.
            if (_popupView != null) _popupView.HidePreloader();
        }

        [UsedImplicitly]
        private void StoreItemBought(object sender, EventArgsGeneric<string, BoughtItemState> e)
        {
            // Bought items are matched by InnAppKey; an unknown key is ignored.
            PurchaseItem item = _storeManager.Items.FirstOrDefault((x) => x.InnAppKey == e.SomeFirstObject);
            if (item == null)
                return;
            analyticsManager.purchase_success(item.InnAppKey, _sceneId);
            // Later checks override the type: ad removal gives Ads, premium gives Premium, and
            // hints give CoinsWithHints or Hints. For example, Coins 100 and Hint 3 gives
            // CoinsWithHints with texts "100" and "3", while Coins 0 and Hint 5 gives Hints with
            // "5".
            SuccesViewType msgType = SuccesViewType.Coins;
            
            string offerText1 = item.Coins.ToString();
            string offerText2 = string.Empty;

            if (item.DisablesAdvertising)
            {
                _playerProfile.ADSEnabled = false;
                msgType = SuccesViewType.Ads;
                offerText1 = I2.Loc.LocalizationManager.GetTranslation("purchase_popup_no_ads");
                if (_adsWatchItem != null)
                {
                    // Detaching from the parent takes the view out of the open popup; clearing the
                    // field stops any later reward refresh from touching it.
                    _adsWatchItem.gameObject.transform.parent = null;
                    _adsWatchItem = null;
                }

                if (_adsItem != null)
                {
                    _adsItem.gameObject.transform.parent = null;
                    _adsItem = null;
                }
            }

            if (item.isPremium)
            {
                _playerProfile.isPremium = true;
                msgType = SuccesViewType.Premium;
                offerText1 =
                    I2.Loc.LocalizationManager.GetTranslation("purchase_popup_button_premium");
                if (_premiumItem != null)
                {
                    _premiumItem.gameObject.transform.parent = null;
                    _premiumItem = null;
                }
            }

            if (item.Hint > 0)
            {
                if (item.Coins > 0)
                {
                    msgType = SuccesViewType.CoinsWithHints;
                    offerText2 = item.Hint.ToString();
                }
                else
                {
                    msgType = SuccesViewType.Hints;
                    offerText1 = item.Hint.ToString();
                }
            }

            // Coins and hints are granted for every matched item, with zero amounts passed as they
            // stand.
            _dataManager.AddCoins(AddCoinsType.Purchase, item.Coins);
            _playerProfile.BoosterHint += item.Hint;
            _popupView.HidePreloader();
            // Picked up by SuccessPurchasePopupController, which shows the result popup.
            _signalBus.Fire(new SuccessPurchasePopupSignal()
            {
                Type = msgType,
                OfferText1 = offerText1,
                OfferText2 = offerText2
            });
        }
    }
}
