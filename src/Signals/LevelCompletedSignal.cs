/*
 * Carries a finished level's results to subscribers: both sides' experience, bonus words found,
 * reward, crossword words, collected words, opponent level, avatar URL and game model.
 */
using System.Collections.Generic;
using Crossword;
using Enums;
using Models;

namespace Signals
{
    public class LevelCompletedSignal
    {
        public GameType GameType;
        /// <summary>
        /// Winner compares this with LevelOtherExp; for example, 12 against 12 counts as a win.
        /// </summary>
        public int LevelExp;
        public int LevelOtherExp;
        public int LevelBonusWordsFound;
        public int LevelReward;
        public Dictionary<string, WordInfo> CrosswordsWordsDictionary;
        public List<string> CollectedWords;
        public int OtherPlayerLevel;
        public string AvatarUrl;
        public ActiveGameModel Model;
        public bool Tutorial;

        /// <summary>
        /// A tie counts as a win, as in ActiveGameModel.IsWinner.
        /// </summary>
        public bool Winner => LevelExp >= LevelOtherExp;
    }
}
