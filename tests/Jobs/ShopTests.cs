using System;
using System.Linq;
using System.Reflection;
using Crossword;
using Purchasing;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs
{
    public class ShopTests
    {
        private readonly ITestOutputHelper _out;
        public ShopTests(ITestOutputHelper o) { _out = o; }

        private static Button Btn(object view, string field) =>
            (Button)view.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(view);

        [Fact]
        public void Explore()
        {
            var log = new System.Collections.Generic.List<string>();
            Application.LogCallback cb = (c, s, t) => log.Add(t + ": " + c);
            using var game = TestGame.Start();
            Application.logMessageReceived += cb;
            try
            {
                var profile = game.Resolve<PlayerProfile>();
                var pm = game.Resolve<PopupManager>();
                Func<string> popups = () => string.Join(",", pm.Windows.Select(w => w.GetType().Name));
                _out.WriteLine("banner at game start " + AppodealAds.Unity.Api.Appodeal.BannerShown);
                var ui = TestGame.Find<GameUIView>();
                Btn(ui, "_mainMenuButton").onClick.Invoke();
                game.RunUntil(() => TestGame.Find<ProfileView>() != null);
                Engine.RunFrames(10);
                _out.WriteLine("menu; banner " + AppodealAds.Unity.Api.Appodeal.BannerShown + " popups " + popups());
                Btn(TestGame.Find<ProfileView>(), "_shopButton").onClick.Invoke();
                Engine.RunFrames(3);
                var shop = TestGame.Find<ShopPopupView>();
                _out.WriteLine("shop " + (shop != null) + " popups " + popups() + " coinsText " + ((TMPro.TMP_Text)shop.GetType().GetField("m_coinsText", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(shop)).text);
                Btn(shop, "m_restoreButton").onClick.Invoke();
                Engine.RunFrames(3);
                var pre = (GameObject)shop.GetType().GetField("m_preloader", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(shop);
                _out.WriteLine("after restore preloader " + pre.activeSelf);
                var ads = TestGame.Find<PurchaseAdsItemView>();
                Btn(ads, "m_watchButton").onClick.Invoke();
                Engine.RunFrames(3);
                _out.WriteLine("after video coins " + profile.Coins + " forVideo " + profile.CoinsForWideo + " coinsText " + ((TMPro.TMP_Text)shop.GetType().GetField("m_coinsText", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(shop)).text + " enabled " + ads.Enabled);
                Btn(shop, "m_closeButton").onClick.Invoke();
                Engine.RunFrames(3);
                _out.WriteLine("closed; banner " + AppodealAds.Unity.Api.Appodeal.BannerShown + " popups " + popups());
                Btn(TestGame.Find<ProfileView>(), "_shopButton").onClick.Invoke();
                Engine.RunFrames(3);
                shop = TestGame.Find<ShopPopupView>();
                StandInBilling.PayNextPurchase();
                Btn(shop.ItemViews.First(v => v.PurchaseItem.InnAppKey == "premium_pack"), "m_buyButton").onClick.Invoke();
                Engine.RunFrames(3);
                _out.WriteLine("paid: coins " + profile.Coins + " hints " + profile.BoosterHint + " prem " + profile.isPremium + " ads " + profile.ADSEnabled + " popups " + popups());
            }
            finally
            {
                Application.logMessageReceived -= cb;
                foreach (var l in log) _out.WriteLine(l);
            }
        }

        [Fact]
        public void Explore2()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var pm = game.Resolve<PopupManager>();
            Func<string> popups = () => string.Join(",", pm.Windows.Select(w => w.GetType().Name));
            var ui = TestGame.Find<GameUIView>();
            for (int k = 0; k < 0; k++) { Btn(ui, "_hintMegaButton").onClick.Invoke(); Engine.RunFrames(3); _out.WriteLine("mega " + k + " coins " + profile.Coins + " mega " + profile.BoosterMega + " popups " + popups()); }
            var sh = TestGame.Find<ShopPopupView>();
            if (sh != null) { Btn(sh, "m_closeButton").onClick.Invoke(); Engine.RunFrames(3); }
            var lvl = game.Resolve<Services.DataManager>().SelectedLevel;
            _out.WriteLine("level " + lvl.LevelId + " words " + string.Join(",", lvl.Words.Select(w => w.Word + (w.IsBonus ? "*" : ""))));
            foreach (var w in lvl.Words.Where(w => !w.IsBonus)) game.Swipe(w.Word);
            _out.WriteLine("lc found " + game.RunUntil(() => TestGame.Find<LevelCompletePopupView>() != null, 1800));
            Engine.RunFrames(30);
            _out.WriteLine("popups " + popups());
            var lc = TestGame.Find<LevelCompletePopupView>();
            if (lc != null) { Btn(lc, "_shopButton").onClick.Invoke(); Engine.RunFrames(3); _out.WriteLine("after lc shop popups " + popups()); }
        }

        [Fact]
        public void Explore3()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var pm = game.Resolve<PopupManager>();
            Func<string> popups = () => string.Join(",", pm.Windows.Select(w => w.GetType().Name));
            Btn(TestGame.Find<GameUIView>(), "_mainMenuButton").onClick.Invoke();
            game.RunUntil(() => TestGame.Find<ProfileView>() != null);
            Engine.RunFrames(10);
            var daily = pm.Windows.FirstOrDefault();
            _out.WriteLine("menu popups " + popups() + " banner " + AppodealAds.Unity.Api.Appodeal.BannerShown);
            Btn(TestGame.Find<ProfileView>(), "_profileButton").onClick.Invoke();
            _out.WriteLine("profile scene " + game.RunUntil(() => TestGame.Find<ProfileSceneView>() != null));
            Engine.RunFrames(5);
            var psv = TestGame.Find<ProfileSceneView>();
            Btn(psv, "_restorePurchasesButton").onClick.Invoke();
            Engine.RunFrames(3);
            Btn(psv, "_shopButton").onClick.Invoke();
            Engine.RunFrames(3);
            var shop = TestGame.Find<ShopPopupView>();
            _out.WriteLine("shop from profile scene " + (shop != null) + " popups " + popups());
            StandInBilling.PayNextPurchase();
            Btn(shop.ItemViews.First(v => v.PurchaseItem.InnAppKey == "no_ads"), "m_buyButton").onClick.Invoke();
            Engine.RunFrames(3);
            _out.WriteLine("paid no_ads: ads " + profile.ADSEnabled + " adtile " + (TestGame.Find<PurchaseAdsItemView>()?.transform.parent != null) + " popups " + popups());
            var succ = TestGame.Find<SuccessPurchasePopupView>();
            foreach (var f in succ.GetType().GetFields(BindingFlags.NonPublic|BindingFlags.Instance)) _out.WriteLine(" succ field " + f.Name);
            StandInBilling.PayNextPurchase();
            Btn(shop.ItemViews.First(v => v.PurchaseItem.InnAppKey == "premium_pack"), "m_buyButton").onClick.Invoke();
            Engine.RunFrames(3);
            _out.WriteLine("paid prem " + profile.isPremium + " popups " + popups());
            while (pm.Windows.Count > 0) { pm.Windows.Peek().Close(); Engine.RunFrames(2); }
            Btn(psv, "_shopButton").onClick.Invoke();
            Engine.RunFrames(3);
            shop = TestGame.Find<ShopPopupView>();
            _out.WriteLine("reopen items " + string.Join(",", shop.ItemViews.Select(v => v.PurchaseItem.InnAppKey)) + " adtile " + (TestGame.Find<PurchaseAdsItemView>() != null));
        }
    }
}