/*
 * Request body for make-turn. ConstructBody fills Uuid from the player profile; UuidGame and Word
 * are left for the caller to set.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class MakeTurnRequestModel : RequestModel
    {
        protected override string ModelApi => "make-turn";

        [JsonProperty("uuid")]
        public string Uuid;

        [JsonProperty("uuidGame")]
        public string UuidGame;

        [JsonProperty("word")]
        public string Word;

        public override void ConstructBody()
        {
            Uuid = _playerProfile.UserId;
        }
    }
}
