/*
 * Shows a dictionary popup: a word list on the adapter and the selected word's definitions.
 * SetDefinitionWindowType stores the type and sets the title and the visibility of search and
 * separator, and it should run before ShowForWords because the adapter is set up with the stored
 * type. ShowForWords keeps the word list, shows the popup, subscribes to selection, fills the
 * adapter and selects the first word. Typing in the search field rebuilds the adapter from a
 * prefix-filtered copy of that list. Selecting a word shows it capitalised, with its definitions
 * grouped by source and part of speech. Close removes the selection subscription.
 */
using System;
using System.Collections.Generic;
using Crossword;
using Extensions;
using I2.Loc;
using Models;
using Services;
using TMPro;
using UI.UIExtesions;
using Adapters;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Zenject;
    using Debug = UnityEngine.Debug;

    namespace UI.View.Popups
{
    public class DefinitionsPopupView : UIScrollSnapBanner
    {
        public event Action ClosePressed = () => { };

        [Inject]
        private DataManager m_dataManager;

        [Inject]
        private PlayerProfile m_playerProfile;
        
        [Inject]
        private DefinitionsDictionary m_definitionsDictionary;
        
        /// <summary>
        /// Passed to the adapter on every Initialize, both when showing and when searching.
        /// </summary>
        private Enums.DefinitionWindowTypes _windowType;
        /// <summary>
        /// Set by ShowForWords and read by every search edit, so a search edit before the first
        /// ShowForWords has no list to filter.
        /// </summary>
        private List<string> _wordsList;
        
        [SerializeField]
        private Button m_buttonClose;

        [SerializeField] private TextMeshProUGUI _windowNameLabel;
        [SerializeField] private TextMeshProUGUI _selectedWordLabel;
        [SerializeField] private TextMeshProUGUI _selectedWordDescriptionLabel;
        [SerializeField] private DictionaryAdapter _dictionaryAdapter;
        [SerializeField] private GameObject _searchObject;
        [SerializeField] private GameObject _separatorObject;
        [SerializeField] private TMP_InputField _input;
        
        public override void Close()
        {
            _dictionaryAdapter.SelectWordEvent -= DictionaryAdapterOnSelectWordEvent;
            
            base.Close();
        }

        public void SetDefinitionWindowType(Enums.DefinitionWindowTypes type)
        {
            _windowType = type;
            SetTitle(type);
        }

        private void Start()
        {
            // Added in Start, so this object has one search listener for its whole lifetime no
            // matter how often it is shown.
            _input.onValueChanged.AddListener(OnSearchEdit);
        }

        private void OnSearchEdit(string searchString)
        {
            // The filter lowercases only the search text and matches by prefix. For example, "Ca"
            // becomes "ca", which matches "cat" and "car" but not "scar" or "Cat". Filtered lists
            // and cleared searches are both passed to Initialize with a null word dictionary,
            // unlike the first fill in ShowForWords.
            _dictionaryAdapter.Initialize(string.IsNullOrEmpty(searchString)
                    ? _wordsList
                    : _wordsList.FindAll(p => p.StartsWith(searchString.ToLower())), _windowType, null);
        }

        private void SetTitle(Enums.DefinitionWindowTypes type)
        {
            // Any other enum value leaves the title and the visibility of search and separator
            // unchanged.
            switch (type)
            {
                case Enums.DefinitionWindowTypes.BonusWords:
                    _windowNameLabel.text = LocalizationManager.GetTranslation("dictionary_bonus");
                    _searchObject.SetActive(false);
                    _separatorObject.SetActive(true);
                    break;
                
                case Enums.DefinitionWindowTypes.GameDictionary:
                    _windowNameLabel.text = LocalizationManager.GetTranslation("dictionary_title");
                    _searchObject.SetActive(false);
                    _separatorObject.SetActive(true);
                    break;
                
                case Enums.DefinitionWindowTypes.GlobalDictionary:
                    _windowNameLabel.text = LocalizationManager.GetTranslation("dictionary_title");
                    _searchObject.SetActive(true);
                    _separatorObject.SetActive(false);
                    break;
            }
        }

        public void ShowForWords(List<string> words, bool state = true, Dictionary<string,WordInfo> wordsDictionary = null)
        {
            _wordsList = words;
            ShowPopup(state);

            // Paired with the removal in Close. Showing again without closing adds a second
            // subscription, and the handler then runs twice for each selection.
            _dictionaryAdapter.SelectWordEvent += DictionaryAdapterOnSelectWordEvent;
            _dictionaryAdapter.Initialize(words, _windowType, wordsDictionary);
            // With an empty list nothing is selected, and both word labels keep whatever text they
            // had before.
            if (words.Count > 0)
            {
                DictionaryAdapterOnSelectWordEvent(this, words[0]);
            }
            

            // Clearing first leaves exactly one close listener, however often the popup is shown.
            m_buttonClose.onClick.RemoveAllListeners();
            m_buttonClose.onClick.AddListener(OnClosePressed);

        }

        private void DictionaryAdapterOnSelectWordEvent(object sender, string e)
        {
            _selectedWordLabel.text = e.FirstCharToUpper();
            _selectedWordDescriptionLabel.text = GetDefinitionString(m_definitionsDictionary.GetDefinition(e)
                .Definitions);
        }

        /// <summary>
        /// Builds a numbered list of definition lines, grouped first by source and then by part of
        /// speech, and ends each source group with a credit line.
        /// </summary>
        private string GetDefinitionString(List<DefinitionModel> definitions)
        {
            var outString = string.Empty;

            // Maps source to part-of-speech name to definition texts, so each source's lines are
            // printed together even when the models are mixed up in the input list.
            var bySource = new Dictionary<string, Dictionary<string,List<string>>>();
            foreach (var model in definitions)
            {
                if (!bySource.ContainsKey(model.Src))
                {
                    bySource.Add(model.Src,new Dictionary<string, List<string>>());
                }

                if (!bySource[model.Src].ContainsKey(model.Pos.Name))
                {
                    bySource[model.Src].Add(model.Pos.Name,new List<string>());
                }
                        
                bySource[model.Src][model.Pos.Name].Add(model.Txt);
            }

            // The number keeps counting across sources and also signals that a source has already
            // been written. For example, source A with noun "x" and verb "y", then source B with
            // noun "z", gives "1. (noun) x", "2. (verb) y", A's credit line, a line break, "3.
            // (noun) z" and B's credit line.
            int idx = 1;
            foreach (var source in bySource)
            {
                // Each source after the first starts on a new line under the previous one's line.
                if (idx > 1)
                {
                    outString += "\n\r";
                }

                foreach (var partOfSpeech in source.Value)
                {
                    foreach (var text in partOfSpeech.Value)
                    {
                        outString += $"{idx++}. ({partOfSpeech.Key}) {text}\n\r";
                    }
                }
                // The credit line uses TextMeshPro rich text to make "Powered by" smaller and grey
                // before the source name.
                outString += $"<size=70%><color=#CCC>Powered by</color></size> {source.Key}";
            }

            return outString;
        }

        private void OnClosePressed()
        {
            Debug.LogError("close window");
            // Raised through SafeInvoke. The event starts with an empty handler anyway, so raising
            // it with no subscribers does nothing.
            ClosePressed.SafeInvoke();
            
        }
    }
}
