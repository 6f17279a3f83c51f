using System;
using System.Collections.Generic;
using CALNELIA.Prefab.API;
using CALNELIA.Prefab.Manager;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Crossword
{
    /// <summary>
    /// The word being typed above the wheel, and the letters that fly from it to the grid or to the
    /// bonus button once a word is found.
    /// </summary>
    public class SelectedWordController : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Image _background;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Transform _bonusStar;

        [Inject] private GameParamsScriptableObject _gameParams;

        private bool _isTyping;
        private Tween _starTween;
        private readonly List<Letter> _flyingLetters = new List<Letter>();

        public event Action TypingStartEvent = () => { };
        public event Action TypingFinishEvent = () => { };

        public void Reset()
        {
            _starTween?.Kill(true);
            _starTween = null;
            LandFlyingLetters();
            _text.text = string.Empty;
            _panel.SetActive(false);
            _isTyping = false;
        }

        private void OnDestroy()
        {
            LandFlyingLetters();
        }

        /// <summary>
        /// The copies go back to the pool with their board (RecycleAll), flying ones too. Their
        /// flights end here, so that a landing cannot recycle a copy that the next board has spawned.
        /// </summary>
        private void LandFlyingLetters()
        {
            foreach (var copy in _flyingLetters)
            {
                if (copy == null)
                    continue;
                copy.Reinit(copy.transform.parent, 0, 0);
                copy.gameObject.SetActive(false);
            }
            _flyingLetters.Clear();
        }

        /// <summary>
        /// Null or no letters hide the panel and end the typing.
        /// </summary>
        public void SetLetters(List<char> letters)
        {
            var hasLetters = letters != null && letters.Count > 0;
            _text.text = hasLetters ? new string(letters.ToArray()) : string.Empty;
            _background.color = _gameParams.GameParameters.BgInputColor;
            _panel.SetActive(hasLetters);

            if (hasLetters && !_isTyping)
            {
                _isTyping = true;
                TypingStartEvent();
            }
            else if (!hasLetters && _isTyping)
            {
                _isTyping = false;
                TypingFinishEvent();
            }
        }

        /// <summary>
        /// Opens the found word on the grid: a copy of each letter flies to its cell, and the cells
        /// show their letters.
        /// </summary>
        public void Animate(List<Letter> gridLetters)
        {
            for (var i = 0; i < gridLetters.Count; i++)
            {
                var gridLetter = gridLetters[i];
                FlyLetter(gridLetter.Text[0], i, gridLetter.transform);
                gridLetter.ShowText(true);
                gridLetter.SetBgColorFinished();
                gridLetter.TextColor(Color.black);
            }
        }

        /// <summary>
        /// A found bonus word flies letter by letter to the target.
        /// </summary>
        public void AnimateWord(string word, Transform target)
        {
            for (var i = 0; i < word.Length; i++)
            {
                FlyLetter(word[i], i, target);
            }
        }

        /// <summary>
        /// Shakes the bonus star when a bonus word is found again.
        /// </summary>
        public void AnimateShakeStar()
        {
            _starTween?.Kill(true);
            _starTween = _bonusStar.DOShakeRotation(1.5f, 20f, 10, 90, true);
        }

        private void FlyLetter(char letter, int index, Transform target)
        {
            var copy = PrefabManager.Instance.Spawn<Letter>(PrefabType.AnimatedFlyingLetter, transform);
            _flyingLetters.Add(copy);
            copy.Reinit(transform, 0, 0);
            copy.SetLetter(letter, Vector2.zero);
            copy.ShowText(true);
            copy.TextColor(Color.black);
            copy.transform.position = _text.transform.position;
            // The copy returns to the pool when it arrives.
            copy.AnimateMoveTo(index, target);
        }
    }
}
