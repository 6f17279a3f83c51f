/*
 * Request body for create-game. When ConstructBody runs, both ids come from the multiplayer
 * manager's InviteIds pair: the key becomes Uuid and the value becomes InviteId.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    [Serializable]
    public class CreateOnlineGameRequestModel : RequestModel
    {
        protected override string ModelApi => "create-game";

        [JsonProperty("uuid")]
        public string Uuid;

        [JsonProperty("inviteId")]
        public string InviteId;

        public override void ConstructBody()
        {
            // Own id and the inviter id from the deep link.
            Uuid = _multiplayerManager.InviteIds.Key;
            InviteId = _multiplayerManager.InviteIds.Value;
        }
    }
}
