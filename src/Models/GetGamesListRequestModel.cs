/*
 * Request body for games-list. It carries only the player's id, which ConstructBody copies from
 * the profile.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class GetGamesListRequestModel : RequestModel
    {
        protected override string ModelApi => "games-list";

        [JsonProperty("uuid")]
        public string Uuid;

        public override void ConstructBody()
        {
            Uuid = _playerProfile.UserId;
        }
    }
}
