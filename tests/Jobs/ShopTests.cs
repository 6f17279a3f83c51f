/*
 * Tests the shop popup opened from the game screen or from the menu's header, acting through
 * TestGame's taps and reflected fields. A purchase is paid only after
 * StandInBilling.PayNextPurchase; an unpaid one ends in OopsPopupView with nothing given. The
 * tests compare PlayerProfile's coins, hints, premium and ads flags with the shop's list, its coin
 * counters, the video tile and the Appodeal banner flag. The player starts with 100 coins and 3
 * hints.
 */
using System.Linq;
using Crossword;
using TMPro;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests.Jobs
{
    public class ShopTests
    {
        private static ShopPopupView OpenShop(Object view, string button)
        {
            TestGame.Click(view, button);
            return TestGame.Find<ShopPopupView>();
        }

        /// <summary>
        /// Single throws unless exactly one listed item has the key, so a missing or doubled key
        /// fails here.
        /// </summary>
        private static void Buy(ShopPopupView shop, string key) =>
            TestGame.Click(shop.ItemViews.Single(v => v.PurchaseItem.InnAppKey == key), "m_buyButton");

        private static string Text(object view, string field) => TestGame.Field<TMP_Text>(view, field).text;

        [Fact]
        public void ATappedOfferIsNotPaidAndEndsInTheOopsPopupWithNothingGiven()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var shop = OpenShop(TestGame.Find<GameUIView>(), "_shopButton");

            // The shop lists its items in this order while the player is neither premium nor free
            // of ads.
            Assert.Equal(new[] { "premium_pack", "no_ads", "special_pack", "coins_100", "coins_300", "coins_1000", "hints_5" },
                shop.ItemViews.Select(v => v.PurchaseItem.InnAppKey));
            Assert.Equal("$0.99", Text(shop.ItemViews[0], "m_priceText")); // the store's price, not the data's
            Assert.Equal("100", Text(shop, "m_coinsText"));
            Assert.NotNull(shop.GetComponentInChildren<PurchaseAdsItemView>());

            // No payment was arranged, so this purchase is not paid.
            Buy(shop, "premium_pack");

            Assert.IsType<OopsPopupView>(game.Resolve<PopupManager>().GetCurrentPopupView);
            Assert.False(TestGame.Field<GameObject>(shop, "m_preloader").activeSelf);
            // Coins, hints and both flags keep a new player's values: 100, 3, not premium, ads on.
            Assert.Equal((100, 3, false, true), (profile.Coins, profile.BoosterHint, profile.isPremium, profile.ADSEnabled));

            TestGame.Click(TestGame.Find<OopsPopupView>(), "_okButton");
            // Restoring with nothing paid leaves the shop as the current popup, hides the
            // preloader and gives no coins.
            TestGame.Click(shop, "m_restoreButton");
            Assert.IsType<ShopPopupView>(game.Resolve<PopupManager>().GetCurrentPopupView);
            Assert.False(TestGame.Field<GameObject>(shop, "m_preloader").activeSelf);
            Assert.Equal(100, profile.Coins);
        }

        [Fact]
        public void OnlyThePaidPurchaseAppliesItsGoodsAndTheShopThenHidesPremiumNoAdsAndTheVideo()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var popups = game.Resolve<PopupManager>();
            var shop = OpenShop(TestGame.Find<GameUIView>(), "_shopButton");

            // Only the next purchase is paid, which is why coins_100 below fails.
            StandInBilling.PayNextPurchase();
            Buy(shop, "premium_pack");

            Assert.IsType<SuccessPurchasePopupView>(popups.GetCurrentPopupView);
            // The premium pack adds 1000 coins (100 to 1100) and 10 hints (3 to 13), sets premium
            // and turns ads off.
            Assert.Equal((1100, 13, true, false), (profile.Coins, profile.BoosterHint, profile.isPremium, profile.ADSEnabled));
            Assert.Equal("1100", Text(shop, "m_coinsText"));
            // The game screen's own counter follows the profile as well as the shop's.
            Assert.Equal("1100", Text(TestGame.Find<GameUIView>(), "_coinsText"));

            Buy(shop, "coins_100");
            Assert.IsType<OopsPopupView>(popups.GetCurrentPopupView);
            Assert.Equal(1100, profile.Coins);

            // The shop is closed and opened again so its list is built anew; premium_pack and
            // no_ads are gone, and so is the video tile now that ads are off.
            popups.CloseAll();
            shop = OpenShop(TestGame.Find<GameUIView>(), "_shopButton");
            Assert.Equal(new[] { "special_pack", "coins_100", "coins_300", "coins_1000", "hints_5" },
                shop.ItemViews.Select(v => v.PurchaseItem.InnAppKey));
            Assert.Null(shop.GetComponentInChildren<PurchaseAdsItemView>());
        }

        [Fact]
        public void TheVideoTileInTheMenuShopGivesCoinsForAVideoAndTheCountersFollow()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            profile.DailyDate = System.DateTime.UtcNow; // no daily reward popup over the menu
            TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
            Assert.True(game.RunUntil(() => TestGame.Find<ProfileView>() != null));
            // The menu shows the banner before the shop opens, so the check below sees the popup
            // hide it.
            Assert.True(AppodealAds.Unity.Api.Appodeal.BannerShown);
            var shop = OpenShop(TestGame.Find<ProfileView>(), "_shopButton");
            Assert.False(AppodealAds.Unity.Api.Appodeal.BannerShown); // a popup without the banner flag hides it
            var tile = shop.GetComponentInChildren<PurchaseAdsItemView>();

            // One watch adds CoinsForWideo coins to the starting 100, and the tile stays enabled
            // for another video.
            TestGame.Click(tile, "m_watchButton");

            Assert.Equal(100 + profile.CoinsForWideo, profile.Coins);
            Assert.Equal(profile.Coins.ToString(), Text(shop, "m_coinsText"));
            Assert.Equal(profile.Coins.ToString(), Text(TestGame.Find<ProfileView>(), "_coinsText"));
            Assert.True(tile.Enabled);

            // Closing the shop brings the banner back.
            TestGame.Click(shop, "m_closeButton");
            Assert.True(AppodealAds.Unity.Api.Appodeal.BannerShown);
        }
    }
}
