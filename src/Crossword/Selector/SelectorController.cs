/*
 * Turns pointer input over a ring of letter buttons into candidate words. StartGame spawns one
 * button per palette letter of the selected level. Pointer down and drag push hovered buttons onto
 * a stack, and dragging back onto the previously selected button pops the latest one. After each
 * change, the line controller and the displayed word are refreshed. On pointer up, or when the
 * application loses focus, the stack is emptied into a string that goes to TrySelectWord.
 * Shuffling animates the buttons into permuted slots and then rebuilds their order. Initialize and
 * Dispose add and remove the focus subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Extensions;
using CALNELIA.Prefab.API;
using CALNELIA.Prefab.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using Zenject;

namespace Crossword.Selector
{
    public class SelectorController : MonoBehaviour, IInitializable, IDisposable, IDragHandler, IEndDragHandler, IPointerDownHandler,
        IPointerUpHandler

    {
        [Inject] private ICrosswordController m_crosswordController;
        [Inject] private Services.DataManager m_dataManager;

        [SerializeField] private Transform m_buttonsContainer;

        [Inject] private LineController _lineController;
        [Inject] private SelectedWordController _selectedWordController;
        [Inject] private UI.View.GameUIView _gameUiView;

        [Inject] private GameParamsScriptableObject _gameParamsScriptableObject;

        [Inject] private UnityCallbacksSender _unityCallbacksSender;

        [Inject] private AnalyticsManager analyticsManager;

        /// <summary>
        /// Spawned buttons in layout order; Reset recycles them and ShuffleSelectorLetters reorders
        /// them.
        /// </summary>
        private List<LetterButton> _letters = new();
        private System.Random rng = new System.Random();
        private bool _isShuffling;

        public enum SelectingState : byte
        {
            None,
            Selected,
            MarkToUnselect
        }

        private List<LetterButton> m_letterButtons = new List<LetterButton>();
        /// <summary>
        /// The top of the stack is the most recent letter, so readers reverse or fill from the end
        /// to get selection order.
        /// </summary>
        private Stack<LetterButton> m_selectedButtons = new Stack<LetterButton>();
        /// <summary>
        /// Holds the button selected just before the current one; hovering it again triggers the
        /// unselect branch in OnDrag.
        /// </summary>
        private LetterButton m_lastLetterButton;
        private LetterButton m_currentLetterButton;

        public void Initialize()
        {
            _unityCallbacksSender.ApplicationFocusChangedEvent += UnityCallbacksSenderOnApplicationFocusChangedEvent;
        }

        private void UnityCallbacksSenderOnApplicationFocusChangedEvent(object sender, bool e)
        {
            // Losing focus ends the drag as if released, so any partial selection is submitted and
            // cleared; OnEndDrag does not read its argument, so null is fine.
            if (!e) OnEndDrag(null);
        }

        public void Reset()
        {
            foreach (var letterButton in _letters)
            {
                PrefabManager.Instance.Recycle(letterButton.gameObject);
            }

            _letters.Clear();
        }

        public void StartGame()
        {
            ShowSelector(true);

            for (var i = 0; i < m_dataManager.SelectedLevel.LettersPalette.Length; i++)
            {
                var letter = m_dataManager.SelectedLevel.LettersPalette[i];
                var letterButton = PrefabManager.Instance.Spawn<LetterButton>(PrefabType.TypeLetter, m_buttonsContainer);
                letterButton.Init(letter, _gameParamsScriptableObject.GameParameters.SelectColor,
                    _gameParamsScriptableObject.GameParameters.SelectedTextColor);
                // GetLettersForWord finds buttons by this name; repeated palette letters give
                // several buttons the same name.
                letterButton.gameObject.name = "btn_letter_" + letter;
                letterButton.gameObject.SetActive(true);
                _letters.Add(letterButton);
            }

            // The radial layout is recalculated after all buttons are added so they take their
            // ring positions.
            m_buttonsContainer.GetComponent<RadialLayout>().CalculateLayoutInputHorizontal();
        }

        #region IPointerDownHandler

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press is handled as a drag, so tapping a letter selects it immediately.
            OnDrag(eventData);
        }

        #endregion

        #region IPointerUpHandler

        public void OnPointerUp(PointerEventData eventData)
        {
            OnEndDrag(eventData);
        }

        #endregion

        #region IDragHandler

        public void OnDrag(PointerEventData eventData)
        {
            // Only the first hovered object tagged LetterButton is considered; hovering anything
            // else changes nothing.
            var obj = eventData.hovered.FirstOrDefault(o => o != null && o.CompareTag("LetterButton"));
            if (obj == null) return;
            // Backtracking case: the pointer is back on the button selected before the current
            // one.
            if (m_lastLetterButton != null && obj != null && m_currentLetterButton != null
                && m_lastLetterButton.gameObject == obj.gameObject)
            {
                //Unselect
                {
                    m_selectedButtons.Pop();
                    m_currentLetterButton.SelectingState = SelectingState.None;
                    m_currentLetterButton = m_lastLetterButton;

                    // The new current is popped and pushed back to peek at the entry below it. For
                    // example, with stack A,B,C (C on top) and hovering B: C is popped, B is
                    // popped, A becomes last, and B is pushed back.
                    var newCurrent = m_selectedButtons.Pop();
                    if (m_selectedButtons.Count > 0)
                        m_lastLetterButton = m_selectedButtons.Peek();
                    else
                        m_lastLetterButton = null;

                    m_selectedButtons.Push(newCurrent);

                    // The second argument stays true until every palette letter is selected.
                    _lineController.SetPoints(m_selectedButtons,
                        m_selectedButtons.Count != m_dataManager.SelectedLevel.LettersPalette.Length);

                    // Reverse is needed because stack enumeration starts at the top, so the
                    // displayed letters follow selection order.
                    _selectedWordController.SetLetters(m_selectedButtons.Select(p => p.Letter).Reverse().ToList());
                }
            }
            else
            {
                var currLetter = obj.GetComponent<LetterButton>();
                // The line controller follows the drag only once something is selected.
                if (m_currentLetterButton != null) _lineController.OnDrag(eventData);

                if (m_currentLetterButton != null && m_currentLetterButton == currLetter)
                {
                    return;
                }

                // Only unselected buttons are added; hovering an already selected button other
                // than the previous one is ignored.
                if (currLetter.SelectingState == SelectingState.None)
                {
                    m_currentLetterButton = currLetter;
                    if (m_selectedButtons.Count > 0)
                        m_lastLetterButton = m_selectedButtons.Peek();

                    // The outer check already guarantees None, so only the first case is reached
                    // here.
                    switch (currLetter.SelectingState)
                    {
                        case SelectingState.None:
                            {
                                currLetter.SelectingState = SelectingState.Selected;
                                Debug.Log("Select " + currLetter.gameObject.name);
                                m_selectedButtons.Push(currLetter);
                            }
                            break;
                        case SelectingState.MarkToUnselect:
                            break;
                    }

                    _lineController.SetPoints(m_selectedButtons,
                        m_selectedButtons.Count != m_dataManager.SelectedLevel.LettersPalette.Length);

                    _selectedWordController.SetLetters(m_selectedButtons.Select(p => p.Letter).Reverse().ToList());
                }
            }
        }

        #endregion

        public void ShuffleSelectorLetters()
        {
            // Repeated calls during the one-second animation are ignored until OnComplete clears
            // the flag.
            if (_isShuffling) return;
            analyticsManager.shuffle_used();
            _isShuffling = true;

            foreach (var letterButton in _letters)
            {
                // Buttons leave the container for the animation and are re-added in their new
                // order on completion.
                letterButton.transform.SetParent(_gameUiView.transform);
            }

            var order = Enumerable.Range(0, _letters.Count).ToArray();

            rng.Shuffle(order);

            var sq = DOTween.Sequence();
            for (var i = 0; i < _letters.Count; i++)
            {
                var letterButton = _letters[i];
                var letterTransform = letterButton.transform;
                var currentPos = letterTransform.position;
                // Button order[i] moves to where button i was. For example, with order =
                // [2,0,1], button 2 moves to slot 0.
                var tweener = _letters[order[i]].transform.DOMove(currentPos, 1);
                // Join makes every move run at the same time, so the whole shuffle lasts one
                // second.
                sq.Join(tweener);
            }

            sq.OnComplete(() =>
            {
                for (var i = 0; i < _letters.Count; i++)
                {
                    // SetParent appends each button as the last child, so sibling order becomes
                    // order[0], order[1] and so on, matching slot i.
                    _letters[order[i]].transform.SetParent(m_buttonsContainer);
                }

                _letters = _letters.OrderBySequence(order).ToList();

                _isShuffling = false;
            });
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Both references are cleared before the empty-stack check, so the next drag always
            // starts fresh.
            m_lastLetterButton = null;
            m_currentLetterButton = null;

            _lineController.OnEndDrag();
            // Passing null clears the displayed word.
            _selectedWordController.SetLetters(null);

            if (m_selectedButtons.Count <= 0)
            {
                return;
            }

            char[] word = new char[m_selectedButtons.Count];
            // Popping from the top while filling from the last index restores selection order;
            // stack A,B,C yields "ABC". Each popped button is reset to None so it can be selected
            // again.
            for (int i = word.Length - 1; i >= 0; i--)
            {
                var button = m_selectedButtons.Pop();
                word[i] = button.Letter;
                button.SelectingState = SelectingState.None;
            }

            string selectedWord = new string(word);
            Debug.Log("Select " + selectedWord);
            // Any non-empty selection is submitted, even a single letter.
            m_crosswordController.TrySelectWord(selectedWord);
        }

        /// <summary>
        /// A new list is built on each access.
        /// </summary>
        public List<Transform> LettersTransform => _letters.Select(p => p.transform).ToList();

        public List<Transform> GetLettersForWord(string word)
        {
            List<Transform> result = new List<Transform>();
            var chars = word.ToCharArray();
            foreach (var c in chars)
            {
                // Each character matches the first button carrying its name. Repeated letters in
                // the word therefore map to the same transform, and characters without a button
                // are skipped.
                var btn = _letters.Find(p => p.name == string.Format("btn_letter_{0}", c));
                if (btn != null)
                    result.Add(btn.gameObject.transform);
            }

            return result;
        }

        public void ShowSelector(bool state)
        {
            m_buttonsContainer.gameObject.SetActive(state);
        }


        public void Dispose()
        {
            _unityCallbacksSender.ApplicationFocusChangedEvent -= UnityCallbacksSenderOnApplicationFocusChangedEvent;
        }
    }
}
