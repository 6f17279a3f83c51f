/*
 * Request body for play-with-bot. It sends just the player's id, which ConstructBody copies from
 * the profile.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class PlayWithBotRequestModel : RequestModel
    {
        protected override string ModelApi => "play-with-bot";

        [JsonProperty("uuid")]
        public string Uuid;

        public override void ConstructBody()
        {
            Uuid = _playerProfile.UserId;
        }
    }
}
