/*
 * Extends the UI button with a two-state toggle. A knob image moves between two anchor transforms,
 * and the back and shadow images switch between an enabled and a disabled color. InitState applies
 * the look for a state at once, with no animation. ChangeState flips State and calls Animate,
 * which tweens to the new look with a DOTween sequence; starting a new sequence kills the previous
 * one first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.View
{
    public class ToggleButton : Button
    {
        [SerializeField] private Color _enabledColor;
        [SerializeField] private Color _disabledColor;
        [SerializeField] private RectTransform _enabledPosition;
        [SerializeField] private RectTransform _disabledPosition;
        [SerializeField] private Image _toggleImage;
        [SerializeField] private Image _toggleImageBack;
        [SerializeField] private Image _toggleImageShadow;
        [SerializeField] private float _transitionTime = 0.5f;
        /// <summary>
        /// The running sequence is kept so that toggling again kills the old tweens before new ones
        /// animate the same properties.
        /// </summary>
        private Sequence _tweener;

        public bool State { get; private set; }

        public void ChangeState()
        {
            State = !State;
            Animate();
        }


        public void InitState(bool state)
        {
            State = state;
            _toggleImageBack.color = state ? _enabledColor : _disabledColor;
            // Uses the anchors' world positions, so the knob lands on them wherever they sit in
            // the hierarchy.
            _toggleImage.transform.position = state ? _enabledPosition.position : _disabledPosition.position;
            _toggleImageShadow.color = state ? _enabledColor : _disabledColor;
        }

        public void Animate()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
            }

            // Join makes all three tweens run in parallel, and each takes _transitionTime seconds.
            _tweener = DOTween.Sequence();
            _tweener.Join(_toggleImageBack.DOColor(State ? _enabledColor : _disabledColor, _transitionTime));
            _tweener.Join(_toggleImageShadow.DOColor(State ? _enabledColor : _disabledColor, _transitionTime));
            _tweener.Join(_toggleImage.transform.DOMove(State ? _enabledPosition.position : _disabledPosition.position,
                _transitionTime));
        }
    }
}
