/*
 * Serializable bundle of tunable game settings edited in the Unity inspector. It covers booster
 * prices, coin rewards, starting balance, UI colors and line thickness, support and policy links,
 * and the default player name and avatar.
 */
using System;
using UnityEngine;

namespace Zenject
{
    [Serializable]
    public class GameParameters
    {
        /// <summary>
        /// These three booster prices are returned by GameParamsScriptableObject.GetBoosterPrice.
        /// </summary>
        public int HintBoosterPrice;
        public int MegaHintBoosterPrice;
        public int TargetBoosterPrice;
        public int RewardPerBonusWord;
        public int RewardPerChapter;
        public int RewardPerWorld;
        public int RewardPerGoldenCell;
        public int StartBalance;
        public string DefaultPlayerName;
        public string ServerUrl;
        public Color BgInputColor;
        public Color SelectColor;
        public Color SelectedTextColor;
        public Color BoosterWithCountColor;
        public Color BoosterWithCoinsColor;
        public int LineThickness;
        public string SupportMail;
        public string SupportMailTitle;
        public string PrivacyUrl;
        public string PolicyUrl;
        public Sprite DefaultAvatarIcon;
    }
}
