/*
 * Raises ShareButtonClick when the share button is pressed and toggles an inline offline panel
 * whose title and description the caller supplies.
 */
using System;
using Adapters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.View
{
    /// <summary>
    /// The main menu's online part: the invite-friends button and an inline offline notice.
    /// </summary>
    public class MultiplayerMenuView : MonoBehaviour
    {
        [SerializeField] private Button _shareButton;
        [SerializeField] private MultiplayerMenuAdapter _gamesAdapter;
        [SerializeField] private GameObject _noInternetView;
        [SerializeField] private TextMeshProUGUI _noInternetTitle;
        [SerializeField] private TextMeshProUGUI _noInternetDescription;

        /// <summary>
        /// Initialised with an empty lambda, so invoking it needs no null check.
        /// </summary>
        public event Action ShareButtonClick = () => { };

        private void Awake()
        {
            _shareButton.onClick.AddListener(() => ShareButtonClick());
        }

        /// <summary>
        /// Fills the title and description, then shows the panel; CloseNoInternetView hides it
        /// again and leaves the texts as they were.
        /// </summary>
        public void ShowNoInternetView(string title, string description)
        {
            _noInternetTitle.text = title;
            _noInternetDescription.text = description;
            _noInternetView.SetActive(true);
        }

        public void CloseNoInternetView()
        {
            _noInternetView.SetActive(false);
        }
    }
}
