/*
 * Request body for get-crossword. ConstructBody fills Uuid with the player's id, while Guid is
 * left for the caller to set.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class GetCrosswordRequestModel : RequestModel
    {
        protected override string ModelApi => "get-crossword";

        [JsonProperty("uuid")]
        public string Uuid;

        [JsonProperty("guid")]
        public string Guid;

        public override void ConstructBody()
        {
            Uuid = _playerProfile.UserId;
        }
    }
}
