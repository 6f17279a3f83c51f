/*
 * Serializable data classes describe level packs, levels and their words. LevelInfo can be built
 * from a CrosswordModel. That constructor merges the bonus, vertical, horizontal and optional
 * extra words into one WordInfo list. For placed words, grid positions are produced by
 * ConvertPositions using the level width. WordInfo can parse a JSON array of definitions with
 * Newtonsoft.Json into a DefinitionsModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extensions;
using Models;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Crossword
{
    [Serializable]
    public class LevelPackInfos
    {
        public LevelPackInfo[] LvlPacksInfo;
    }

    [Serializable]
    public class LevelPackInfo
    {
        public LevelInfo[] Levels;

        public byte[] Background;
        public string BackgroundUrl = string.Empty;
    }

    [Serializable]
    public class LevelInfo
    {
        /// <summary>
        /// Both sizes stay at -1 unless set; the model constructor overwrites them.
        /// </summary>
        public int SizeX = -1;
        public int SizeY = -1;

        public char[] LettersPalette;

        public List<WordInfo> Words;

        public int LevelId;
        public string Checksum;

        public LevelInfo()
        {
        }

        public LevelInfo(CrosswordModel model)
        {
            // Sizes are the model size plus one; for example, a Size.X of 4 gives SizeX 5, and
            // SizeX is the width passed to every ConvertPositions call below.
            SizeX = model.Size.X + 1;
            SizeY = model.Size.Y + 1;
            LevelId = model.LevelId;
            Checksum = model.Checksum;
            LettersPalette = model.Key.ToCharArray();
            var words = new List<WordInfo>();
            foreach (var word in model.BonusWords)
            {
                // Bonus words are stored with null positions and only the bonus flag set.
                words.Add(new WordInfo(word, null, false, true));
            }

            foreach (var wordModel in model.VerticalWords)
            {
                var pos = wordModel.ConvertPositions(SizeX, false).ToArray();
                words.Add(new WordInfo(wordModel.Word, pos));
            }

            foreach (var wordModel in model.HorizontalWords)
            {
                var pos = wordModel.ConvertPositions(SizeX, true).ToArray();
                words.Add(new WordInfo(wordModel.Word, pos));
            }

            if (model.ExtraWord != null)
            {
                // Only a Direction of exactly "H" is treated as horizontal; any other value is
                // converted as vertical. The extra word is flagged as payment.
                var pos = model.ExtraWord.ConvertPositions(SizeX, model.ExtraWord.Direction == "H").ToArray();
                words.Add(new WordInfo(model.ExtraWord.Word, pos, true));
            }

            Words = words;
        }

        public WordInfo GetWordInfo(string word)
        {
            // When Words is set and nothing matches, Find returns null; a fresh empty WordInfo is
            // returned only when Words itself is null.
            return Words != null ? Words.Find(p => p.Word == word) : new WordInfo();
        }
    }

    [Serializable]
    public class WordInfo
    {
        public string Word = string.Empty;
        public int[] Positions;

        public DefinitionsModel Definitions;
        public bool IsBonus;
        public bool IsPayment;
        public WordInfo()
        {
        }
        
        /// <summary>
        /// With an empty or null descriptionJson, Definitions stays null.
        /// </summary>
        public WordInfo(string word, int[] pos, bool isPayment = false, bool isBonus = false, string descriptionJson = "")
        {
            Word = word;
            Positions = pos;
            IsBonus = isBonus;
            IsPayment = isPayment;

            if (!string.IsNullOrEmpty(descriptionJson))
            {
                List<DefinitionModel> description =
                    JsonConvert.DeserializeObject<List<DefinitionModel>>(descriptionJson);
                Definitions = new DefinitionsModel(Word, description);
            }
        }

        public void SetDescription(string descriptionJson)
        {
            List<DefinitionModel> description = JsonConvert.DeserializeObject<List<DefinitionModel>>(descriptionJson);
            Definitions = new DefinitionsModel(Word, description);
        }

        public void SetDescription(DefinitionsModel definitionModels)
        {
            Definitions = definitionModels;
        }

        public WordInfo Clone()
        {
            // MemberwiseClone is shallow, so the clone shares the Positions array and the
            // Definitions object with this instance.
            return (WordInfo) this.MemberwiseClone();
        }
    }
}
