using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ScriptableObjects
{
    /// <summary>
    /// Player ranks with the total experience needed to reach each one.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerRanks", menuName = "Crosswords/Player Ranks", order = 54)]
    public class PlayerRanksData : ScriptableObject
    {
        public List<PlayerRank> Ranks = new List<PlayerRank>();

        /// <summary>
        /// Share of the way from this rank to the next, 0 to 1; 1 at the top rank.
        /// </summary>
        public float GetLevelProgress(int level, int experience)
        {
            var current = Ranks.FirstOrDefault(p => p.Level == level);
            var next = Ranks.FirstOrDefault(p => p.Level == level + 1);
            if (current == null || next == null)
                return 1f;
            return Mathf.Clamp01((experience - current.Experience) / (float) (next.Experience - current.Experience));
        }

        /// <summary>
        /// The highest rank whose threshold the experience has reached, at least 1.
        /// </summary>
        public int GetLevelForExperience(int experience)
        {
            var reached = Ranks.Where(p => p.Experience <= experience).ToList();
            return reached.Count == 0 ? 1 : reached.Max(p => p.Level);
        }
    }

    [Serializable]
    public class PlayerRank
    {
        public int Level;
        public int Experience;
    }
}
