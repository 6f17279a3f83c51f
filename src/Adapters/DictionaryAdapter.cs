/*
 * Shows a scrollable list of words as toggles in one ToggleGroup. It remembers the selected word
 * and raises SelectWordEvent when a row is switched on. Initialize stores a copy of the words, the
 * display mode and an optional info dictionary, then selects the first word. It resets the list
 * only after Start has run, because Start resets with whatever data is already present. On
 * recycle, a row loses its listeners, group and on state; UpdateViewsHolder reattaches them and
 * switches the remembered word back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enums;
using Extensions;
using Crossword;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Adapters
{
    [Serializable]
    public class DictionaryWordParams : BaseParamsWithPrefabAndData<string> { }

    public class DictionaryAdapter : SRIA<DictionaryWordParams, DictionaryWordViewHolder>
    {
        private ToggleGroup _toggleGroup;
        private DefinitionWindowTypes _definitionWindowType;
        private string _selectedWord;
        /// <summary>
        /// Set at the end of Start, so an Initialize call made before Start skips ResetItems and
        /// leaves it to Start.
        /// </summary>
        private bool _initComplete;

        /// <summary>
        /// Read only in GameDictionary mode. In other modes it may be null.
        /// </summary>
        private Dictionary<string, WordInfo> _wordsDictionary;

        /// <summary>
        /// The empty default handler means Invoke never runs on a null delegate, even with no
        /// subscribers.
        /// </summary>
        public event EventHandler<string> SelectWordEvent = (sender, s) => { };

        protected override void Start()
        {
            base.Start();

            _toggleGroup = GetComponent<ToggleGroup>();

            ResetItems(_Params.Data.Count);

            _initComplete = true;
        }

        public void Initialize(List<string> words, DefinitionWindowTypes type, Dictionary<string, WordInfo> wordsDictionary = null)
        {
            _definitionWindowType = type;
            _wordsDictionary      = wordsDictionary;

            _Params.Data.Clear();
            // ToList makes a new list, so later changes to the caller's list don't alter the rows.
            _Params.Data = words.ToList();

            // An empty word list leaves the previously selected word in place.
            if (words.Count > 0)
            {
                _selectedWord = words[0];
            }

            if (_initComplete)
                ResetItems(words.Count);
        }


        protected override DictionaryWordViewHolder CreateViewsHolder(int itemIndex)
        {
            DictionaryWordViewHolder instance = new DictionaryWordViewHolder();
            instance.Init(_Params.itemPrefab, itemIndex);
            return instance;
        }

        protected override void OnBeforeRecycleOrDisableViewsHolder(DictionaryWordViewHolder inRecycleBinOrVisible, int newItemIndex)
        {
            base.OnBeforeRecycleOrDisableViewsHolder(inRecycleBinOrVisible, newItemIndex);
            // Listeners are removed before isOn is cleared, so switching the toggle off does not
            // run the closure bound to its old word. Detaching it from the group first keeps the
            // group from acting on this change.
            inRecycleBinOrVisible.Toggle.onValueChanged.RemoveAllListeners();

            inRecycleBinOrVisible.Toggle.group  = null;
            inRecycleBinOrVisible.Toggle.isOn   = false;
        }

        protected override void UpdateViewsHolder(DictionaryWordViewHolder newOrRecycled)
        {
            string word = _Params.Data[newOrRecycled.ItemIndex];

            // Only the last row hides its separator. With 5 words, index 4 has none.
            newOrRecycled.Separator.gameObject.SetActive(newOrRecycled.ItemIndex != _Params.Data.Count - 1);

            if (_definitionWindowType == DefinitionWindowTypes.GameDictionary)
            {
                // The indexer throws if a word is not a key, so in this mode every listed word
                // must be in the dictionary.
                WordInfo wordInfo = _wordsDictionary[word];
                // Bonus words get a TextMeshPro sprite tag in front of the capitalised word.
                newOrRecycled.WordTextLabel.text = wordInfo.IsBonus ? $"<sprite=0>{word.FirstCharToUpper()}" : word.FirstCharToUpper();
            }
            else
            {
                newOrRecycled.WordTextLabel.text = word.FirstCharToUpper();
            }

            newOrRecycled.Toggle.group = _toggleGroup;
            newOrRecycled.Toggle.onValueChanged.AddListener(isOn =>
            {
                // The group switching the old row off calls this too; only the row switched on
                // reports its word.
                if (!isOn)
                {
                    return;
                }

                // Moving the toggle to the end of its parent's children draws it above its
                // siblings.
                newOrRecycled.Toggle.transform.SetAsLastSibling();
                OnSelectWordEvent(word);
            });

            // Because the listener is already attached, setting isOn here raises SelectWordEvent
            // again for the remembered word whenever its row is bound with the toggle off.
            if (word == _selectedWord)
            {
                newOrRecycled.Toggle.isOn  = true;
                newOrRecycled.Toggle.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Stores the selection before notifying, so the word stays highlighted when its row is
        /// rebound.
        /// </summary>
        protected virtual void OnSelectWordEvent(string e)
        {
            _selectedWord = e;
            SelectWordEvent.Invoke(this, e);
        }
    }

    public class DictionaryWordViewHolder : BaseItemViewsHolder
    {
        public TextMeshProUGUI WordTextLabel;
        public Toggle Toggle;
        public Image Separator;

        public override void CollectViews()
        {
            base.CollectViews();

            root.GetComponentAtPath("Background/WordLabel", out WordTextLabel);
            root.GetComponentAtPath("Background/Separator", out Separator);
            root.GetComponentAtPath(string.Empty, out Toggle);

        }
    }
}
