/*
 * Request body for the accept-game call. ConstructBody fills Uuid with the player's own id; Guid
 * and AcceptState are left for the caller to set.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class AcceptGameRequest : RequestModel
    {
        protected override string ModelApi => "accept-game";

        [JsonProperty("uuid")]
        public string Uuid;

        [JsonProperty("guid")]
        public string Guid;

        [JsonProperty("acceptState")]
        public bool AcceptState;

        public override void ConstructBody()
        {
            Uuid = _playerProfile.UserId;
        }
    }
}
