/*
 * Defines the serializable shapes of crossword level data and word definitions, plus a cache of
 * level infos kept two ways. Completed levels sit in a list matched by numeric LevelId, and online
 * levels sit in a dictionary keyed by a guid string. The Json.NET attributes map the server's
 * short JSON keys onto readable field names. SizeModel serves both as the grid size and as a
 * word's coordinates.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Models
{
    [Serializable]
    public class CompletedLevelsCacheModel
    {
        public List<Crossword.LevelInfo> CompletedLevels = new List<Crossword.LevelInfo>();
        public Dictionary<String, Crossword.LevelInfo> OnlineLevels = new Dictionary<string, Crossword.LevelInfo>();

        /// <summary>
        /// Clears only the completed list; OnlineLevels keeps its entries.
        /// </summary>
        public void Reset()
        {
            CompletedLevels.Clear();
        }
        
        /// <summary>
        /// The duplicate check compares index with the LevelId of stored entries, not with
        /// levelInfo's own id. A repeated index leaves the first entry in place.
        /// </summary>
        public void AddLevelToCache(int index, Crossword.LevelInfo levelInfo)
        {
            if (!ContainsLevel(index))
                CompletedLevels.Add(levelInfo);
        }

        public bool ContainsLevel(int index)
        {
            return CompletedLevels.Any(p => p.LevelId == index);
        }

        /// <summary>
        /// Find returns null when no entry has that LevelId.
        /// </summary>
        public Crossword.LevelInfo LoadLevelFromCache(int index)
        {
            return CompletedLevels.Find(p => p.LevelId == index);
        }

        /// <summary>
        /// Returns the position in insertion order, or -1 when absent.
        /// </summary>
        public int GetIndexInList(int levelId)
        {
            return CompletedLevels.FindIndex(p => p.LevelId == levelId);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown guid, so check
        /// ContainsLevel(string) first.
        /// </summary>
        public Crossword.LevelInfo GetLevelFromCache(string guid)
        {
            return OnlineLevels[guid];
        }

        public bool ContainsLevel(string guid)
        {
           return OnlineLevels.ContainsKey(guid);
        }

        public void AddLevelToCache(string guid, Crossword.LevelInfo levelInfo)
        {
            if(!ContainsLevel(guid)) 
                OnlineLevels.Add(guid, levelInfo);
        }
    }

    [Serializable]
    public class CrosswordModel
    {
        [JsonProperty("key")]
        public string Key;
        
        [JsonProperty("keyWord")]
        public string KeyWord;
        
        [JsonProperty("maxXY")]
        public SizeModel Size;
        
        [JsonProperty("index")]
        public int LevelId;
        
        [JsonProperty("checksum")]
        public string Checksum;

        [JsonProperty("coinsWord")]
        public WordModel ExtraWord;
        
        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null leaves the initialized empty list in place
        /// instead of setting null. Null lists are also omitted on serialization.
        /// </summary>
        [JsonProperty("bonusWords", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> BonusWords = new List<string>();
       
        [JsonProperty("hWords", NullValueHandling = NullValueHandling.Ignore)]
        public List<WordModel> HorizontalWords = new List<WordModel>();
        
        [JsonProperty("vWords", NullValueHandling = NullValueHandling.Ignore)]
        public List<WordModel> VerticalWords = new List<WordModel>();
    }
    
    [Serializable]
    public class SizeModel
    {
        [JsonProperty("x")]
        public int X;
        
        [JsonProperty("y")]
        public int Y;
    }

    [Serializable]
    public class WordModel
    {
        [JsonProperty("word")]
        public string Word;
        
        [JsonProperty("coord")]
        public SizeModel Position;
        
        [JsonProperty("direction")]
        public string Direction;
    }
    
    [Serializable]
    public class DefinitionsModel
    {
        public string Word;
        /// <summary>
        /// There are no JsonProperty attributes here, so Json.NET uses the field names Word and
        /// Definitions as keys.
        /// </summary>
        public List<DefinitionModel> Definitions;

        public DefinitionsModel(string word, List<DefinitionModel> definitions)
        {
            Word = word;
            Definitions = definitions;
        }
    }

    [Serializable]
    public class DefinitionModel
    {
        [JsonProperty("src")]
        public string Src;
        
        [JsonProperty("txt")]
        public string Txt;
        
        [JsonProperty("xref")]
        public string Xref;
        
        [JsonProperty("label")]
        public string[] Label;
        
        [JsonProperty("pos")]
        public Pos Pos;
        
    }
    
    [Serializable]
    public class Pos
    {
        [JsonProperty("name")]
        public string Name;
    }
}
