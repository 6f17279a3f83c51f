/*
 * Serializable data for one world: its title, image name and color theme. For each of five
 * chapters it stores a level count, a reward type and a reward amount.
 */
using System;
using UnityEngine;

namespace Worlds
{
    [Serializable]
    public class WorldItem
    {
        public string Title;
        public string ImageName;
        public Color TitleColor;
        public Color BackGroundColor;
        public Color ButtonColor;
        public Color ButtonTextColor;
        /// <summary>
        /// Each chapter uses three fields in the same order: level count, reward type, reward
        /// count.
        /// </summary>
        public int Chapter1CountLevel;
        public ChapterReward Chapter1Reward;
        public int Chapter1RewardCount;
        public int Chapter2CountLevel;
        public ChapterReward Chapter2Reward;
        public int Chapter2RewardCount;
        public int Chapter3CountLevel;
        public ChapterReward Chapter3Reward;
        public int Chapter3RewardCount;
        public int Chapter4CountLevel;
        public ChapterReward Chapter4Reward;
        public int Chapter4RewardCount;
        public int Chapter5CountLevel;
        public ChapterReward Chapter5Reward;
        public int Chapter5RewardCount;
    }
}
