/*
 * Collects nine avatar buttons and reports which one was clicked. Clicks are received by this
 * component and matched against the objects under the pointer, not handled by each button. The
 * result is published through AvatarSelectedEvent, with the button's object name as the id.
 * AddAvatarImage parents new avatar objects under the shared content transform.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.View
{
    public class AvatarSelectorView : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Transform _content;

        [SerializeField]
        private AvatarButtonView _avatarButton1;

        [SerializeField]
        private AvatarButtonView _avatarButton2;

        [SerializeField]
        private AvatarButtonView _avatarButton3;

        [SerializeField]
        private AvatarButtonView _avatarButton4;

        [SerializeField]
        private AvatarButtonView _avatarButton5;

        [SerializeField]
        private AvatarButtonView _avatarButton6;

        [SerializeField]
        private AvatarButtonView _avatarButton7;

        [SerializeField]
        private AvatarButtonView _avatarButton8;

        [SerializeField]
        private AvatarButtonView _avatarButton9;


        /// <summary>
        /// Starts with an empty handler, so raising it with no subscribers does not throw.
        /// </summary>
        public event Action<string> AvatarSelectedEvent = s => { };

        /// <summary>
        /// Index 0 to 8 maps to buttons 1 to 9; any other index, such as -1 or 9, falls back to the
        /// first button.
        /// </summary>
        public AvatarButtonView GetButtonById(int i)
        {
            switch (i)
            {
                case 0: return _avatarButton1;
                case 1: return _avatarButton2;
                case 2: return _avatarButton3;
                case 3: return _avatarButton4;
                case 4: return _avatarButton5;
                case 5: return _avatarButton6;
                case 6: return _avatarButton7;
                case 7: return _avatarButton8;
                case 8: return _avatarButton9;
                default: return _avatarButton1;
            }
        }

        public void AddAvatarImage(GameObject avatar)
        {
            // Passing false keeps the avatar's local position, rotation and scale instead of
            // preserving its world placement.
            avatar.transform.SetParent(_content, false);
        }

        protected virtual void OnAvatarSelectedEvent(string avatarId)
        {
            AvatarSelectedEvent(avatarId);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var avatarButton = eventData
                .hovered.FirstOrDefault(o => o != null && o.CompareTag("AvatarButton"));

            if (avatarButton == null)
                return;

            OnAvatarSelectedEvent(avatarButton.name);

            eventData.hovered.Clear();
        }
    }

}
