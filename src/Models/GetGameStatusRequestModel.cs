using System;
using Newtonsoft.Json;

namespace Models
{
    /// <summary>
    /// The caller sets both ids; the answer is the game as seen by Uuid.
    /// </summary>
    [Serializable]
    public class GetGameStatusRequestModel : RequestModel
    {
        protected override string ModelApi => "game-status";

        [JsonProperty("uuid")]
        public string Uuid;

        [JsonProperty("guid")]
        public string Guid;
    }
}
