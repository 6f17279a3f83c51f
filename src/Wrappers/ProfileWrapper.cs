/*
 * Wraps the current player profile, exposing its name and user id, with an update event that
 * subclasses can raise.
 */
using System;
using Crossword;

namespace Wrappers
{
    public class ProfileWrapper
    {
        public event Action ProfileUpdateEvent = () => { };
        /// <summary>
        /// Both properties read the stored profile, so SetPlayerProfile must be called before them.
        /// </summary>
        public string PlayerName => _playerProfile.Name;
        public string UserId => _playerProfile.UserId;

        private PlayerProfile _playerProfile;

        public void SetPlayerProfile(PlayerProfile playerProfile)
        {
            _playerProfile = playerProfile;
        }

        protected virtual void OnProfileUpdateEvent()
        {
            ProfileUpdateEvent?.Invoke();
        }
    }
}
