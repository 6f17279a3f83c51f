/*
 * Stores word definitions in a serialized list and attaches them to WordInfo objects on request,
 * falling back to a fixed placeholder entry for words it does not hold.
 */
using System.Collections.Generic;
using System.Linq;
using Models;
using UnityEngine;

namespace Crossword
{
    public class DefinitionsDictionary : ScriptableObject
    {
        [SerializeField] private List<DefinitionsModel> m_definitionsModel = new List<DefinitionsModel>();
        
        /// <summary>
        /// Appends without checking for words already present; with duplicates, lookups return the
        /// first one added.
        /// </summary>
        public void Init(Dictionary<string, List<DefinitionModel>> definitions)
        {
            foreach (var definition in definitions)
            {
                m_definitionsModel.Add(new DefinitionsModel(definition.Key, definition.Value));
            }
        }

        public void GetDefinition(WordInfo[] words)
        {
            foreach (var wordInfo in words)
            {
                GetDefinition(wordInfo);
            }
        }
        
        /// <summary>
        /// Words that already carry at least one definition are left unchanged.
        /// </summary>
        public void GetDefinition(WordInfo word)
        {
            if (word.Definitions != null && word.Definitions.Definitions.Count > 0)
            {
                return;
            }
            var definitions = GetDefinition(word.Word);
            word.SetDescription(definitions);
        }
        
        public DefinitionsModel GetDefinition(string word)
        {
            var existing = m_definitionsModel.FirstOrDefault(model => model.Word == word);
            if (existing != null)
            {
                return existing;
            }

            // The placeholder is returned but not added to the list, so each lookup of an unknown
            // word builds a new one.
            var models = new List<DefinitionModel>();
            models.Add(new DefinitionModel()
            {
                Src = "Developers", 
                Txt = "Please update you app version to get new features and words.",
                Pos = new Pos()
                {
                    Name = "verb"
                }
            });
            return new DefinitionsModel(word, models);
        }
    }
}
