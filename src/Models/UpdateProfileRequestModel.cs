/*
 * Body of the "update-user" request: ConstructBody copies the profile's user id, name, avatar URL
 * and level, plus the multiplayer manager's Firebase token, into the serialized fields, so the
 * server gets the values current when the body is built.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class UpdateProfileRequestModel : RequestModel
    {
        protected override string ModelApi => "update-user";

        [JsonProperty("uuid")]
        public string Uuid;

        [JsonProperty("nickname")]
        public string Nickname;

        [JsonProperty("avatar")]
        public string Avatar;

        [JsonProperty("token")]
        public string Token;

        [JsonProperty("level")]
        public int Level;

        public override void ConstructBody()
        {
            Uuid = _playerProfile.UserId;
            Nickname = _playerProfile.Name;
            Avatar = _playerProfile.AvatarUrl;
            Token = _multiplayerManager.FirebaseToken;
            Level = _playerProfile.Level;
        }
    }
}
