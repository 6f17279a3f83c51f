using System;
using System.Collections.Generic;
using System.Linq;
using UI.Levels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.View.Popups
{
    /// <summary>
    /// The levels of one chapter. A tap reports the level under the pointer; closing raises
    /// CloseEvent before the window goes, so the owner can take its level entries back.
    /// </summary>
    public class SelectLevelPopupView : BasePopupView, IPointerClickHandler
    {
        [SerializeField] private Transform _content;
        [SerializeField] private Button _closeButton;

        private readonly List<UiLevel> _levels = new List<UiLevel>();

        public event EventHandler<UiLevel> LevelClickedEvent = (sender, level) => { };
        public event Action CloseEvent = () => { };

        private void Awake()
        {
            _closeButton.onClick.AddListener(Close);
        }

        public void AddLevelsToView(List<UiLevel> levels)
        {
            foreach (var level in levels)
            {
                level.transform.SetParent(_content, false);
                _levels.Add(level);
            }
        }

        public override void Close()
        {
            CloseEvent();
            _levels.Clear();
            base.Close();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The first hovered object that is one of this popup's levels is taken.
            var level = _levels.FirstOrDefault(l => eventData.hovered.Contains(l.gameObject));
            if (level == null)
                return;

            LevelClickedEvent(this, level);
        }
    }
}
