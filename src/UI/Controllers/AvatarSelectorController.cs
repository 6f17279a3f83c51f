using System;
using CALNELIA.Prefab.API;
using CALNELIA.Prefab.Manager;
using Crossword;
using Services;
using UI.View;
using Zenject;

namespace UI.Controllers
{
    /// <summary>
    /// Fills the nine avatar slots of the profile scene with pooled avatar buttons, each named by
    /// its avatar id, and makes a picked avatar the player's own.
    /// </summary>
    public class AvatarSelectorController : IInitializable, IDisposable
    {
        private const int AvatarsCount = 9;

        [Inject] private AvatarSelectorView _avatarSelectorView;
        [Inject] private ProfileSceneView _profileSceneView;
        [Inject] private GameDataInitiator _gameDataInitiator;
        [Inject] private FileManager _fileManager;

        public void Initialize()
        {
            for (var i = 0; i < AvatarsCount; i++)
            {
                var slot = _avatarSelectorView.GetButtonById(i);
                // The button's name is what AvatarSelectedEvent reports.
                var avatarButton = PrefabManager.Instance.Spawn(PrefabType.AvatarButton, slot.Content);
                avatarButton.name = $"avatar_{i + 1}";
                _fileManager.LoadFirebaseImage(avatarButton.name, slot.SetAvatarSprite);
            }

            _avatarSelectorView.AvatarSelectedEvent += AvatarSelectorViewOnAvatarSelectedEvent;
        }

        /// <summary>
        /// The profile is saved here; the server gets it when the scene closes.
        /// </summary>
        private void AvatarSelectorViewOnAvatarSelectedEvent(string avatar)
        {
            _gameDataInitiator.UpdateAvatar(avatar);
            _fileManager.LoadFirebaseImage(avatar, _profileSceneView.SetAvatarSprite);
        }

        public void Dispose()
        {
            _avatarSelectorView.AvatarSelectedEvent -= AvatarSelectorViewOnAvatarSelectedEvent;
        }
    }
}
