/*
 * Shows one wheel letter and paints it from its selecting state. Awake keeps the colours the
 * button starts with as defaults. Init sets the letter and the highlight pair. The SelectingState
 * setter switches background and text between the two pairs.
 */
using Crossword.Selector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Crossword
{
    /// <summary>
    /// One letter on the selection wheel; it shows the highlight colours while selected.
    /// </summary>
    public class LetterButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _background;

        private Color _defaultColor;
        private Color _defaultTextColor;
        private Color _selectColor;
        private Color _selectedTextColor;
        private char _letter;
        private SelectorController.SelectingState _selectingState;

        public char Letter => _letter;

        public SelectorController.SelectingState SelectingState
        {
            get => _selectingState;
            set
            {
                _selectingState = value;
                // Only Selected uses the highlight pair; any other state shows the defaults.
                var selected = value == SelectorController.SelectingState.Selected;
                _background.color = selected ? _selectColor : _defaultColor;
                _text.color = selected ? _selectedTextColor : _defaultTextColor;
            }
        }

        /// <summary>
        /// The colours the object has at Awake become the defaults that the setter returns to.
        /// </summary>
        private void Awake()
        {
            _defaultColor = _background.color;
            _defaultTextColor = _text.color;
        }

        /// <summary>
        /// A reused button starts unselected.
        /// </summary>
        public void Init(char letter, Color selectColor, Color selectedTextColor)
        {
            _letter = letter;
            _text.text = letter.ToString();
            _selectColor = selectColor;
            _selectedTextColor = selectedTextColor;
            // This goes through the property rather than the field, so the colours are repainted
            // as well.
            SelectingState = SelectorController.SelectingState.None;
        }
    }
}
