/*
 * Body of the "tutorial-finished" request, which carries only the player's user id, copied by
 * ConstructBody from the profile as uuid.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class TutorialFinishedRequestModel : RequestModel
    {
        protected override string ModelApi => "tutorial-finished";

        [JsonProperty("uuid")]
        public string Uuid;

        public override void ConstructBody()
        {
            Uuid = _playerProfile.UserId;
        }
    }
}
