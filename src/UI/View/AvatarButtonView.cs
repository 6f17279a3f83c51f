/*
 * Holds an avatar button's image and exposes its content transform, so callers can swap the sprite
 * and parent child objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.View
{
    public class AvatarButtonView : MonoBehaviour
    {
        [SerializeField]
        private Image _avatarImage;

        [SerializeField]
        private Transform _content;

        public Transform Content
        {
            get { return _content; }
        }

        public void SetAvatarSprite(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }
    }
}
