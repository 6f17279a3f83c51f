using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.View
{
    /// <summary>
    /// The main menu screen; its play-online button asks for the online-match chooser.
    /// </summary>
    public class MainScreenView : MonoBehaviour
    {
        [SerializeField] private Button _playWithBotButton;

        public event Action PlayWithBotEvent = () => { };

        private void Awake()
        {
            _playWithBotButton.onClick.AddListener(() => PlayWithBotEvent());
        }
    }
}
