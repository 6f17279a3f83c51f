/*
 * Shows one world's name, level range and background image, and turns clicks on its chapter
 * children into ChapterClicked events. On a click it looks through the objects under the pointer
 * for the first one tagged "Chapter". It raises the event with that chapter's model and then lets
 * the ChapterView handle its own click.
 */
using System;
using System.Linq;
using Models;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.View
{
    public class WorldView : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Starts with an empty handler, so the event can be raised when nothing has subscribed.
        /// </summary>
        public event EventHandler<ChapterModel> ChapterClicked = (sender, model) => { };

        [SerializeField] private TextMeshProUGUI _worldName = null;
        [SerializeField] private TextMeshProUGUI _chapterLevelsRange = null;
        [SerializeField] private Transform _content = null;
        [SerializeField] private Image _bgImage = default;

        public void SetWorldName(string worldName)
        {
            _worldName.text = worldName;
        }

        public void SetLevelRange(int from, int to)
        {
            // For example, from 1 and to 20 gives "Levels 1-20".
            _chapterLevelsRange.text = $"Levels {from}-{to}";
        }

        public void SetImage(Sprite image)
        {
            _bgImage.sprite = image;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Null entries are skipped; a click that hits no chapter does nothing.
            var firstTarget = eventData.hovered.FirstOrDefault(o => o != null && o.CompareTag("Chapter"));
            if (firstTarget == null)
                return;
            var chapterView = firstTarget.GetComponent<ChapterView>();
            // Subscribers are notified before the chapter view reacts to the click.
            OnChapterClicked(chapterView.ChapterModel);
            chapterView.OnClick();
        }

        protected virtual void OnChapterClicked(ChapterModel e)
        {
            ChapterClicked?.Invoke(this, e);
        }
    }
}
