/*
 * Body of the "redeem-game" request: ConstructBody copies the player's user id into uuid, and guid
 * keeps whatever the caller assigned.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class RedeemGameRequest : RequestModel
    {
        protected override string ModelApi => "redeem-game";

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
