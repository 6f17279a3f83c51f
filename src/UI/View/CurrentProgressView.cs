/*
 * Shows the main menu's continue card and raises StartLevelButtonEvent when its button is pressed.
 * SetProgress writes the world title, chapter id and level number as text. It then tints the
 * title, background, button and button label with the four colours of the given WorldItem.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Worlds;

namespace UI.View
{
    /// <summary>
    /// The main menu's continue card: the current world, chapter and level, in the world's colours.
    /// </summary>
    public class CurrentProgressView : MonoBehaviour
    {
        [SerializeField] private Button _startLevelButton;
        [SerializeField] private TextMeshProUGUI _worldTitleText;
        [SerializeField] private TextMeshProUGUI _chapterText;
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image _buttonImage;
        [SerializeField] private TextMeshProUGUI _buttonText;

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action StartLevelButtonEvent = () => { };

        private void Awake()
        {
            _startLevelButton.onClick.AddListener(() => StartLevelButtonEvent());
        }

        /// <summary>
        /// world must be non-null; its colours are read after the texts are set.
        /// </summary>
        public void SetProgress(string worldTitle, string chapterId, int levelIndex, WorldItem world)
        {
            _worldTitleText.text = worldTitle;
            _chapterText.text = chapterId;
            _levelText.text = levelIndex.ToString();
            _worldTitleText.color = world.TitleColor;
            _backgroundImage.color = world.BackGroundColor;
            _buttonImage.color = world.ButtonColor;
            _buttonText.color = world.ButtonTextColor;
        }
    }
}
